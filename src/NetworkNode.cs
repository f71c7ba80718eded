/*
 * Wraps one server location as a node that owns up to seven load generators: six directory
 * TrafficEngine instances and one MessageEngine. A caller first assigns engines through the
 * Set...Profile methods, which also record the job id. It then calls StartLoad and later StopLoad,
 * and the methods that call into the engines check each one for null first. Statistics leave the
 * node three ways: a text snapshot, each engine's own database dump, and combined
 * add/edit/delete/error deltas written per snapshot. When built from a ConnectionServer, the node
 * also loads its neighbor locations from the database. Dispose tears down the engines and then the
 * server's database connection.
 */
using System;
using System.Text;
using System.Data;
using System.Collections.Generic;
using Calranex.Unity.Connection;
using Calranex.Utility;

namespace ConnectionNetworkingTrafficGenerator
{
    public class NetworkNode : IDisposable
    {
        /// <summary>
        /// Set by every Set...Profile call. Performance data is only written while this holds a
        /// non-empty value.
        /// </summary>
        public string CurrentJobId { get; private set; }
        /// <summary>
        /// Cumulative add/edit/delete/error totals as of the last DumpPerformanceDataToDatabase
        /// write. Subtracting them turns the engines' running totals into per-snapshot deltas.
        /// </summary>
        private long _addsBeforeCurrentSnapshot = 0, _editsBeforeCurrentSnapshot = 0, _deletesBeforeCurrentSnapshot = 0, _errorsBeforeCurrentSnapshot = 0;
        public ConnectionServer ConnectionServer { get; private set; }
        /// <summary>
        /// Each engine property stays null until its Set...Profile method builds an engine without
        /// throwing, and is null again after ClearAllTrafficEngines.
        /// </summary>
        public TrafficEngine UserTrafficEngine { get; private set; }
        public TrafficEngine ContactTrafficEngine { get; private set; }
        public TrafficEngine ContactVpimTrafficEngine { get; private set; }
        public TrafficEngine PartitionTrafficEngine { get; private set; }
        public TrafficEngine SearchSpaceTrafficEngine { get; private set; }
        public TrafficEngine ListTrafficEngine { get; private set; }
        public MessageEngine MessageTrafficEngine { get; private set; }
        public string ServerName { get; private set; }
        /// <summary>
        /// Unlike most properties here, these are publicly settable. Both constructors initialise
        /// them, either from the server object or from arguments.
        /// </summary>
        public string LoginName { get; set; }
        public string Password { get; set; }
        public string ServerIpAddress { get; private set; }
        public string SmtpDomain { get; private set; }
        public string LocationObjectId { get; private set; }
        /// <summary>
        /// Returns an empty string rather than null when no ConnectionServer is set. LocationName
        /// below follows the same rule.
        /// </summary>
        public String ConnectionVersion { get { return ConnectionServer != null ? ConnectionServer.UnityVersionString : ""; } }

        public String LocationName { get { return ConnectionServer != null ? ConnectionServer.PrimaryLocationDisplayName : ""; } }
        /// <summary>
        /// Other locations as read by ConstructNeighborsList. Only the ConnectionServer constructor
        /// fills it, so it stays null for nodes built from stored details.
        /// </summary>
        public List<RemoteNetworkNode> Neighbors { get; private set; }
        public String LastUsnSent { get; private set; }
        public override string ToString()
        {
            // {0} is a line break and {1} a four-space indent, so the result is "Network Node:"
            // followed by three indented lines for LocationName, ServerName and ServerIP.
            return string.Format("Network Node:{0}{1}LocationName={2}{0}{1}ServerName={3}{0}{1}ServerIP={4}", Environment.NewLine, "    ", LocationName, ServerName, ServerIpAddress);
        }

