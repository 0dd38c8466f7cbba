/*
 * Describes question records mapped to a SQLite.Net table and keyed by ID, each with selectable
 * options; score and answered state live only in memory.
 */
using System.Collections.Generic;
using SQLite.Net.Attributes;


namespace DalmeTro
{
    [Preserve(AllMembers = true)]
    public class OptionItem
    {
        public string Content { get; set; }
        public bool IsSelected { get; set; }
    }

    [Preserve(AllMembers = true)]
    public class QuestionItem
    {
        [PrimaryKey]
        public int ID { get; set; }

        public string Title { get; set; }
        public List<OptionItem> Options { get; set; }
        public string Answer { get; set; }
        public int Area { get; set; }
        public int AnswerTime { get; set; }
        public int Level { get; set; }
        public string ImageFile { get; set; }

        /// <summary>
        /// Ignore leaves Score and Answered out of the table, so they are not saved with the row.
        /// </summary>
        [Ignore]
        public int Score { get; set; }

        [Ignore]
        public bool Answered { get; set; }
    }
}
