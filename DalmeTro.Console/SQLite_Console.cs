/*
 * Opens the app's SQLite database and, on first use only, builds it by running every statement of
 * a script file inside one transaction.
 */
using System;
using System.IO;
using SQLite.Net;

namespace DalmeTro
{
    // The platform's ISQLite: DalmeTro.db3 in the user's personal folder, created from DalmeTro.sql when it is not there
    public class SQLite_Console : ISQLite
    {
        public static string strDatabasePath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal, Environment.SpecialFolderOption.Create), "DalmeTro.db3");

        public SQLiteConnection GetConnection()
        {
            // Checked before the connection is opened, because opening it can create the file,
            // after which it would always look present.
            bool bExists = File.Exists(strDatabasePath);
            var dbConn = new SQLiteConnection(strDatabasePath);
            if (!bExists)
            {
                dbConn.BeginTransaction();
                // The script is cut at each ';'; whitespace-only pieces, such as the text after
                // the final ';', are skipped instead of being executed.
                foreach (var sqlCommand in File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "DalmeTro.sql")).Split(';'))
                {
                    if (sqlCommand.Trim() != "") dbConn.Execute(sqlCommand);
                }
                dbConn.Commit();
            }
            return dbConn;
        }
    }
}