        /// <summary>
        /// Constructor
        /// </summary>
        internal NetworkNode(ConnectionServer pConnectionServer)
        {
            if (pConnectionServer == null)
            {
                throw new ArgumentException("Invalid Conenction server object passed to NetworkNode constructor");
            }
            // LocationObjectId and ConnectionServer must both be set before ConstructNeighborsList
            // runs. The neighbor query goes through ConnectionServer.DatabaseFunctions and passes
            // LocationObjectId as its parameter.
            LocationObjectId = pConnectionServer.PrimaryLocationObjectId;
            ConnectionServer = pConnectionServer;
            ServerName = pConnectionServer.DatabaseServerName;
            LoginName = pConnectionServer.DatabaseLoginName;
            Password = pConnectionServer.DatabaseLoginPassword;
            SmtpDomain = pConnectionServer.PrimaryLocationDomainName;
            ServerIpAddress = pConnectionServer.DatabaseServerIpAddress;
            // A failed database fetch or a failed row parse makes the constructor throw, so a
            // partly built node from this constructor never reaches the caller.
            if (!ConstructNeighborsList())
            {
                throw new Exception("Unable to construct list of network neighbors in NetworkNode constructor");
            }

        }

        /// <summary>
        /// Disposes each assigned engine, then closes and disposes the server's database
        /// connection. Engines dropped by ClearAllTrafficEngines are no longer reachable here and
        /// are not disposed.
        /// </summary>
        public void Dispose()
        {
            Logger.Log("** Starting dispose of network node for server=" + this.ServerName);
            // Check to see if we have to stop threads.
            if (ContactTrafficEngine != null)
            {
                ContactTrafficEngine.Dispose();
            }
            if (ContactVpimTrafficEngine != null)
            {
                ContactVpimTrafficEngine.Dispose();
            }
            if (UserTrafficEngine != null)
            {
                UserTrafficEngine.Dispose();
            }
            if (ListTrafficEngine != null)
            {
                ListTrafficEngine.Dispose();
            }
            if (MessageTrafficEngine != null)
            {
                MessageTrafficEngine.Dispose();
            }
            if (PartitionTrafficEngine != null)
            {
                PartitionTrafficEngine.Dispose();
            }
            if (SearchSpaceTrafficEngine != null)
            {
                SearchSpaceTrafficEngine.Dispose();
            }
            if (ConnectionServer != null)
            {
                ConnectionServer.CxnDbConnection.Close();
                ConnectionServer.CxnDbConnection.Dispose();
            }
            Logger.Log("** Finished dispose of network node for server=" + this.ServerName);
        }

        /// <summary>
        /// Builds a node from stored details instead of a server query. The ConnectionServer is
        /// constructed from the location id alone and ConstructNeighborsList is not called, so
        /// Neighbors stays null. The name, address, domain and credentials come only from the
        /// arguments.
        /// </summary>
        internal NetworkNode(string pLocationObjectId,string pServerName, string pIpAddress, string pSmtpDomain, string pLogin, string pPassword)
        {
            ConnectionServer = new ConnectionServer(pLocationObjectId);
            LocationObjectId = pLocationObjectId;
            ServerName = pServerName;
            ServerIpAddress = pIpAddress;
            LoginName = pLogin;
            Password = pPassword;
            SmtpDomain = pSmtpDomain;

        }

