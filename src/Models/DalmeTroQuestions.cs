/*
 * SQLite.Net row for one quiz question: the title, four option texts, the answer string, numeric
 * area and level, an answer time, an image file name, and whether it was answered with its score.
 */
using SQLite.Net.Attributes; 
using Xamarin.Forms;

namespace DalmeTro
{
    public class DalmeTroQuestions
    {
       /// <summary>
       /// The database assigns ID on insert.
       /// </summary>
       [PrimaryKey, AutoIncrement]
        public int ID { get; set; }

        public string Title { get; set; }
        public string Option1 { get; set; }
        public string Option2 { get; set; }
        public string Option3 { get; set; }
        public string Option4 { get; set; }
        public string Answer { get; set; }
        public int Area { get; set; }
        public int AnswerTime { get; set; }
        public int Level { get; set; }
        public string ImageFile { get; set; }

        public bool Answered { get; set; }
        public int Score {get; set; }
      
     }
}
