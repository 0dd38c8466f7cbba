/*
 * Reads and updates two SQLite tables through one connection obtained from the platform:
 * DalmeTroQuestions holds each question's answer, time and score, and DalmeTroOverall holds the
 * Mode and Status of each area and level. Callers draw unanswered questions at random, record each
 * answer with UpdateAnswered, and then count correct and total answers to decide a level's Status.
 * The reset methods restore Status and mark questions unanswered again so they can be drawn once
 * more.
 */
using System;
using System.Collections.Generic;
using SQLite.Net;
using Xamarin.Forms;

namespace DalmeTro
{
    public class DataAccess
    {
        /// <summary>
        /// Single connection shared by every method; it is opened in the constructor and released
        /// only by Close.
        /// </summary>
        private SQLiteConnection dbConn;

        // Create the connection 
        public DataAccess()
        {
            // Resolved through Xamarin.Forms DependencyService, so each platform project must
            // register an ISQLite implementation before a DataAccess is created.
            dbConn = DependencyService.Get<ISQLite>().GetConnection();
        }

        // Get all Data
        public List<DalmeTroQuestions> GetQuestionItems()
        {
            var sqlCommand = string.Format("Select * From [{0}]", "DalmeTroQuestions");

            var questions = dbConn.Query<DalmeTroQuestions>(sqlCommand);
            return questions;
        }

        // Get questions by area/level from random order
        public List<DalmeTroQuestions> GetQuestionItems_AreasLevels(int area, int level, int max)
        {
            // An AnswerTime of -1 marks a question not yet answered, since both resets write -1,
            // so only fresh questions are drawn; ORDER BY RANDOM() with LIMIT returns up to max of
            // them, e.g. max 10 with 4 left in the level returns 4.
            var sqlCommand = string.Format("Select * From [{0}] where Area = {1} and Level = {2} and AnswerTime = -1 ORDER BY RANDOM() LIMIT {3}", "DalmeTroQuestions", area, level, max);

            var questions = dbConn.Query<DalmeTroQuestions>(sqlCommand);
            return questions;
        }

        // Get ALl Overall Test
        public List<OverallItem> GetOverall()
        {
            var sqlCommand = string.Format("Select * From [{0}]", "DalmeTroOverall");

            var questions = dbConn.Query<OverallItem>(sqlCommand);
            return questions;
        }

        // Get Levels by Area
        public List<OverallItem> GetLevels(string strArea)
        {
            // The area name is bound to the ? placeholder, so it is passed as a parameter instead
            // of being pasted into the SQL text.
            var sqlCommand = string.Format("Select * From [{0}] where Area = ?", "DalmeTroOverall");

            var questions = dbConn.Query<OverallItem>(sqlCommand, strArea);
            return questions;
        }

        // Get Mode of the Specific Area
        public int GetMode(string strArea)
        {
            var sqlCommand = string.Format("Select * From [{0}] where Area = ?", "DalmeTroOverall");

            var questions = dbConn.Query<OverallItem>(sqlCommand, strArea);

            // Only the first matching row's Mode is read; an area with no rows gives an empty
            // list, and indexing it throws ArgumentOutOfRangeException.
            return questions[0].Mode;
        }

        // Set Mode of the Specific Area
        public void SetAreaMode( AreaItem itemArea, int iMode)
        {
            dbConn.BeginTransaction();

            // Every level row of the area gets the same Mode, because the filter is on Area only.
            var sqlCommand = string.Format("Update [{0}] set Mode = {1} where Area = ?",
                        "DalmeTroOverall", iMode);

            dbConn.Execute(sqlCommand, itemArea.Name);

            dbConn.Commit();
        }

        // Set Mode of all Areas
        public void SetAllModes(int iMode)
        {
            var sqlCommand = string.Format("Update [{0}] set Mode = {1}",
                        "DalmeTroOverall", iMode);

            dbConn.Execute(sqlCommand);

            dbConn.Commit();
        }

