// Stand-in for the voicemail servers the maker's Calranex.Unity.Connection library talks to: one
// SQLite database (built from StandInNetwork.sql) plays the whole server network.
using System;
using System.Configuration;
using System.Data;
using System.Data.SQLite;
using System.IO;

namespace Calranex.Unity.Connection
{
    /// <summary>
    /// Locates, creates and opens the stand-in network database.
    /// </summary>
    public static class StandInNetwork
    {
        #region Fields and Properties

        private static readonly object _createLock = new object();

        /// <summary>
        /// Path of the database file: appSettings "StandInNetworkDatabase" if set, else
        /// StandInNetwork.sqlite beside the program. Tests may point it elsewhere.
        /// </summary>
        public static string DatabasePath { get; set; } =
            ConfigurationManager.AppSettings["StandInNetworkDatabase"] ??
            Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "StandInNetwork.sqlite");

        #endregion

        #region Methods

        /// <summary>
        /// A new, unopened connection to the stand-in database.
        /// </summary>
        internal static SQLiteConnection NewConnection()
        {
            return new SQLiteConnection(string.Format(
                "Data Source={0};Journal Mode=WAL;Default Timeout=30", DatabasePath));
        }

        /// <summary>
        /// Opens a connection (cascading deletes on, waiting up to 30 s for a busy database), first
        /// building the database from the embedded script when the file is missing.
        /// </summary>
        internal static SQLiteConnection OpenConnection()
        {
            lock (_createLock)
            {
                if (!File.Exists(DatabasePath))
                {
                    string script;
                    using (var stream = typeof(StandInNetwork).Assembly.GetManifestResourceStream("StandInNetwork.sql"))
                    using (var reader = new StreamReader(stream))
                    {
                        script = reader.ReadToEnd();
                    }
                    using (var connection = NewConnection())
                    using (var command = connection.CreateCommand())
                    {
                        connection.Open();
                        command.CommandText = script;
                        command.ExecuteNonQuery();
                    }
                }
            }
            var newConnection = NewConnection();
            newConnection.Open();
            using (SQLiteCommand command = NewCommand(newConnection, "PRAGMA foreign_keys=ON; PRAGMA busy_timeout=30000;", null))
            {
                command.ExecuteNonQuery();
            }
            return newConnection;
        }

        /// <summary>
        /// A command for pSql with the values bound, in order, to its ? markers (markers inside
        /// quoted literals do not count; values beyond the markers are left out).
        /// </summary>
        internal static SQLiteCommand NewCommand(SQLiteConnection pConnection, string pSql, object[] pParams)
        {
            var command = new SQLiteCommand(pSql, pConnection);
            int markers = 0;
            bool quoted = false;
            foreach (char c in pSql)
            {
                if (c == '\'') quoted = !quoted;
                else if (c == '?' && !quoted) markers++;
            }
            for (int i = 0; pParams != null && i < markers && i < pParams.Length; i++)
            {
                command.Parameters.Add(new SQLiteParameter { Value = pParams[i] ?? DBNull.Value });
            }
            return command;
        }

        /// <summary>
        /// Runs a query and returns its rows.
        /// </summary>
        internal static DataTable Query(SQLiteConnection pConnection, string pSql, params object[] pParams)
        {
            var table = new DataTable();
            using (SQLiteCommand command = NewCommand(pConnection, pSql, pParams))
            using (var adapter = new SQLiteDataAdapter(command))
            {
                adapter.Fill(table);
            }
            return table;
        }

        /// <summary>
        /// The vw_LocationVms row of the server known by this name or IP address, or null.
        /// </summary>
        internal static DataRow FindServer(SQLiteConnection pConnection, string pServerName, string pIpAddress)
        {
            DataTable servers = Query(pConnection, "SELECT * FROM vw_LocationVms WHERE HostAddress=? OR ServerName=?",
                pIpAddress, pServerName);
            return servers.Rows.Count > 0 ? servers.Rows[0] : null;
        }

        /// <summary>
        /// True when the login name and password belong to the database login account.
        /// </summary>
        internal static bool CheckLogin(SQLiteConnection pConnection, string pLoginName, string pPassword)
        {
            return Query(pConnection, "SELECT LoginName FROM tbl_DbLogin WHERE LoginName=? AND Password=?",
                pLoginName, pPassword).Rows.Count == 1;
        }

        #endregion
    }
}
