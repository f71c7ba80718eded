// Stand-in for the maker's Calranex.Unity.Connection library: the database layer of one server.
// It runs the program's Informix SQL and stored procedure calls on the stand-in network database.
using System;
using System.Data;
using System.Data.SQLite;
using System.Text.RegularExpressions;
using System.Threading;
using Calranex.Utility;
using IBM.Data.Informix;

namespace Calranex.Unity.Connection
{
    /// <summary>
    /// Outcome of a database call.
    /// </summary>
    public class DbFetchResult
    {
        #region Properties

        public bool Successful { get; private set; }

        /// <summary>
        /// Why the call failed; empty on success.
        /// </summary>
        public string ErrorDetails { get; private set; }

        #endregion

        #region Methods

        internal DbFetchResult(bool pSuccessful, string pErrorDetails)
        {
            Successful = pSuccessful;
            ErrorDetails = pErrorDetails;
        }

        public override string ToString()
        {
            return Successful ? "Successful" : "Failed: " + ErrorDetails;
        }

        #endregion
    }

    /// <summary>
    /// Queries and stored procedure calls against one server. Calls are serialised on the
    /// server's connection, and the command being built by StartNewCommand / AddCommandParam is
    /// kept per thread, so engines sharing this object never mix their commands.
    /// </summary>
    public class ConnectionAdoNetDatabaseFunctions
    {
        #region Fields and Properties

        private readonly SQLiteConnection _connection;
        private readonly object _connectionLock = new object();
        private readonly ThreadLocal<ProcedureCall> _pendingCommand = new ThreadLocal<ProcedureCall>();
        private readonly string _locationObjectId;

        #endregion

        #region Constructor

        /// <summary>
        /// Takes over an open connection for the server at pLocationObjectId. Like a real server,
        /// the session's vw_Subscriber shows only the users homed on this server.
        /// </summary>
        internal ConnectionAdoNetDatabaseFunctions(SQLiteConnection pConnection, string pLocationObjectId)
        {
            _connection = pConnection;
            _locationObjectId = pLocationObjectId;
            using (SQLiteCommand command = StandInNetwork.NewCommand(_connection,
                "CREATE TEMP TABLE Session (LocationObjectId TEXT); INSERT INTO temp.Session VALUES (?); " +
                "CREATE TEMP VIEW vw_Subscriber AS SELECT * FROM main.tbl_Subscriber WHERE LocationObjectId=(SELECT LocationObjectId FROM temp.Session)",
                new object[] { pLocationObjectId }))
            {
                command.ExecuteNonQuery();
            }
        }

        #endregion

        #region Queries

        /// <summary>
        /// Runs a query, binding pParams to its ? markers in order.
        /// </summary>
        /// <param name="pLogErrors">Also log a failure.</param>
        public DbFetchResult FillDataTableBlocking(string pSql, out DataTable pTable, bool pLogErrors, params object[] pParams)
        {
            var table = new DataTable();
            DbFetchResult result = Run(pSql, pParams, c =>
            {
                using (var adapter = new SQLiteDataAdapter(c))
                {
                    adapter.Fill(table);
                }
            });
            if (!result.Successful && pLogErrors)
            {
                Logger.Log("(error) in FillDataTableBlocking: " + result);
            }
            pTable = table;
            return result;
        }

        /// <summary>
        /// The number a SELECT COUNT(*) query returns, or -1 if it fails.
        /// </summary>
        public int GetCount(string pSql, params object[] pParams)
        {
            object value = null;
            DbFetchResult result = Run(pSql, pParams, c => value = c.ExecuteScalar());
            if (!result.Successful)
            {
                Logger.Log("(error) in GetCount: " + result);
                return -1;
            }
            return Convert.ToInt32(value);
        }

        /// <summary>
        /// The first column of the first row, or pDefaultValue when there is none or the query
        /// fails.
        /// </summary>
        public string GetSingleValueFromQuery(string pSql, bool pLogErrors, string pDefaultValue, params object[] pParams)
        {
            object value = null;
            DbFetchResult result = Run(pSql, pParams, c => value = c.ExecuteScalar());
            if (!result.Successful && pLogErrors)
            {
                Logger.Log("(error) in GetSingleValueFromQuery: " + result);
            }
            return value == null || value is DBNull ? pDefaultValue : value.ToString();
        }

        /// <summary>
        /// Runs an INSERT, UPDATE or DELETE and returns the rows it changed, or -1 if it fails.
        /// </summary>
        public int ExecuteNonQuery(string pSql, params object[] pParams)
        {
            int rows = 0;
            DbFetchResult result = Run(pSql, pParams, c => rows = c.ExecuteNonQuery());
            if (!result.Successful)
            {
                Logger.Log("(error) in ExecuteNonQuery: " + result);
                return -1;
            }
            return rows;
        }

        /// <summary>
        /// A new, unused name for a file to upload to the server.
        /// </summary>
        public string GetRemoteFileName()
        {
            return Guid.NewGuid().ToString("N") + ".wav";
        }

        #endregion

        #region Stored Procedures