        /// <summary>
        /// Sections always appear in the fixed order User, List, Contact, VPIM Contact, Partition,
        /// Search Space, Message. An unassigned engine gets a placeholder line instead of stats, so
        /// the layout is the same whichever engines are configured.
        /// </summary>
        public string GetTrafficSnapshot()
        {
            StringBuilder sbBuffer = new StringBuilder();
            sbBuffer.AppendLine("Traffic snapshot for Node=" + ServerName);
            sbBuffer.AppendLine("User Traffic Stats:");
            if (UserTrafficEngine != null)
            {
                sbBuffer.AppendLine(UserTrafficEngine.GetStatsSnapshot());
            }
            else
            {
                sbBuffer.AppendLine("    Not active on this node.");
            }
            sbBuffer.AppendLine("List Traffic Stats:");
            if (ListTrafficEngine != null)
            {
                sbBuffer.AppendLine(ListTrafficEngine.GetStatsSnapshot());
            }
            else
            {
                sbBuffer.AppendLine("    Not active on this node.");
            }
            sbBuffer.AppendLine("Contact Traffic Stats:");
            if (ContactTrafficEngine != null)
            {
                sbBuffer.AppendLine(ContactTrafficEngine.GetStatsSnapshot());
            }
            else
            {
                sbBuffer.AppendLine("    Not active on this node.");
            }
            sbBuffer.AppendLine("VPIM Contact Traffic Stats:");
            if (ContactVpimTrafficEngine != null)
            {
                sbBuffer.AppendLine(ContactVpimTrafficEngine.GetStatsSnapshot());
            }
            else
            {
                sbBuffer.AppendLine("    Not active on this node.");
            }
            sbBuffer.AppendLine("Partition Traffic Stats:");
            if (PartitionTrafficEngine != null)
            {
                sbBuffer.AppendLine(PartitionTrafficEngine.GetStatsSnapshot());
            }
            else
            {
                sbBuffer.AppendLine("    Not active on this node.");
            }
            sbBuffer.AppendLine("Search Space Traffic Stats:");
            if (SearchSpaceTrafficEngine != null)
            {
                sbBuffer.AppendLine(SearchSpaceTrafficEngine.GetStatsSnapshot());
            }
            else
            {
                sbBuffer.AppendLine("    Not active on this node.");
            }
            sbBuffer.AppendLine("Message Traffic Stats:");
            if (MessageTrafficEngine != null)
            {
                sbBuffer.AppendLine(MessageTrafficEngine.GetStatsSnapshot());
            }
            else
            {
                sbBuffer.AppendLine("    Not active on this node.");
            }

            return sbBuffer.ToString();
        }

        /// <summary>
        /// Drops the node's references to all seven engines without calling TerminateLoad or
        /// Dispose on them. Afterwards StartLoad, StopLoad, Dispose and the stats methods treat
        /// every engine as absent. CurrentJobId is left as it is.
        /// </summary>
        public void ClearAllTrafficEngines()
        {
            UserTrafficEngine = null;
            ContactTrafficEngine = null;
            ContactVpimTrafficEngine = null;
            ListTrafficEngine = null;
            PartitionTrafficEngine = null;
            SearchSpaceTrafficEngine = null;
            MessageTrafficEngine = null;

        }

        /// <summary>
        /// Asks each assigned engine to write its own statistics. Unlike
        /// DumpPerformanceDataToDatabase, this does not depend on a job id.
        /// </summary>
        public void DumpAllStatsToDatabase()
        {

            if (UserTrafficEngine != null)
            {
                UserTrafficEngine.DumpStatsToDatabase();
            }
            if (ContactTrafficEngine != null)
            {
                ContactTrafficEngine.DumpStatsToDatabase();
            }
            if (ContactVpimTrafficEngine != null)
            {
                ContactVpimTrafficEngine.DumpStatsToDatabase();
            }
            if (ListTrafficEngine != null)
            {
                ListTrafficEngine.DumpStatsToDatabase();
            }
            if (PartitionTrafficEngine != null)
            {
                PartitionTrafficEngine.DumpStatsToDatabase();
            }
            if (SearchSpaceTrafficEngine != null)
            {
                SearchSpaceTrafficEngine.DumpStatsToDatabase();
            }
            if (MessageTrafficEngine != null)
            {
                MessageTrafficEngine.DumpStatsToDatabase();
            }
        }

