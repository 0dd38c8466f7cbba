// Replacement for SQLite.Net-PCL (no registry here serves it): the members that DalmeTro calls,
// handing the work on to the served package sqlite-net-pcl.
using System.Collections.Generic;

namespace SQLite.Net
{
    public class SQLiteConnection
    {
        readonly global::SQLite.SQLiteConnection connection;

        /// <summary>
        /// This stub takes only the path, unlike the SQLite.Net-PCL connection, which also takes a
        /// platform object as its first argument.
        /// </summary>
        public SQLiteConnection(string databasePath)
        {
            connection = new global::SQLite.SQLiteConnection(databasePath);
        }

        public bool IsInTransaction => connection.IsInTransaction;

        public List<T> Query<T>(string query, params object[] args) where T : new() => connection.Query<T>(query, args);

        public int Execute(string query, params object[] args) => connection.Execute(query, args);

        public void BeginTransaction() => connection.BeginTransaction();

        public void Commit() => connection.Commit();

        public void Close() => connection.Close();
    }
}

namespace SQLite.Net.Attributes
{
    using System;

    [AttributeUsage(AttributeTargets.Property)]
    public class PrimaryKeyAttribute : Attribute { }

    [AttributeUsage(AttributeTargets.Property)]
    public class AutoIncrementAttribute : Attribute { }

    [AttributeUsage(AttributeTargets.Property)]
    public class NotNullAttribute : Attribute { }

    [AttributeUsage(AttributeTargets.Property)]
    public class IgnoreAttribute : Attribute { }
}
