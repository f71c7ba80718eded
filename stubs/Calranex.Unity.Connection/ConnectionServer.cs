// Stand-in for the maker's Calranex.Unity.Connection library: a voicemail server and the database
// login to it, here a server of the stand-in network (see StandInNetwork).
using System;
using System.Data;
using System.Data.Common;
using System.Data.SQLite;
using System.Threading;
using Calranex.Utility;

namespace Calranex.Unity.Connection
{
    /// <summary>
    /// State of a server's database login. The numbers are the ones the server grid reads.
    /// </summary>
    public enum ConnectionStatus
    {
        /// <summary>Not logged in.</summary>
        Disconnected = 0,
        /// <summary>Unknown host or wrong login; ready for a new login.</summary>
        ConnectionFailed = 1,
        /// <summary>Login under way.</summary>
        Connecting = 2,
        Connected = 3
    }

    /// <summary>
    /// One voicemail server: its location details and, once logged in, its database functions.
    /// </summary>
    public class ConnectionServer
    {
        #region Fields and Properties

        /// <summary>
        /// Raised, on whichever thread made the change, each time DatabaseConnectionStatus
        /// changes.
        /// </summary>
        public event Action<ConnectionServer> ConnectionStatusChange;

        public ConnectionStatus DatabaseConnectionStatus { get; private set; }

        /// <summary>
        /// Null until logged in.
        /// </summary>
        public ConnectionAdoNetDatabaseFunctions DatabaseFunctions { get; private set; }

        /// <summary>
        /// The database connection; open once logged in (never null, so it can always be closed).
        /// </summary>
        public DbConnection CxnDbConnection { get; private set; }

        public string PrimaryLocationObjectId { get; private set; }
        public string PrimaryLocationDisplayName { get; private set; } = "";
        public string PrimaryLocationDomainName { get; private set; } = "";
        public string DatabaseServerName { get; private set; } = "";
        public string DatabaseServerIpAddress { get; private set; } = "";
        public string DatabaseLoginName { get; private set; } = "";
        public string DatabaseLoginPassword { get; private set; } = "";
        public string UnityVersionString { get; private set; } = "";
        public string HttpProxyLoginName { get; private set; } = "";
        public string HttpProxyPassword { get; private set; } = "";

        #endregion

        #region Constructors

        /// <summary>
        /// A server not yet known; LoginDatabaseBackground finds it.
        /// </summary>
        public ConnectionServer() : this("")
        {
        }

        /// <summary>
        /// The server of a known location, not yet logged in.
        /// </summary>
        public ConnectionServer(string pLocationObjectId)
        {
            PrimaryLocationObjectId = pLocationObjectId;
            CxnDbConnection = StandInNetwork.NewConnection();
        }

        #endregion

        #region Methods

        /// <summary>
        /// Logs in on a background thread: the status goes to Connecting now, then to Connected
        /// with the location details filled in, or to ConnectionFailed for an unknown host or a
        /// wrong login. The host is found by IP address or by server name.
        /// </summary>
        public void LoginDatabaseBackground(string pLoginName, string pPassword, string pServerName,
            string pHttpProxyLoginName, string pHttpProxyPassword, string pIpAddress)
        {
            SetStatus(ConnectionStatus.Connecting);
            new Thread(() => Login(pLoginName, pPassword, pServerName, pHttpProxyLoginName, pHttpProxyPassword, pIpAddress))
                { IsBackground = true }.Start();
        }

        public override string ToString()
        {
            return string.Format("{0} ({1})", DatabaseServerName, DatabaseServerIpAddress);
        }

        private void Login(string pLoginName, string pPassword, string pServerName,
            string pHttpProxyLoginName, string pHttpProxyPassword, string pIpAddress)
        {
            SQLiteConnection connection = null;
            try
            {
                connection = StandInNetwork.OpenConnection();
                DataRow location = StandInNetwork.FindServer(connection, pServerName, pIpAddress);
                if (location == null)
                {
                    throw new ArgumentException("no server named " + pServerName + " or at " + pIpAddress);
                }
                if (!StandInNetwork.CheckLogin(connection, pLoginName, pPassword))
                {
                    throw new UnauthorizedAccessException("login refused for " + pLoginName);
                }
                PrimaryLocationObjectId = location["ObjectId"].ToString();
                PrimaryLocationDisplayName = location["DisplayName"].ToString();
                PrimaryLocationDomainName = location["SmtpDomain"].ToString();
                DatabaseServerName = location["ServerName"].ToString();
                DatabaseServerIpAddress = location["HostAddress"].ToString();
                UnityVersionString = location["SystemVersion"].ToString();
                DatabaseLoginName = pLoginName;
                DatabaseLoginPassword = pPassword;
                HttpProxyLoginName = pHttpProxyLoginName;
                HttpProxyPassword = pHttpProxyPassword;
                DatabaseFunctions = new ConnectionAdoNetDatabaseFunctions(connection, PrimaryLocationObjectId);
                CxnDbConnection = connection;
            }
            catch (Exception ex)
            {
                connection?.Dispose();
                Logger.Log(string.Format("(error) database login to {0} [{1}] failed: {2}", pServerName, pIpAddress, ex.Message));
                SetStatus(ConnectionStatus.ConnectionFailed);
                return;
            }
            SetStatus(ConnectionStatus.Connected);
        }

        private void SetStatus(ConnectionStatus pStatus)
        {
            DatabaseConnectionStatus = pStatus;
            ConnectionStatusChange?.Invoke(this);
        }

        #endregion
    }
}