        /// <summary>
        /// Sums the cumulative counters across all assigned engines and records only the growth
        /// since the previous write under pSnapshotId. Example: with 10 total adds on the first
        /// call and 25 on the second, the rows show 10 and then 15, because the baselines move to
        /// the latest totals after each write.
        /// </summary>
        public void DumpPerformanceDataToDatabase(int pSnapshotId)
        {
            long add = 0, delete = 0, edit = 0, error = 0;
            // Nothing is written, and the baselines do not move, until a Set...Profile method has
            // stored a non-empty job id.
            if (string.IsNullOrEmpty(CurrentJobId))
            {
                return;
            }
            if (UserTrafficEngine != null)
            {
                add += UserTrafficEngine.CreatesPerformed;
                delete += UserTrafficEngine.DeletesPerformed;
                edit += UserTrafficEngine.EditsPerformed;
                error += UserTrafficEngine.ErrorsEncountered;
            }
            if (ContactTrafficEngine != null)
            {
                add += ContactTrafficEngine.CreatesPerformed;
                delete += ContactTrafficEngine.DeletesPerformed;
                edit += ContactTrafficEngine.EditsPerformed;
                error += ContactTrafficEngine.ErrorsEncountered;
            }
            if (ContactVpimTrafficEngine != null)
            {
                add += ContactVpimTrafficEngine.CreatesPerformed;
                delete += ContactVpimTrafficEngine.DeletesPerformed;
                edit += ContactVpimTrafficEngine.EditsPerformed;
                error += ContactVpimTrafficEngine.ErrorsEncountered;
            }
            if (ListTrafficEngine != null)
            {
                add += ListTrafficEngine.CreatesPerformed;
                delete += ListTrafficEngine.DeletesPerformed;
                edit += ListTrafficEngine.EditsPerformed;
                error += ListTrafficEngine.ErrorsEncountered;
            }
            if (PartitionTrafficEngine != null)
            {
                add += PartitionTrafficEngine.CreatesPerformed;
                delete += PartitionTrafficEngine.DeletesPerformed;
                edit += PartitionTrafficEngine.EditsPerformed;
                error += PartitionTrafficEngine.ErrorsEncountered;
            }
            if (SearchSpaceTrafficEngine != null)
            {
                add += SearchSpaceTrafficEngine.CreatesPerformed;
                delete += SearchSpaceTrafficEngine.DeletesPerformed;
                edit += SearchSpaceTrafficEngine.EditsPerformed;
                error += SearchSpaceTrafficEngine.ErrorsEncountered;
            }
            if (MessageTrafficEngine != null)
            {
                // For the message engine, both large and small messages sent count as adds, and it
                // adds nothing to the edit total.
                add += MessageTrafficEngine.LargeMessagesSentToUser;
                add += MessageTrafficEngine.SmallMessagesSentToUser;
                delete += MessageTrafficEngine.DeletesPerformed;
                error += MessageTrafficEngine.ErrorsEncountered;
            }
            // Each delta is the current total minus the total stored at the last write. If an
            // engine is cleared or replaced between calls, its totals leave the sum and a delta
            // can come out negative.
            SqliteDatabaseFunctions.AddPerformanceData(CurrentJobId, pSnapshotId, ServerName, LocationObjectId, add - _addsBeforeCurrentSnapshot, edit - _editsBeforeCurrentSnapshot, delete - _deletesBeforeCurrentSnapshot, error - _errorsBeforeCurrentSnapshot);
            // The baselines are updated only after the database call returns. If
            // AddPerformanceData throws, they keep their old values and the next write reports the
            // combined growth of both periods.
            _addsBeforeCurrentSnapshot = add;
            _deletesBeforeCurrentSnapshot = delete;
            _editsBeforeCurrentSnapshot = edit;
            _errorsBeforeCurrentSnapshot = error;

        }

