/*
 * Record of area, level and status strings, marked for SQLite.Net storage.
 */
using SQLite.Net.Attributes;
using Xamarin.Forms;

namespace DalmeTro
{
    public class DalmeTroOverall
    {
        [PrimaryKey, AutoIncrement]

        public string Area { get; set; }
        public string Level { get; set; }

        public string Status { get; set; }
        
    }
}