        /// <summary>
        /// Starts building a call of the named procedure on this thread, dropping any call not yet
        /// run. False when the server is not connected.
        /// </summary>
        /// <param name="pCheckExists">Also fail at once when no such procedure exists; otherwise
        /// that shows up when the call runs.</param>
        public bool StartNewCommand(string pProcedureName, bool pCheckExists = false)
        {
            string name = Translate(pProcedureName).Trim();
            if (_connection.State != ConnectionState.Open)
            {
                Logger.Log("(error) StartNewCommand on a closed connection: " + name);
                return false;
            }
            if (pCheckExists && !StandInProcedures.Exists(name))
            {
                Logger.Log("(error) StartNewCommand: no stored procedure named " + name);
                return false;
            }
            _pendingCommand.Value = new ProcedureCall(name);
            return true;
        }

        /// <summary>
        /// Adds a parameter (name without '@') to this thread's pending call.
        /// </summary>
        /// <param name="pNullIfEmpty">Pass an empty string as NULL.</param>
        public void AddCommandParam(string pName, IfxType pType, object pValue, bool pNullIfEmpty = false)
        {
            ProcedureCall call = _pendingCommand.Value;
            if (call == null)
            {
                Logger.Log("(error) AddCommandParam with no command started: " + pName);
                return;
            }
            object value = pType == IfxType.SmallInt ? (object)Convert.ToInt16(pValue) : Convert.ToString(pValue);
            if (pNullIfEmpty && "".Equals(value))
            {
                value = null;
            }
            call.Parameters[pName.TrimStart('@')] = value;
        }

        /// <summary>
        /// Runs this thread's pending call.
        /// </summary>
        public DbFetchResult ExecuteProc()
        {
            string ignored;
            return ExecuteProc(out ignored);
        }

        /// <summary>
        /// Runs this thread's pending call as one transaction.
        /// </summary>
        /// <param name="pResult">The new object's ObjectId for creates, or the error text when the
        /// call fails.</param>
        /// <param name="pLogContext">Text naming the caller in the logged error.</param>
        /// <param name="pLogErrors">Also log a failure.</param>
        public DbFetchResult ExecuteProc(out string pResult, string pLogContext = "", bool pLogErrors = false)
        {
            ProcedureCall call = _pendingCommand.Value;
            _pendingCommand.Value = null;
            DbFetchResult result;
            if (call == null)
            {
                pResult = "no command started";
                result = new DbFetchResult(false, pResult);
            }
            else
            {
                result = RunInTransaction(call, StandInProcedures.Find(call.Name), out pResult);
            }
            if (!result.Successful && pLogErrors)
            {
                Logger.Log(string.Format("(error) in ExecuteProc {0}: {1}", pLogContext, result));
            }
            return result;
        }

        /// <summary>
        /// Runs pBody on this server's connection as one transaction; its return value comes back
        /// in pOutput, or the error text when it throws (and everything is rolled back).
        /// </summary>
        internal DbFetchResult RunInTransaction(ProcedureCall pCall, Func<ProcedureCall, string> pBody, out string pOutput)
        {
            try
            {
                lock (_connectionLock)
                using (SQLiteTransaction transaction = _connection.BeginTransaction(IsolationLevel.Serializable))
                {
                    pCall.Connection = _connection;
                    pCall.LocationObjectId = _locationObjectId;
                    pOutput = pBody(pCall);
                    transaction.Commit();
                }
                return new DbFetchResult(true, "");
            }
            catch (Exception ex)
            {
                pOutput = ex.Message;
                return new DbFetchResult(false, pCall.Name + ": " + ex.Message);
            }
        }

        #endregion

        #region Support

        /// <summary>
        /// Informix to SQLite: drops the mailbox database prefix, turns SELECT FIRST n into LIMIT n
        /// and SET ISOLATION into nothing (SQLite readers never block).
        /// </summary>
        private static string Translate(string pSql)
        {
            string sql = Regex.Replace(pSql, @"\bUnityMbxDb1:", "", RegexOptions.IgnoreCase);
            if (Regex.IsMatch(sql, @"^\s*SET\s+ISOLATION\b", RegexOptions.IgnoreCase))
            {
                return "";
            }
            Match first = Regex.Match(sql, @"^\s*SELECT\s+FIRST\s+(\d+)\s", RegexOptions.IgnoreCase);
            if (first.Success)
            {
                sql = "SELECT " + sql.Substring(first.Length) + " LIMIT " + first.Groups[1].Value;
            }
            return sql;
        }

        /// <summary>
        /// Translates and runs one statement under the connection lock.
        /// </summary>
        private DbFetchResult Run(string pSql, object[] pParams, Action<SQLiteCommand> pWork)
        {
            string sql = Translate(pSql);
            try
            {
                lock (_connectionLock)
                using (SQLiteCommand command = StandInNetwork.NewCommand(_connection, sql, pParams))
                {
                    if (sql.Length > 0)
                    {
                        pWork(command);
                    }
                }
                return new DbFetchResult(true, "");
            }
            catch (Exception ex)
            {
                return new DbFetchResult(false, string.Format("{0} [{1}]", ex.Message, pSql));
            }
        }

        #endregion
    }
}