        /// <summary>
        /// Returns true as soon as any assigned engine reports any status other than Stopped,
        /// checking in a fixed order. With no engines assigned, the result is false.
        /// </summary>
        public bool IsAnyTestEngineRunning()
        {
            if (UserTrafficEngine != null && UserTrafficEngine.TestingStatus != NodeTestingStatus.Stopped)
            {
                return true;
            }
            if (ContactTrafficEngine != null && ContactTrafficEngine.TestingStatus != NodeTestingStatus.Stopped)
            {
                return true;
            }
            if (ContactVpimTrafficEngine != null && ContactVpimTrafficEngine.TestingStatus != NodeTestingStatus.Stopped)
            {
                return true;
            }
            if (ListTrafficEngine != null && ListTrafficEngine.TestingStatus != NodeTestingStatus.Stopped)
            {
                return true;
            }
            if (PartitionTrafficEngine != null && PartitionTrafficEngine.TestingStatus != NodeTestingStatus.Stopped)
            {
                return true;
            }
            if (SearchSpaceTrafficEngine != null && SearchSpaceTrafficEngine.TestingStatus != NodeTestingStatus.Stopped)
            {
                return true;
            }
            if (MessageTrafficEngine != null && MessageTrafficEngine.TestingStatus != NodeTestingStatus.Stopped)
            {
                return true;
            }
            return false;
        }


        /// <summary>
        /// Each directory setter follows the same pattern. It stores the job id, then builds one
        /// engine bound to this node from the peak and off-peak profiles, the update callback, a
        /// fixed engine name and the job id.
        /// </summary>
        public void SetDirectoryTrafficUserProfile(TrafficProfile pTrafficProfile, TrafficProfile pOffPeakTrafficProfile, Action<NetworkNode> pUpdateCallback, string pJobId)
        {
            // CurrentJobId changes before construction, so it takes the new id even if the engine
            // cannot be built. The id is shared by every engine on the node, so the last setter
            // called decides which job the performance rows are filed under.
            CurrentJobId = pJobId;
            try
            {
                UserTrafficEngine = new TrafficEngineUser(this, pTrafficProfile, pOffPeakTrafficProfile , pUpdateCallback, "TrafficEngineUser", CurrentJobId);
            }
            catch(Exception e)
            {
                Calranex.Utility.Logger.Log("Error in SetDirectoryTrafficUserProfile:" + e, true, true, false, false, true);
            }
        }

        public void SetDirectoryTrafficContactProfile(TrafficProfile pTrafficProfile, TrafficProfile pOffPeakTrafficProfile, Action<NetworkNode> pUpdateCallback, string pJobId)
        {
            CurrentJobId = pJobId;
            try
            {
                ContactTrafficEngine = new TrafficEngineContacts(this, pTrafficProfile, pOffPeakTrafficProfile, pUpdateCallback, "TrafficEngineContacts", CurrentJobId);
            }
            catch (Exception e)
            {
                Calranex.Utility.Logger.Log("Error in SetDirectoryTrafficContactProfile:" + e, true, true, false, false, true);
            }
        }

        public void SetDirectoryTrafficVpimContactProfile(TrafficProfile pTrafficProfile, TrafficProfile pOffPeakTrafficProfile, Action<NetworkNode> pUpdateCallback, string pJobId)
        {
            CurrentJobId = pJobId;
            try
            {
                ContactVpimTrafficEngine = new TrafficEngineVpimContacts(this, pTrafficProfile, pOffPeakTrafficProfile, pUpdateCallback, "TrafficEngineVpimContacts", CurrentJobId);
            }
            catch (Exception e)
            {
                Calranex.Utility.Logger.Log("Error in SetDirectoryTrafficVpimContactProfile:" + e, true, true, false, false, true);
            }
        }


        public void SetDirectoryTrafficListProfile(TrafficProfile pTrafficProfile, TrafficProfile pOffPeakTrafficProfile, Action<NetworkNode> pUpdateCallback, string pJobId)
        {
            CurrentJobId = pJobId;
            try
            {
                ListTrafficEngine = new TrafficEngineList(this, pTrafficProfile, pOffPeakTrafficProfile, pUpdateCallback, "TrafficEngineList", CurrentJobId);
            }
            catch (Exception e)
            {
                Calranex.Utility.Logger.Log("Error in SetDirectoryTrafficListProfile:" + e, true, true, false, false, true);
            }
        }