        // Reset Status for an Area
        public void ResetAreaResults(AreaItem itemArea)
        {
            var sqlCommand = string.Format("Update [{0}] set Status = 'No Realizado' where Area = ?",
                        "DalmeTroOverall");

            dbConn.Execute(sqlCommand, itemArea.Name);

            dbConn.Commit();

            // Reset Answered flags to false
            sqlCommand = string.Format("Update [{0}] set Answered = 'false', AnswerTime = -1 where Area = '{1}'",
                        "DalmeTroQuestions", itemArea.ID);

            // DalmeTroOverall is matched by the area's Name, but DalmeTroQuestions is matched by
            // its numeric ID, so both properties of the AreaItem must be set for a full reset.
            dbConn.Execute(sqlCommand);

            dbConn.Commit();
        }

        // Get all passed levels
        public List<OverallItem> GetAllPassed()
        {
            var sqlCommand = string.Format("Select * From [{0}] where Status = 'Superado'",
                        "DalmeTroOverall");

            var questions = dbConn.Query<OverallItem>(sqlCommand);
            return questions;
        }

        // Update the fileds of the Questions
        public void UpdateAnswered(int iQuestionID, bool bAnswer, int iTime, int iScore)
        {
            // bool.ToString writes 'True' or 'False', and GetCorrectCounts and GetTotalScore match
            // the exact text 'True'; the resets write 'false', which those queries also skip.
            var sqlCommand = string.Format("Update [{0}] set Answered = '{1}', AnswerTime = {2}, Score = {3} where ID = {4}",
                                        "DalmeTroQuestions", bAnswer.ToString(),iTime,iScore, iQuestionID);

            dbConn.Execute(sqlCommand);

            dbConn.Commit();

            sqlCommand = string.Format("Select * From [DalmeTroQuestions] where ID = {0}", iQuestionID);

            dbConn.Query<DalmeTroQuestions>(sqlCommand);
        }

        // Update the status of the level of an area
        public void UpdateAreaLevel(string area, string level, string strStatus)
        {
            var sqlCommand = "Update [DalmeTroOverall] set Status = ? where Area = ? and Level = ?";

            dbConn.Execute(sqlCommand, strStatus, area, level);

            dbConn.Commit();
        }

        // Get number of Corrects 
        public int GetCorrectCounts(int area, int level)
        {
            // Rows are loaded and counted in memory, e.g. 7 of 10 level questions answered
            // correctly gives 7; GetAllCounts gives the denominator, 10.
            var sqlCommand = string.Format("Select * From [DalmeTroQuestions] where Area = {0} and Level = {1} and Answered = 'True'", area, level);

            var corrects = dbConn.Query<DalmeTroQuestions>(sqlCommand);
            return corrects.Count;        
        }
        // Get all counts
        public int GetAllCounts(int area, int level)
        {
            var sqlCommand = string.Format("Select * From [DalmeTroQuestions] where Area = {0} and Level = {1}", area, level);

            var corrects = dbConn.Query<DalmeTroQuestions>(sqlCommand);
            return corrects.Count;        
        }

        // Get Total Score
        public int GetTotalScore()
        {
            // Scores of correctly answered questions are summed in C#; e.g. rows scoring 5, 3 and
            // 2 give 10, and no matching rows give 0.
            var sqlCommand = string.Format("Select * From [DalmeTroQuestions] where Answered = 'True'");

            var corrects = dbConn.Query<DalmeTroQuestions>(sqlCommand);

            int iScore = 0;
            foreach(var item in corrects)
            {
                iScore += item.Score;
            }
            return iScore;
        }

        // Reset All
        public void ResetAllQuestions()
        {
            // Unlike ResetAreaResults, this resets every row of both tables, whatever the area.
            var sqlCommand = string.Format("Update [DalmeTroOverall] set Status = 'No Realizado'");

            dbConn.Execute(sqlCommand);

            dbConn.Commit();

            sqlCommand = string.Format("Update [DalmeTroQuestions] set Answered = 'false', AnswerTime = -1");

            dbConn.Execute(sqlCommand);

            dbConn.Commit();
        }

        /// <summary>
        /// Waits until the connection has left any open transaction, then closes it.
        /// </summary>
        public void Close()
        {
            while (dbConn.IsInTransaction) ;

            dbConn.Close();
            GC.Collect();
        }
    }
}
