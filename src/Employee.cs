/*
 * Declares an employee record mapped to a table by SQLite.Net attributes: EmpId is an
 * auto-incremented primary key, and EmpName cannot be null.
 */
using SQLite.Net.Attributes;

namespace DalmeTro
{
    public class Employee
    {
        [PrimaryKey, AutoIncrement]
        public long EmpId { get; set; }

        [NotNull]
        public string EmpName { get; set; }

        public string Designation { get; set; }

        public string Department { get; set; }

        public string Qualification { get; set; }
    }
}