        public void SetDirectoryTrafficPartitionProfile(TrafficProfile pTrafficProfile, TrafficProfile pOffPeakTrafficProfile, Action<NetworkNode> pUpdateCallback, string pJobId)
        {
            CurrentJobId = pJobId;
            try
            {
                PartitionTrafficEngine = new TrafficEnginePartition(this, pTrafficProfile, pOffPeakTrafficProfile, pUpdateCallback, "TrafficEnginePartition", CurrentJobId);
            }
            catch (Exception e)
            {
                Calranex.Utility.Logger.Log("Error in SetDirectoryTrafficPartitionProfile:" + e, true, true, false, false, true);
            }
        }
        public void SetDirectoryTrafficSearchSpaceProfile(TrafficProfile pTrafficProfile, TrafficProfile pOffPeakTrafficProfile, Action<NetworkNode> pUpdateCallback, string pJobId)
        {
            CurrentJobId = pJobId;
            try
            {
                SearchSpaceTrafficEngine = new TrafficEngineSearchSpace(this, pTrafficProfile, pOffPeakTrafficProfile, pUpdateCallback, "TrafficEngineSearchSpace", CurrentJobId);
            }
            catch (Exception e)
            {
                Calranex.Utility.Logger.Log("Error in SetDirectoryTrafficSearchSpaceProfile:" + e, true, true, false, false, true);
            }
        }

        /// <summary>
        /// Differs from the directory setters in two ways: it takes a single MessageProfile with no
        /// off-peak profile, and it hands the list of active nodes to the engine.
        /// </summary>
        public void SetMessageTrafficProfile(MessageProfile pTrafficProfile, Action<NetworkNode> pUpdateCallback, List<NetworkNode> pActiveNodes, string pJobId)
        {
            CurrentJobId = pJobId;
            try
            {
                MessageTrafficEngine = new MessageEngine(this, pTrafficProfile, pUpdateCallback, "MessageTrafficEngine", pActiveNodes, CurrentJobId);
            }
            catch (Exception e)
            {
                // On failure, two log lines are written, the second pointing the operator at the
                // target server's SMTP settings. As with the other setters, the exception does not
                // propagate.
                Logger.Log(string.Format("(error) in SetMessageTrafficProfile for server={0}, error={1}:", this.ConnectionServer.DatabaseServerName, e));
                Logger.Log(string.Format("Could not create message profile for target server={0}.{1}Make sure this server has it's SMTP configuration set to allow connections from untrusted IP Addresses and not require authentication.", this.ConnectionServer.DatabaseServerName,Environment.NewLine), true, true, false, false, true);
            }
        }

        /// <summary>
        /// StartLoad will call each configured traffic engine and start it in it's own thread.
        /// </summary>
        /// <param name="pDirectoryUserTraffic"></param>
        /// <param name="pDirectoryListTraffic"></param>
        /// <param name="pDirectoryContactTraffic"></param>
        /// <param name="pDirectoryPartitionTraffic"></param>
        /// <param name="pDirectorySearchSpaceTraffic"></param>
        /// <param name="pMessageTraffic"></param>
        /// <param name="pDirectoryContactVpimTraffic"></param>
        public void StartLoad(bool pDirectoryUserTraffic = true, 
            bool pDirectoryListTraffic = true, 
            bool pDirectoryContactTraffic = true,
            bool pDirectoryPartitionTraffic = true,
            bool pDirectorySearchSpaceTraffic = true,
            bool pMessageTraffic = true,
            bool pDirectoryContactVpimTraffic = true)
        {

            // An engine starts only when its flag is true and it has been assigned. All flags
            // default to true, so StartLoad() with no arguments starts every assigned engine.
            // Passing false leaves that engine idle but still assigned.
            if (pDirectoryUserTraffic && UserTrafficEngine != null)
            {
                UserTrafficEngine.StartLoad();
            }
            if (pDirectoryListTraffic && ListTrafficEngine != null)
            {
                ListTrafficEngine.StartLoad();
            }
            if (pDirectoryContactTraffic && ContactTrafficEngine != null)
            {
                ContactTrafficEngine.StartLoad();
            }
            if (pDirectoryContactVpimTraffic && ContactVpimTrafficEngine != null)
            {
                ContactVpimTrafficEngine.StartLoad();
            }
            if (pDirectoryPartitionTraffic && PartitionTrafficEngine != null)
            {
                PartitionTrafficEngine.StartLoad();
            }
            if (pDirectorySearchSpaceTraffic && SearchSpaceTrafficEngine != null)
            {
                SearchSpaceTrafficEngine.StartLoad();
            }

            if (pMessageTraffic && MessageTrafficEngine != null)
            {
                MessageTrafficEngine.StartLoad();
            }
        }

