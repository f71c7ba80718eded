// Stand-in for the maker's Calranex.Utility library: the shared connection to the settings SQLite
// database and small helpers over it.
using System;
using System.Data;
using System.Data.SQLite;
using System.IO;

namespace Calranex.Utility
{
    /// <summary>
    /// Outcome of a fetch from the SQLite settings database.
    /// </summary>
    public class DbFetchResultSqlLite
    {
        #region Properties

        /// <summary>True if the query ran without error.</summary>
        public bool Successful { get; set; }

        /// <summary>The error message when the query failed.</summary>
        public string ErrorText { get; set; }

        /// <summary>The SQL text that was run.</summary>
        public string SqlText { get; set; }

        #endregion

        #region Methods

        /// <summary>
        /// Describes the outcome, for log lines.
        /// </summary>
        public override string ToString()
        {
            return string.Format("Successful={0}, ErrorText={1}, SqlText={2}", Successful, ErrorText, SqlText);
        }

        #endregion
    }

    /// <summary>
    /// String helpers for building SQL text.
    /// </summary>
    public static class QueryStringExtensions
    {
        /// <summary>
        /// Doubles single quotes so the text can sit inside a quoted SQL literal.
        /// </summary>
        public static string QuerySafe(this string pText)
        {
            return pText == null ? "" : pText.Replace("'", "''");
        }
    }

    /// <summary>
    /// Holds the one shared open connection to the settings database and runs statements on it
    /// under a lock.
    /// </summary>
    public static class SettingsSqliteDatabaseFunctions
    {
        #region Fields and Properties

        private static readonly object _lockObject = new object();
        private static SQLiteConnection _sqliteConnection;

        /// <summary>
        /// Path of the settings database file; set it before the connection is first used. The
        /// file is created if missing.
        /// </summary>
        public static string DatabaseFilePath { get; set; } =
            Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Settings.sqlite");

        /// <summary>
        /// The shared connection, opened on first access (or again after it was closed). If it
        /// cannot be opened the error is logged and the connection is returned closed.
        /// </summary>
        public static SQLiteConnection SqliteConnection
        {
            get
            {
                lock (_lockObject)
                {
                    if (_sqliteConnection == null || _sqliteConnection.State != ConnectionState.Open)
                    {
                        _sqliteConnection = new SQLiteConnection("Data Source=" + DatabaseFilePath);
                        try
                        {
                            _sqliteConnection.Open();
                        }
                        catch (Exception ex)
                        {
                            Logger.Log("(error) opening settings database " + DatabaseFilePath + ":" + ex.Message, true);
                        }
                    }
                    return _sqliteConnection;
                }
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Runs a statement that returns no rows.
        /// </summary>
        /// <returns>True if the statement ran without error.</returns>
        public static bool ExecuteNonQuery(string pSql)
        {
            lock (_lockObject)
            {
                try
                {
                    using (SQLiteCommand command = new SQLiteCommand(pSql, SqliteConnection))
                    {
                        command.ExecuteNonQuery();
                    }
                    return true;
                }
                catch (Exception ex)
                {
                    Logger.Log("(error) in ExecuteNonQuery on SettingsSqliteDatabaseFunctions for [" + pSql + "]:" + ex.Message, true);
                    return false;
                }
            }
        }

        /// <summary>
        /// Runs a query and fills a new table with its rows. The table is empty on failure.
        /// </summary>
        public static DbFetchResultSqlLite FillDataTable(string pSql, out DataTable pDataTable)
        {
            pDataTable = new DataTable();
            DbFetchResultSqlLite result = new DbFetchResultSqlLite { SqlText = pSql };
            lock (_lockObject)
            {
                try
                {
                    using (SQLiteCommand command = new SQLiteCommand(pSql, SqliteConnection))
                    using (SQLiteDataAdapter adapter = new SQLiteDataAdapter(command))
                    {
                        adapter.Fill(pDataTable);
                    }
                    result.Successful = true;
                }
                catch (Exception ex)
                {
                    result.ErrorText = ex.Message;
                    Logger.Log("(error) in FillDataTable on SettingsSqliteDatabaseFunctions for [" + pSql + "]:" + ex.Message, true);
                }
            }
            return result;
        }

        /// <summary>
        /// True if a table of that name exists in the settings database.
        /// </summary>
        public static bool DoesTableExist(string pTableName)
        {
            return CountByName("SELECT COUNT(*) FROM sqlite_master WHERE type='table' AND name=@Table", pTableName, "") > 0;
        }

        /// <summary>
        /// Creates a table from a column definition list such as "Id INT, Name VARCHAR(256)".
        /// </summary>
        public static bool AddTableToSqliteDatabase(string pTableName, string pColumnDefinition)
        {
            return ExecuteNonQuery(string.Format("CREATE TABLE [{0}] ({1})", pTableName, pColumnDefinition));
        }

        /// <summary>
        /// True if the table has a column of that name (case-insensitive, as SQLite compares them).
        /// </summary>
        public static bool DoesColumnExists(string pTableName, string pColumnName)
        {
            return CountByName("SELECT COUNT(*) FROM pragma_table_info(@Table) WHERE name=@Column COLLATE NOCASE", pTableName, pColumnName) > 0;
        }

        /// <summary>
        /// Runs a count query with the table and column names bound as @Table and @Column.
        /// </summary>
        private static long CountByName(string pSql, string pTableName, string pColumnName)
        {
            lock (_lockObject)
            {
                using (SQLiteCommand command = new SQLiteCommand(pSql, SqliteConnection))
                {
                    command.Parameters.AddWithValue("@Table", pTableName);
                    command.Parameters.AddWithValue("@Column", pColumnName);
                    return Convert.ToInt64(command.ExecuteScalar());
                }
            }
        }

        /// <summary>
        /// Adds a column of the given SQL type to an existing table.
        /// </summary>
        public static bool AddColumnToSqliteTable(string pTableName, string pColumnName, string pColumnType)
        {
            return ExecuteNonQuery(string.Format("ALTER TABLE [{0}] ADD COLUMN [{1}] {2}", pTableName, pColumnName, pColumnType));
        }

        #endregion
    }
}
