/*
 * Two plain data holders with public get/set properties and no behaviour: one for area, level,
 * status and mode, one for ID, answer, score and answer time.
 */
using SQLite.Net.Attributes;
using Xamarin.Forms;
using SQLite.Net;
namespace DalmeTro
{
    public class OverallItem
    {
        public string Area { get; set; }
        public string Level { get; set; }
        public string Status { get; set; }
        public int Mode { get; set; }
    }
    public class SummaryItem
    {
        public int ID { get; set; }

        public string Answer { get; set; }

        public int Score { get; set; }
        public int AnswerTime { get; set; }

    }


}