        /// <summary>
        /// Calls TerminateLoad on every assigned engine, whatever flags StartLoad used. The engines
        /// stay assigned, so their stats can still be read and Dispose still reaches them.
        /// </summary>
        public void StopLoad()
        {
            if (UserTrafficEngine != null)
            {
                UserTrafficEngine.TerminateLoad();
            }
            if (ListTrafficEngine != null)
            {
                ListTrafficEngine.TerminateLoad();
            }
            if (ContactTrafficEngine != null)
            {
                ContactTrafficEngine.TerminateLoad();
            }
            if (ContactVpimTrafficEngine != null)
            {
                ContactVpimTrafficEngine.TerminateLoad();
            }
            if (PartitionTrafficEngine != null)
            {
                PartitionTrafficEngine.TerminateLoad();
            }
            if (SearchSpaceTrafficEngine != null)
            {
                SearchSpaceTrafficEngine.TerminateLoad();
            }

            if (MessageTrafficEngine != null)
            {
                MessageTrafficEngine.TerminateLoad();
            }
        }

        /// <summary>
        /// Fills Neighbors with every location row except this node's own, which the query filters
        /// out by LocationObjectId. Returns false on either a failed fetch or a failed row parse.
        /// </summary>
        private bool ConstructNeighborsList()
        {
            // The list is created before the query runs, so after a parse failure it may hold the
            // rows read so far.
            Neighbors = new List<RemoteNetworkNode>();
            RemoteNetworkNode rnn;
            DataTable dtNeighborsList = null;
            string sqlNeigborsQuery;
            sqlNeigborsQuery = "SELECT ObjectID,DisplayName,DestinationType,HostAddress, LastUsnAck, LastUsnReceived, LastUsnSent, SystemVersion FROM vw_locationvms WHERE objectid <> ?";
            var fetchResult = ConnectionServer.DatabaseFunctions.FillDataTableBlocking(sqlNeigborsQuery, out dtNeighborsList, false, LocationObjectId);
            if (!fetchResult.Successful)
            {
                Logger.Log("(error) fetching neighbor details in ConstructNeighborsList in NetworkNode.cs:" + fetchResult,true, true, false, false, false);
                return false;
            }

            try
            {
                foreach (DataRow dr in dtNeighborsList.Rows)
                {
                    rnn = new RemoteNetworkNode();
                    // int.Parse throws if DestinationType is not an integer string. That includes
                    // a database null, whose ToString is an empty string, and the catch below
                    // turns the exception into a false return.
                    rnn.DestinationType = int.Parse(dr["DestinationType"].ToString());
                    rnn.HostAddress = dr["HostAddress"].ToString();
                    rnn.LocationName = dr["DisplayName"].ToString();
                    rnn.LocationObjectId = dr["ObjectId"].ToString();
                    rnn.SystemVersion = dr["SystemVersion"].ToString();
                    Neighbors.Add(rnn);

                }
            }
            catch (Exception e)
            {
                Logger.Log("(error) parsing data for remote nodes in ConstructNeighborsList on NetworkNode.cs:" + e);
                return false;
            }
            return true;

        }
    }
}
