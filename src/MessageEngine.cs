/*
 * Generates voice-message traffic from one connected server toward test users on the other active
 * servers, and keeps counts of the sends and errors. StartLoad puts setup tasks on a blocking
 * queue, starts timers that add send tasks at the rates in the profile, and starts one background
 * consumer that runs each task against the database and the voice-message helper. The remote and
 * local target lists, the counters and the _terminatingLoad flag are shared by the timer
 * callbacks, the consumer and callers on other threads. TerminateLoad stops the timers, empties
 * the queue, reports the Stopped status and writes the totals to the job statistics store. Dispose
 * terminates the load first and only then disposes the queue and the helper.
 */
using Calranex.Unity.Connection;
using Calranex.Utility;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace ConnectionNetworkingTrafficGenerator
{
    /// <summary>
    /// The status moves from Stopped (after construction) to Starting (in StartLoad) to Running
    /// (when the consumer handles its first send task) and back to Stopped (in TerminateLoad).
    /// StartLoad can be called again after a stop, because it clears the terminating flag and
    /// reuses a consumer that is still waiting.
    /// </summary>
    public class MessageEngine
    {
        /// <summary>
        /// First DTMF extension given to the local target users. With LocalTargetUsersToCreate = 5,
        /// the extensions are 880000 through 880004.
        /// </summary>
        private const int MessagingUsersStartingExtension = 880000;

        public string CurrentJobId { get; private set; }

        public string Name { get; private set; }

        public NodeTestingStatus TestingStatus { get; private set; }

        public NetworkNode ConnectionTarget { get; private set; }

        public MessageProfile MessageProfile { get; private set; }

        /// <summary>
        /// Sends plus deletes, read on each call from the separate counters, so it is never stored
        /// on its own.
        /// </summary>
        public long OperationsPerformed
        {
            get { return TotalMessagesSent + DeletesPerformed; }
        }

        public long ErrorsEncountered
        {
            get { return DeleteErrors + SendErrors; }
        }

        /// <summary>
        /// Reports 0 while a termination is under way, even before TerminateLoad has finished
        /// draining the queue.
        /// </summary>
        public long OperationsPending
        {
            get { return _terminatingLoad ? 0L : _taskQueue == null ? 0 : _taskQueue.Count; }
        }

        public long DeletesPerformed { get; private set; }

        public long TotalMessagesSent
        {
            get {  return LargeMessagesSentToUser + SmallMessagesSentToUser + LargeMessagesSentToList + SmallMessagesSentToList; }
        }

        public long LargeMessagesSentToUser { get; private set; }

        public long SmallMessagesSentToUser { get; private set; }

        public long LargeMessagesSentToList { get; private set; }

        public long SmallMessagesSentToList { get; private set; }

        public long SendErrors { get; private set; }

        public long DeleteErrors { get; private set; }

        /// <summary>
        /// Set by StartLoad and set again when the consumer handles its first send task, so the run
        /// time in GetStatsSnapshot counts from the first send and not from the start request.
        /// </summary>
        public DateTime LoadStartTime { get; private set; }

        /// <summary>
        /// Test users on the other servers. The consumer fills this list the first time it runs a
        /// task while the list is empty, and the send methods read it and update the per-target
        /// MessagesSent count.
        /// </summary>
        private List<RemoteMessageTarget> _remoteMessagingTargets = new List<RemoteMessageTarget>();

        /// <summary>
        /// Test users on this server. Every read and write goes through a lock on the list itself,
        /// because the consumer fills it while the mailbox-capacity timer reads it on a pool
        /// thread.
        /// </summary>
        private List<LocalMessageTarget> _localMessagingTargets = new List<LocalMessageTarget>();

        /// <summary>
        /// Looked up on the first clear of the undeliverable-messages mailbox and reused on each
        /// later clear.
        /// </summary>
        private LocalMessageTarget _undeliverableMailboxTarget;

        /// <summary>
        /// Work queue between the timer callbacks (producers) and the single consumer. It stays the
        /// same instance for the engine's lifetime and is disposed only in Dispose.
        /// </summary>
        private BlockingCollection<MessageTask> _taskQueue = new BlockingCollection<MessageTask>();

        /// <summary>
        /// The one consumer of the task queue, started by the first StartLoad
        /// </summary>
        private System.Threading.Tasks.Task _queueConsumer;

        /// <summary>
        /// Once set, timer callbacks and the two send methods return without doing work. StartLoad
        /// clears it again.
        /// </summary>
        private bool _terminatingLoad;

        /// <summary>
        /// Called with ConnectionTarget after status changes, queue additions and sends, so a
        /// caller can refresh its display for that node.
        /// </summary>
        private Action<NetworkNode> _operationUpdateCallback;

        /// <summary>
        /// Each of the four send timers exists only if its per-hour rate in the profile is above
        /// zero. DestroyTimers disposes only those that are not null.
        /// </summary>
        private Timer _createSmallMessageToUserTimer;
        private Timer _createSmallMessageToListTimer;
        private Timer _createLargeMessageToUserTimer;
        private Timer _createLargeMessageToListTimer;
        private Timer _checkLocalMailboxesTimer;
        /// <summary>
        /// Created only when the profile sets a run time in minutes, and disposed only when
        /// DestroyTimers is passed true.
        /// </summary>
        private Timer _runTimeTimer;

        /// <summary>
        /// Every node in the test, which may include this engine's own node.
        /// CreateListOfRemoteMessagingTargets skips the node whose database IP matches this
        /// target's.
        /// </summary>
        List<NetworkNode> _activeNetworkNodes;

        VoiceMessages _voiceMessages;

        #region Ctor and Dispose Methods

        /// <summary>
        /// Throws before storing any state if the node is missing, has no server object, or its
        /// database is not connected, and also if the profile is null or the node list is empty.
        /// The VoiceMessages helper is built from the target's server here, so a failure to build
        /// it also stops construction.
        /// </summary>
        public MessageEngine(NetworkNode pTargetNode, MessageProfile pTrafficProfile, Action<NetworkNode> pOperationResultCallback, string pEngineName, List<NetworkNode> pActiveNodes, string pJobId)
        {
            if (pTargetNode == null || pTargetNode.ConnectionServer == null || pTargetNode.ConnectionServer.DatabaseConnectionStatus != ConnectionStatus.Connected)
            {
                throw new ArgumentException("Invalid NetworkNode object passed to TrafficEngine constructor");
            }

            if (pTrafficProfile == null)
            {
                throw new ArgumentException("Invalid TrafficProfileDirecotry object passed to TrafficEngine constructor");
            }

            if (pActiveNodes == null || pActiveNodes.Count < 1)
            {
                throw new ArgumentException("Invalid list of network nodes passed to MessageEngine constructor");
            }

            ConnectionTarget = pTargetNode;
            try
            {
                _voiceMessages = new VoiceMessages(ConnectionTarget.ConnectionServer);
            }
            catch(Exception ex)
            {
                throw ex;
            }
            Name = pEngineName;
            MessageProfile = pTrafficProfile;
            _operationUpdateCallback = pOperationResultCallback;
            // A new engine starts as Stopped with zero counters. Nothing runs until StartLoad.
            TestingStatus = NodeTestingStatus.Stopped;
            _activeNetworkNodes = pActiveNodes;
            CurrentJobId = pJobId;
        }

        /// <summary>
        /// TerminateLoad must come first: it stops the timers that add to the queue and empties the
        /// queue before the queue itself is disposed.
        /// </summary>
        public void Dispose()
        {
            Logger.Log(string.Format("** Starting dispose of message traffic engine:{0} attached to server={1} **", Name, ConnectionTarget.ServerName), true, true, false, false, false, false, false);
            TerminateLoad();

            if (_taskQueue != null)
            {
                _taskQueue.Dispose();
            }
            if (_voiceMessages != null)
            {
                _voiceMessages.Dispose();
            }
            Logger.Log(string.Format("** Finished dispose of message traffic engine:{0} attached to server={1} **", Name, ConnectionTarget.ServerName), true, true, false, false, false, false, false);
        }

        /// <summary>
        /// Builds a multi-line text report, with the engine name on the first line and one indented
        /// line per field. The Run Time line appears only while Running and is the time elapsed
        /// since LoadStartTime, for example 00:05:00 five minutes after the first send.
        /// </summary>
        public string GetStatsSnapshot()
        {
            StringBuilder buff = new StringBuilder();
            buff.AppendLine(Name);
            buff.AppendLine("    Connection target=" + ConnectionTarget.ServerName);
            buff.AppendLine("    Status=" + TestingStatus);
            buff.AppendLine("    Start Time=" + LoadStartTime);
            if (TestingStatus == NodeTestingStatus.Running)
            {
                buff.AppendLine("    Run Time=" + (DateTime.Now - LoadStartTime).ToString());
            }
            buff.AppendLine("    Messages Profile=" + MessageProfile.Name);
            buff.AppendLine("    Total Operations=" + OperationsPerformed);
            buff.AppendLine("    Operations Pending=" + OperationsPending);
            buff.AppendLine("    Small Sends To Users:" + SmallMessagesSentToUser);
            buff.AppendLine("    Large Sends To Users:" + LargeMessagesSentToUser);
            buff.AppendLine("    Small Sends To Lists:" + SmallMessagesSentToList);
            buff.AppendLine("    Large Sends To Lists:" + LargeMessagesSentToList);
            buff.AppendLine("    Deletes:" + DeletesPerformed);
            buff.AppendLine("    Send Errors:" + SendErrors);
            buff.AppendLine("    Delete Errors:" + DeleteErrors);

            return buff.ToString();
        }

        /// <summary>
        /// Runs on the consumer thread for the CreateLocalMailTargets task. It first makes sure a
        /// user exists for each extension in the range, then reads every user whose alias matches
        /// the traffic pattern for this server into the local target list. It returns false on the
        /// first user it cannot create, on a failed query, or when no users are found, and the
        /// consumer then terminates the load.
        /// </summary>
        private bool CreateTargetLocalMessageUsers()
        {
            Logger.Log("Creating messaging target users for server=" + ConnectionTarget.ServerName, true, true, false, false, false, false, false);

            string sql = "SELECT COUNT(*) FROM vw_Subscriber WHERE DTMFAccessId=?";
            for (int i = MessagingUsersStartingExtension; i < MessagingUsersStartingExtension + MessageProfile.LocalTargetUsersToCreate; i++)
            {
                // An extension is created only when no subscriber has it yet, so a second start
                // does not add users that already exist.
                if (ConnectionTarget.ConnectionServer.DatabaseFunctions.GetCount(sql, i) == 0)
                {
                    if (!CreateNewUser(i))
                    {
                        return false;
                    }
                }
            }

            //Now get list of messaging targets.
            sql = "SELECT vw_subscriber.alias, vw_subscriber.objectid, vw_subscriber.SmtpAddress, vw_mailboxmap.mailboxid FROM vw_mailboxstoremap, vw_mailboxMap, vw_subscriber WHERE vw_mailboxmap.userobjectid=vw_subscriber.objectid AND vw_mailboxstoremap.objectid=vw_mailboxmap.mailboxstoreobjectid AND vw_subscriber.Alias LIKE ?";
            DataTable dt;
            // The LIKE pattern MsgTrafficUser_<ip>_% selects every traffic user for this server by
            // alias, including any outside the current extension range.
            DbFetchResult res = ConnectionTarget.ConnectionServer.DatabaseFunctions.FillDataTableBlocking(sql, out dt, true, string.Format("MsgTrafficUser_{0}_%", ConnectionTarget.ConnectionServer.DatabaseServerIpAddress));
            if (!res.Successful)
            {
                if (System.Diagnostics.Debugger.IsAttached)
                {
                    System.Diagnostics.Debugger.Break();
                }
                Logger.Log("(error) failed to construct list of local message targets in CreateTargetLocalMessageUsers on MessageEngine.cs", true, true, false, false, false, false, false);
                return false;
            }
            if (dt == null || dt.Rows.Count == 0)
            {
                if (System.Diagnostics.Debugger.IsAttached)
                {
                    System.Diagnostics.Debugger.Break();
                }
                Logger.Log("(error) no local user message targets found in CreateTargetLocalMessageUsers on MessageEngine.cs", true, true, false, false, false, false, false);
                return false;
            }
            foreach(DataRow dr in dt.Rows)
            {
                LocalMessageTarget lmt = new LocalMessageTarget();
                lmt.Alias = dr["Alias"].ToString();
                lmt.MailboxObjectId = dr["MailboxId"].ToString();
                lmt.ObjectId = dr["ObjectId"].ToString();
                lmt.SmtpAddress = dr["SMTPAddress"].ToString();
                lmt.TargetType = MessageTaskTargetType.User;
                // Locked because the mailbox-capacity timer copies this list from another thread.
                lock (_localMessagingTargets)
                    _localMessagingTargets.Add(lmt);
            }
            Logger.Log("Target message users created for server=" + ConnectionTarget.ServerName, true, true, false, false, false, false, false);

            return true;
        }

        /// <summary>
        /// Creates one subscriber through the csp_SubscriberCreate procedure with a random person
        /// name and the alias MsgTrafficUser_&lt;ip&gt;_&lt;extension&gt;. For example, extension
        /// 880003 gives an alias ending in _880003 and DTMF access id "880003". It returns false if
        /// the command cannot be started or the procedure reports failure.
        /// </summary>
        private bool CreateNewUser(int pExtension)
        {
            string alias = string.Format("MsgTrafficUser_{0}_{1}", ConnectionTarget.ServerIpAddress, pExtension);
            string fname, lname;
            GlobalItems.GeneratePersonName(out fname, out lname);
            Logger.Log("Adding message traffic user, alias=" + alias, true, true, false, false, false, false, false);

            // The command parameters added below belong to this command, so StartNewCommand must
            // come before any AddCommandParam call.
            if (!ConnectionTarget.ConnectionServer.DatabaseFunctions.StartNewCommand("csp_SubscriberCreate", true))
            {
                return false;
            }
            ConnectionTarget.ConnectionServer.DatabaseFunctions.AddCommandParam("pAlias", IBM.Data.Informix.IfxType.VarChar, alias);
            ConnectionTarget.ConnectionServer.DatabaseFunctions.AddCommandParam("pFirstName", IBM.Data.Informix.IfxType.VarChar, fname);
            ConnectionTarget.ConnectionServer.DatabaseFunctions.AddCommandParam("pLastName", IBM.Data.Informix.IfxType.VarChar, lname);
            ConnectionTarget.ConnectionServer.DatabaseFunctions.AddCommandParam("pDisplayName", IBM.Data.Informix.IfxType.VarChar, fname + " " + lname);
            ConnectionTarget.ConnectionServer.DatabaseFunctions.AddCommandParam("pDTMFAccessId", IBM.Data.Informix.IfxType.VarChar, pExtension.ToString());
            ConnectionTarget.ConnectionServer.DatabaseFunctions.AddCommandParam("pTemplateAlias", IBM.Data.Informix.IfxType.VarChar, "voicemailusertemplate");

            string resString;
            DbFetchResult res = ConnectionTarget.ConnectionServer.DatabaseFunctions.ExecuteProc(out resString);
            if (!res.Successful)
            {
                Logger.Log(string.Format("(error) adding user in MessageEngine.cs against server={0}, results={1}", ConnectionTarget, res.ToString()), true, true, false, false, false, false, false);
                return false;
            }
            return true;
        }

        private bool CreateTargetLocalMessageDistributionList()
        {
            return true;
        }

        /// <summary>
        /// Collects targets only from nodes whose database IP differs from this target's, so
        /// messages always go to another server.
        /// </summary>
        private void CreateListOfRemoteMessagingTargets()
        {
            foreach(NetworkNode node in _activeNetworkNodes)
            {
                if (node.ConnectionServer.DatabaseServerIpAddress != ConnectionTarget.ConnectionServer.DatabaseServerIpAddress)
                {
                    GetMessagingTargetsOnServer(node.ConnectionServer);
                }
            }
        }

        /// <summary>
        /// Adds one RemoteMessageTarget of type User for each traffic user whose alias matches that
        /// server's own IP pattern. It returns and adds nothing if the server is not connected or
        /// the query fails.
        /// </summary>
        private void GetMessagingTargetsOnServer(ConnectionServer pServer)
        {
            Logger.LogMethodEntry("GetMessagingTargetOnServer", this);
            if (pServer == null || pServer.DatabaseConnectionStatus != ConnectionStatus.Connected)
            {
                return;
            }

            DataTable dt;
            string sql = "SELECT ObjectId, Alias, SMTPAddress FROM vw_Subscriber WHERE Alias LIKE ?";
            DbFetchResult res = pServer.DatabaseFunctions.FillDataTableBlocking(sql, out dt, false, string.Format("MsgTrafficUser_{0}_%", pServer.DatabaseServerIpAddress));
            if(!res.Successful)
            {
                if (System.Diagnostics.Debugger.IsAttached)
                {
                    System.Diagnostics.Debugger.Break();
                }
                Logger.Log("(error) fetching remote targets in GetMessagingTargetsOnServer on MessageEngine.cs:" + res, true, true, false, false, false, false, false);
                return;
            }

            foreach(DataRow dr in dt.Rows)
            {
                RemoteMessageTarget rmt = new RemoteMessageTarget();
                rmt.TargetType = MessageTaskTargetType.User;
                rmt.HomeServerIp = pServer.DatabaseServerIpAddress;
                rmt.Alias = dr["Alias"].ToString();
                rmt.ObjectId = dr["ObjectId"].ToString();
                rmt.SmtpAddress = dr["SmtpAddress"].ToString();
                _remoteMessagingTargets.Add(rmt);
            }
        }
        #endregion

        #region Load Management

        /// <summary>
        /// Queues the setup tasks in a fixed order: create local targets, then optionally clear
        /// local mailboxes, then optionally clear the undeliverable mailbox, then CheckForWorkToDo.
        /// Because only one consumer exists, the tasks run in that order, so mailbox clears always
        /// find the local target list already filled.
        /// </summary>
        public void StartLoad()
        {
            Logger.LogMethodEntry("StartLoad", this);
            _terminatingLoad = false;
            LoadStartTime = DateTime.Now;
            TestingStatus = NodeTestingStatus.Starting;
            if (_operationUpdateCallback != null)
            {
                _operationUpdateCallback.Invoke(ConnectionTarget);
            }

            //Put tasks on the queue to get local mailboxes up and ready.
            MessageTask mt = new MessageTask(MessageTaskOperation.CreateLocalMailTargets, MessageTaskTargetType.User);
            // The local targets are created on the consumer thread and not here, so StartLoad
            // returns without waiting on the database.
            _taskQueue.Add(mt);

            if (MessageProfile.ClearLocalMailboxesAtStartup)
            {
                mt = new MessageTask(MessageTaskOperation.ClearLocalMailboxes, MessageTaskTargetType.User);
                _taskQueue.Add(mt);
            }

            if(MessageProfile.ClearUnaddressedMessagesMailbxAtStartup)
            {
                mt = new MessageTask(MessageTaskOperation.ClearUnaddressedMessagesMailbox, MessageTaskTargetType.User);
                _taskQueue.Add(mt);
            }

            // Queued after the setup tasks so it runs only after they have finished.
            mt = new MessageTask(MessageTaskOperation.CheckForWorkToDo, MessageTaskTargetType.User);
            _taskQueue.Add(mt);

            if (MessageProfile.RunForMinutes > 0)
            {
                // First fires after RunForMinutes, for example 30 minutes, and calls
                // TerminateLoad, which disposes this timer.
                _runTimeTimer = new Timer(TerminateTestsOnTimeout, null, TimeSpan.FromMinutes(MessageProfile.RunForMinutes), TimeSpan.FromMinutes(1));
            }
            //Now create the timers needed to process the queue.
            CreateTimersFromProfile();

            // One consumer thread means database calls and counter updates from tasks never
            // overlap each other. A consumer still waiting on the queue from an earlier start
            // stays the only one.
            if (_queueConsumer == null || _queueConsumer.IsCompleted)
                _queueConsumer = System.Threading.Tasks.Task.Factory.StartNew(() =>
            {
                //Now start consuming work off the queue
                foreach (MessageTask task in _taskQueue.GetConsumingEnumerable())
                {
                    // Checked before every task, so while no remote targets have been found, each
                    // task queries all the other servers again.
                    if (_remoteMessagingTargets.Count == 0)
                    {
                        CreateListOfRemoteMessagingTargets();
                    }
                    switch (task.TaskOperation)
                    {
                        case MessageTaskOperation.SendSmallMessage:
                        case MessageTaskOperation.SendLargeMessage:
                            if (task.TaskTarget == MessageTaskTargetType.User)
                            {
                                SendNewMessageToUser(task.TaskOperation);
                            }
                            else
                            {
                                SendNewMessageToList(task.TaskOperation);
                            }
                            // The first send task, whether it succeeds or fails, moves the status
                            // from Starting to Running and restarts the run-time clock.
                            if (TestingStatus != NodeTestingStatus.Running)
                            {
                                TestingStatus = NodeTestingStatus.Running;
                                LoadStartTime = DateTime.Now;
                            }
                            break;
                        case MessageTaskOperation.ClearUnaddressedMessagesMailbox:
                            ClearMessagesForUndeliverableMessagesMailbox();
                            break;
                        case MessageTaskOperation.ClearLocalMailboxes:
                            ClearAllMessagesForLocalMessageTargets();
                            break;
                        // On failure the load is terminated and the consumer returns, so its task
                        // completes and the next StartLoad starts a new consumer.
                        case MessageTaskOperation.CreateLocalMailTargets:
                            if(!CreateTargetLocalMessageUsers())
                            {
                                Logger.Log("(error) creating target message recipient users for MessageEngine.cs against server=" + ConnectionTarget.ServerIpAddress, true, true, false, false, false, false, false);
                                TerminateLoad();
                                return;
                            }
                            break;
                        case MessageTaskOperation.CheckForWorkToDo:
                            // Ends the load only when the queue is empty and both per-user send
                            // rates are zero. The per-list rates are not part of this test.
                            if (_taskQueue.Count == 0 && MessageProfile.SmallSendsToUserPerHour == 0 && MessageProfile.LargeSendsToUserPerHour == 0)
                            {
                                TerminateLoad();
                            }
                            break;
                        default:
                            Logger.Log(string.Format("(error) in queue processing thread in StartLoad of {0} - invalid TaskOperation encountered:{1}", Name, task), true, true, false, false, false, false, false);
                            break;
                    }
                }
                //Buh bye - this now stops when Dispose gets called, or there is a DB error...
            });
            if (_operationUpdateCallback != null)
            {
                _operationUpdateCallback.Invoke(ConnectionTarget);
            }
        }

        /// <summary>
        /// Can run on a caller's thread, on the run-time timer's thread or on the consumer thread.
        /// The flag is set first so timer callbacks already in progress add nothing more. The
        /// timers are then disposed, the queue is emptied, and the Stopped status is reported
        /// before the statistics are written.
        /// </summary>
        public void TerminateLoad()
        {
            Logger.Log(string.Format("*** Terminating load for server={0}, load engine={1}, profile={2} ***", ConnectionTarget.ConnectionServer.DatabaseServerName, Name, MessageProfile.Name), true, true, false, false, false, false, false);
            _terminatingLoad = true;
            DestroyTimers(true);
            try
            {
                if (_taskQueue != null)
                {
                    MessageTask throwaway;
                    // TryTake removes one task per pass without blocking and returns false once
                    // the queue is empty, so the empty loop body drains every pending task.
                    do
                    {
                    } while (_taskQueue.TryTake(out throwaway));
                }
            }
            catch (Exception ex)
            {
                Logger.Log(string.Format("(error) in Terminate load on MessageEngine for server={0}, {1}", ConnectionTarget.ServerName, ex), true, true, false, false, false, false, false);
            }
            TestingStatus = NodeTestingStatus.Stopped;
            if (_operationUpdateCallback != null)
            {
                _operationUpdateCallback.Invoke(ConnectionTarget);
            }

            //Final step is to push stats to DB
            DumpStatsToDatabase();
        }

        /// <summary>
        /// Writes the job id, the node, the engine name and the current counters to the job
        /// statistics store. It runs at the end of every TerminateLoad.
        /// </summary>
        public void DumpStatsToDatabase()
        {
            SqliteDatabaseFunctions.WriteJobStatistics(CurrentJobId, ConnectionTarget, Name, 1, TotalMessagesSent, 0, DeletesPerformed, SendErrors, 0, DeleteErrors);
        }

        /// <summary>
        /// Passing false leaves the run-time timer running and disposes only the send and capacity
        /// timers.
        /// </summary>
        private void DestroyTimers(bool pIncludeRunTimeTimer)
        {
            if (_createSmallMessageToUserTimer != null)
            {
                _createSmallMessageToUserTimer.Dispose();
            }

            if (_createSmallMessageToListTimer != null)
            {
                _createSmallMessageToListTimer.Dispose();
            }

            if (_createLargeMessageToListTimer != null)
            {
                _createLargeMessageToListTimer.Dispose();
            }
            if (_createLargeMessageToUserTimer != null)
            {
                _createLargeMessageToUserTimer.Dispose();
            }
            if(_checkLocalMailboxesTimer != null)
            {
                _checkLocalMailboxesTimer.Dispose();
            }
            if (pIncludeRunTimeTimer && _runTimeTimer != null)
            {
                _runTimeTimer.Dispose();
            }
        }

        /// <summary>
        /// Turns each per-hour rate into a timer period of 3600000 ms divided by the rate. For
        /// example, 120 small sends to users per hour gives a tick every 30000 ms. The send timers
        /// first fire after 30 seconds, which gives the setup tasks time to run first.
        /// </summary>
        private void CreateTimersFromProfile()
        {
            double msDelay;
            if (MessageProfile.SmallSendsToUserPerHour > 0)
            {
                msDelay = (3600 * 1000) / MessageProfile.SmallSendsToUserPerHour;
                _createSmallMessageToUserTimer = new Timer(AddSmallMessageSendToUserTaskToQueue, null, TimeSpan.FromSeconds(30), TimeSpan.FromMilliseconds(msDelay));
            }
            if (MessageProfile.SmallSendsToListPerHour > 0)
            {
                msDelay = (3600 * 1000) / MessageProfile.SmallSendsToListPerHour;
                _createSmallMessageToListTimer = new Timer(AddSmallMessageSendToListTaskToQueue, null, TimeSpan.FromSeconds(30), TimeSpan.FromMilliseconds(msDelay));
            }
            if (MessageProfile.LargeSendsToUserPerHour > 0)
            {
                msDelay = (3600 * 1000) / MessageProfile.LargeSendsToUserPerHour;
                _createLargeMessageToUserTimer = new Timer(AddLargeMessageSendToUserTaskToQueue, null, TimeSpan.FromSeconds(30), TimeSpan.FromMilliseconds(msDelay));
            }
            if (MessageProfile.LargeSendsToListPerHour > 0)
            {
                msDelay = (3600 * 1000) / MessageProfile.LargeSendsToListPerHour;
                _createLargeMessageToListTimer = new Timer(AddLargeMessageSendToListTaskToQueue, null, TimeSpan.FromSeconds(30), TimeSpan.FromMilliseconds(msDelay));
            }

            //Every minute check local mailboxes for capacity
            _checkLocalMailboxesTimer = new Timer(CheckLocalMailboxesForCapacity, null, TimeSpan.FromSeconds(60), TimeSpan.FromSeconds(60));

        }

        /// <summary>
        /// Each tick adds one small-message-to-user task unless a termination is under way or the
        /// queue already holds more than 200 tasks. Because the check is "greater than 200", an add
        /// is still made at 200, so the queue can reach 201. Skipped ticks are not made up later.
        /// </summary>
        private void AddSmallMessageSendToUserTaskToQueue(object pObject)
        {
            if (_terminatingLoad)
            {
                return;
            }
            if (_taskQueue.Count > 200)
            {
                Logger.Log(string.Format("(warning) task queue [{0}] for server {1} is at 200, skipping adding edit request.", Name, ConnectionTarget.ServerName), true, true, false, false, false, false, false);
                return;
            }
            MessageTask mt = new MessageTask(MessageTaskOperation.SendSmallMessage, MessageTaskTargetType.User);
            _taskQueue.Add(mt);
            if (_operationUpdateCallback != null)
            {
                _operationUpdateCallback.Invoke(ConnectionTarget);
            }
        }

        /// <summary>
        /// Works like the small-to-user callback but tags the task with the DistributionList
        /// target, which the consumer sends to SendNewMessageToList.
        /// </summary>
        private void AddSmallMessageSendToListTaskToQueue(object pObject)
        {
            if (_terminatingLoad)
            {
                return;
            }
            if (_taskQueue.Count > 200)
            {
                Logger.Log(string.Format("(warning) task queue [{0}] for server {1} is at 200, skipping adding edit request.", Name, ConnectionTarget.ServerName), true, true, false, false, false, false, false);
                return;
            }
            MessageTask mt = new MessageTask(MessageTaskOperation.SendSmallMessage, MessageTaskTargetType.DistributionList);
            _taskQueue.Add(mt);
            if (_operationUpdateCallback != null)
            {
                _operationUpdateCallback.Invoke(ConnectionTarget);
            }
        }

        /// <summary>
        /// Works like the small-to-user callback but queues a SendLargeMessage task, which selects
        /// the long WAV file.
        /// </summary>
        private void AddLargeMessageSendToUserTaskToQueue(object pObject)
        {
            if (_terminatingLoad)
            {
                return;
            }
            if (_taskQueue.Count > 200)
            {
                Logger.Log(string.Format("(warning) task queue [{0}] for server {1} is at 200, skipping adding edit request.", Name, ConnectionTarget.ServerName), true, true, false, false, false, false, false);
                return;
            }
            MessageTask mt = new MessageTask(MessageTaskOperation.SendLargeMessage, MessageTaskTargetType.User);
            _taskQueue.Add(mt);
            if (_operationUpdateCallback != null)
            {
                _operationUpdateCallback.Invoke(ConnectionTarget);
            }
        }

        /// <summary>
        /// Large message to a distribution list, with the same stop check and the same 200-task
        /// limit as the other send callbacks.
        /// </summary>
        private void AddLargeMessageSendToListTaskToQueue(object pObject)
        {
            if (_terminatingLoad)
            {
                return;
            }
            if (_taskQueue.Count > 200)
            {
                Logger.Log(string.Format("(warning) task queue [{0}] for server {1} is at 200, skipping adding edit request.", Name, ConnectionTarget.ServerName), true, true, false, false, false, false, false);
                return;
            }
            MessageTask mt = new MessageTask(MessageTaskOperation.SendLargeMessage, MessageTaskTargetType.DistributionList);
            _taskQueue.Add(mt);
            if (_operationUpdateCallback != null)
            {
                _operationUpdateCallback.Invoke(ConnectionTarget);
            }
        }

        /// <summary>
        /// Runs every 60 seconds on a pool thread. It checks the local mailboxes one at a time and
        /// queues at most one ClearLocalMailboxes task per tick, stopping at the first mailbox over
        /// its limit. That task clears all local mailboxes, not just the full one. This queue
        /// addition does not apply the 200-task limit.
        /// </summary>
        private void CheckLocalMailboxesForCapacity(object pObject)
        {
            if (_terminatingLoad)
            {
                return;
            }

            MessageTask mt;
            LocalMessageTarget[] localTargets;
            // The consumer thread may still be filling the list.
            lock (_localMessagingTargets)
                localTargets = _localMessagingTargets.ToArray();
            foreach (LocalMessageTarget lmt in localTargets)
            {
                if (MaxMailboxSizeReached(lmt.MailboxObjectId))
                {
                    mt = new MessageTask(MessageTaskOperation.ClearLocalMailboxes, MessageTaskTargetType.User);
                    _taskQueue.Add(mt);
                    break;
                }
            }
        }

        /// <summary>
        /// Runs on the run-time timer's thread once the profile's minutes have passed.
        /// </summary>
        private void TerminateTestsOnTimeout(object pObject)
        {
            Logger.Log("Terminating load per profile run time settings for engine=" + Name, true, true, false, false, false, false, false);
            TerminateLoad();
        }

        #endregion

        #region Actual work methods

        /// <summary>
        /// Clears each local target's mailbox in list order. It runs on the consumer thread, the
        /// same thread that fills the list.
        /// </summary>
        private void ClearAllMessagesForLocalMessageTargets()
        {
            foreach(LocalMessageTarget lmt in _localMessagingTargets)
            {
                ClearMessagesForUser(lmt.ObjectId, lmt.MailboxObjectId);
            }
        }

        private void ClearMessagesForUndeliverableMessagesMailbox()
        {
            Logger.Log("** entering ClearMessagesforUndeliverableMessageMailbox for target server=" + ConnectionTarget.ServerName, true, true, false, false, false, false, false);
            // On the first call the mailbox is looked up by its fixed alias and cached. Later
            // calls reuse the cached ids without a query. A failed lookup leaves the cache empty,
            // so the next call tries again.
            if(_undeliverableMailboxTarget == null)
            {
                DataTable dt;
                DbFetchResult res = ConnectionTarget.ConnectionServer.DatabaseFunctions.FillDataTableBlocking("SELECT vw_subscriber.alias, vw_subscriber.objectid, vw_subscriber.SmtpAddress, vw_mailboxmap.mailboxid FROM vw_mailboxstoremap, vw_mailboxMap, vw_subscriber WHERE vw_mailboxmap.userobjectid=vw_subscriber.objectid AND vw_mailboxstoremap.objectid=vw_mailboxmap.mailboxstoreobjectid AND vw_subscriber.Alias = 'undeliverablemessagesmailbox'", out dt, true);
                if(!res.Successful)
                {
                    Logger.Log("(error) unable to fetch details for UndeliverableMessagesMailbox in ClearMessagesForUndeliverableMessageMailbox on MsssageEngine.cs:" + res.ToString(), true, true, false, false, false, false, false);
                    return;
                }

                _undeliverableMailboxTarget = new LocalMessageTarget();
                DataRow dr = dt.Rows[0];
                _undeliverableMailboxTarget.ObjectId = dr["ObjectId"].ToString();
                _undeliverableMailboxTarget.MailboxObjectId = dr["MailboxId"].ToString();
                _undeliverableMailboxTarget.Alias = dr["Alias"].ToString();
                _undeliverableMailboxTarget.SmtpAddress = dr["SMTPAddress"].ToString();
                _undeliverableMailboxTarget.TargetType = MessageTaskTargetType.User;
            }
            ClearMessagesForUser(_undeliverableMailboxTarget.ObjectId, _undeliverableMailboxTarget.MailboxObjectId);
        }

        /// <summary>
        /// Empties one mailbox in four steps: it finds the mailbox's single folder, marks all the
        /// folder's items deleted, runs the folder purge procedure, zeroes the folder's counters,
        /// and then queues a notification with action 6 for the subscriber. It stops without
        /// changes if the folder count is not exactly one, and stops after the first update if no
        /// items were marked.
        /// </summary>
        private void ClearMessagesForUser(string pSubscriberObjectId, string pMailboxObjectId)
        {
            Logger.Log(string.Format("Deleting contents of user mailboxId={0} on server={1}", pMailboxObjectId, ConnectionTarget.ServerIpAddress), true, true, false, false, false, false, false);
            DataTable dt;
            string sql = "SELECT FolderObjectID FROM UnityMbxDb1:vw_Folder WHERE MailboxObjectID=?";
            var res = ConnectionTarget.ConnectionServer.DatabaseFunctions.FillDataTableBlocking(sql, out dt, false, pMailboxObjectId);
            // Exactly one folder row is required, because the purge procedure below takes one
            // folder id.
            if (!res.Successful || dt.Rows.Count != 1)
            {
                Logger.Log("(error) could not find Folder for user in ClearMessagesForUser on MessageEngine.cs with MailboxObjectID=" + pMailboxObjectId, true, true, false, false, false, false, false);
                return;
            }
            string folderId = dt.Rows[0][0].ToString();
            sql = "UPDATE UnityMbxDb1:tbl_FolderItem SET deleted = 1 WHERE MailboxObjectId=?";
            int rows = ConnectionTarget.ConnectionServer.DatabaseFunctions.ExecuteNonQuery(sql, pMailboxObjectId);
            // The number of rows updated is the number of messages marked deleted, so 0 means the
            // mailbox was already empty and the remaining steps are skipped.
            if(rows > 0)
            {
                Logger.Log("        " + rows.ToString() + " messages marked for deletion", true, true, false, false, false, false, false);
            }
            else
            {
                Logger.Log("    no messages found for user to be deleted.", true, true, false, false, false, false, false);
                return;
            }

            if (!ConnectionTarget.ConnectionServer.DatabaseFunctions.StartNewCommand("UnityMbxDb1:csp_FolderPurge", false))
            {
                return;
            }

            ConnectionTarget.ConnectionServer.DatabaseFunctions.AddCommandParam("pFolderObjectID", IBM.Data.Informix.IfxType.Char, folderId);
            res = ConnectionTarget.ConnectionServer.DatabaseFunctions.ExecuteProc();
            if (!res.Successful)
            {
                Logger.Log("(error) while marking message as delete in ClearMessagesForUser on MessageEngine.cs" + res.ErrorDetails, true, true, false, false, false, false, false);
                
            }
            Logger.Log("        User's inbox folder purged", true, true, false, false, false, false, false);

            // Sets every unseen, seen, dispatch and non-notified counter on the folder back to 0
            // so they match the now-empty mailbox.
            sql = "UPDATE UnityMbxDb1:tbl_Folder SET UnseenUrgVoiceCnt=0,UnseenVoiceCnt=0,UntouchedUrgVoiceCnt=0,UntouchedVoiceCnt=0,UnseenUrgFaxCnt=0,UnseenFaxCnt=0, UnseenUrgEmailCnt=0,UnseenEmailCnt=0,SeenUrgVoiceCnt=0, SeenVoiceCnt=0, SeenUrgFaxCnt=0, SeenFaxCnt=0, SeenUrgEmailCnt=0, SeenEmailCnt=0, UrgDispatchCnt=0, DispatchCnt=0, NonNotifiedCnt=0 WHERE MailboxObjectId=?";
            ConnectionTarget.ConnectionServer.DatabaseFunctions.ExecuteNonQuery(sql, pMailboxObjectId);
            Logger.Log("        Mailbox counts forced to zero for this user", true, true, false, false, false, false, false);

            if(!ConnectionTarget.ConnectionServer.DatabaseFunctions.StartNewCommand("csp_NotifyQCreate", false))
            {
                return;
            }
            ConnectionTarget.ConnectionServer.DatabaseFunctions.AddCommandParam("pAction", IBM.Data.Informix.IfxType.SmallInt, 6);
            ConnectionTarget.ConnectionServer.DatabaseFunctions.AddCommandParam("pSubscriberObjectID", IBM.Data.Informix.IfxType.Char, pSubscriberObjectId);
            res = ConnectionTarget.ConnectionServer.DatabaseFunctions.ExecuteProc();
            if(!res.Successful)
            {
                Logger.Log("(error) while forcing mailbox counts to zero for this user. " + res.ErrorDetails, true, true, false, false, false, false, false);
            }
        }

        /// <summary>
        /// Finds the subscriber's single mailbox id through the mailbox-map views and passes it to
        /// the two-argument overload. It does nothing if zero or several mailboxes match.
        /// </summary>
        private void ClearMessagesForUser(string pSubscriberObjectId)
        {
            string sql = "SELECT vw_mailboxmap.mailboxid FROM vw_mailboxstoremap INNER JOIN vw_mailboxmap ON vw_mailboxstoremap.objectid=vw_mailboxmap.mailboxstoreobjectid WHERE vw_mailboxmap.userobjectid=?";
            DataTable dt;
            var res = ConnectionTarget.ConnectionServer.DatabaseFunctions.FillDataTableBlocking(sql, out dt, true, pSubscriberObjectId);
            if(!res.Successful || dt.Rows.Count != 1)
            {
                Logger.Log("(error) in ClearMessagesForUser on MessageEngine.cs: unable to find mailstore information for this subscriber's inbox", true, true, false, false, false, false, false);
                return;
            }
            string mailboxId = dt.Rows[0][0].ToString();
            ClearMessagesForUser(pSubscriberObjectId, mailboxId);
        }

        /// <summary>
        /// Returns false without sending when the target address is not yet in this server's
        /// database. Otherwise it resets the helper's error state and leaves the result to the
        /// helper's restore call, with a subject naming this database server and the target
        /// address.
        /// </summary>
        private bool SendNewMessage(string pPathToWavFile, string pTargetSmtpAddress, string pSourceSmtpAddress)
        {
            if (!DoesAddressExistInDb(pTargetSmtpAddress))
            {
                Logger.Log(string.Format("(error) target address [{0}] not found in local database on server [{1}] - this normally means the message targets have not finished replicating around the network yet.", pTargetSmtpAddress, ConnectionTarget.ServerName), true, true, false, false, false, false, false);
                return false;
            }
            string subject = string.Format("Msg From [{0}] To [{1}]", ConnectionTarget.ConnectionServer.DatabaseServerName, pTargetSmtpAddress);
            _voiceMessages.ClearErrors();
            return _voiceMessages.RestoreMessageGeneric(pTargetSmtpAddress, "", subject, false, false, false, false, "", DateTime.Now, new string[] { pPathToWavFile });
        }

        /// <summary>
        /// True when one or more SMTP address rows match, so a duplicate address also counts as
        /// present.
        /// </summary>
        private bool DoesAddressExistInDb(string pSmtpAddress)
        {
            string sql = "SELECT COUNT(*) FROM vw_smtpaddress WHERE SMTPAddress=?";
            return ConnectionTarget.ConnectionServer.DatabaseFunctions.GetCount(sql, pSmtpAddress) > 0;
        }

        /// <summary>
        /// Picks the remote user target with the fewest successful sends and sends it the short or
        /// long WAV file. For example, with counts 3, 1 and 2 it picks the second target, which
        /// then has 2. Ties go to the earliest target in the list, because OrderBy keeps the
        /// original order. Only a success increases the target's count, so a target whose sends
        /// fail stays at its count and can be picked again.
        /// </summary>
        private void SendNewMessageToUser(MessageTaskOperation pOperation)
        {
            if (_terminatingLoad)
            {
                return;
            }
            string wavFile;
            if (pOperation == MessageTaskOperation.SendSmallMessage)
            {
                // The path is built from the application's base directory, so the WAVFiles folder
                // must sit next to the executable.
                wavFile = AppDomain.CurrentDomain.BaseDirectory + "WAVFiles\\VoiceMessage_Short.wav";
            }
            else
            {
                wavFile = AppDomain.CurrentDomain.BaseDirectory + "WAVFiles\\VoiceMessage_Long.wav";
            }
            //First, get a target user on remote system - choose the one with the least messages sent...
            RemoteMessageTarget rmt = _remoteMessagingTargets.Where(t => t.TargetType == MessageTaskTargetType.User).OrderBy(t => t.MessagesSent).FirstOrDefault();
            if(rmt == null)
            {
                if (System.Diagnostics.Debugger.IsAttached)
                {
                    System.Diagnostics.Debugger.Break();
                }
                Logger.Log("(error) pulling next message target object in SendNewMessageToUser on MessageEngine.cs", true, true, false, false, false, false, false);
                return;
            }

            //Simply choose first local target
            LocalMessageTarget lmt = _localMessagingTargets.Where(t => t.TargetType == MessageTaskTargetType.User).FirstOrDefault();

            // A success increases the small or large user counter. A false result from
            // SendNewMessage, including an address that has not replicated yet, increases
            // SendErrors.
            if (SendNewMessage(wavFile, rmt.SmtpAddress, lmt.SmtpAddress))
            {
                rmt.MessagesSent = rmt.MessagesSent + 1;
                if (pOperation == MessageTaskOperation.SendSmallMessage)
                {
                    SmallMessagesSentToUser = SmallMessagesSentToUser + 1;
                }
                else
                {
                    LargeMessagesSentToUser = LargeMessagesSentToUser + 1;
                }
            }
            else
            {
                SendErrors = SendErrors + 1;
            }
            if (_operationUpdateCallback != null)
            {
                _operationUpdateCallback.Invoke(ConnectionTarget);
            }
        }

        /// <summary>
        /// Same selection as SendNewMessageToUser, but among remote targets of type
        /// DistributionList, and with no local sender address. It logs an error and returns when no
        /// target of that type is in the list.
        /// </summary>
        private void SendNewMessageToList(MessageTaskOperation pOperation)
        {
            if (_terminatingLoad)
            {
                return;
            }
            string wavFile;
            if (pOperation == MessageTaskOperation.SendSmallMessage)
            {
                wavFile = AppDomain.CurrentDomain.BaseDirectory + "WAVFiles\\VoiceMessage_Short.wav";
            }
            else
            {
                wavFile = AppDomain.CurrentDomain.BaseDirectory + "WAVFiles\\VoiceMessage_Long.wav";
            }
            //First, get a target user on remote system - choose the one with the least messages sent...
            RemoteMessageTarget rmt = _remoteMessagingTargets.Where(t => t.TargetType == MessageTaskTargetType.DistributionList).OrderBy(t => t.MessagesSent).FirstOrDefault();
            if (rmt == null)
            {
                if (System.Diagnostics.Debugger.IsAttached)
                {
                    System.Diagnostics.Debugger.Break();
                }
                Logger.Log("(error) pulling next message target object in SendNewMessageToList on MessageEngine.cs", true, true, false, false, false, false, false);
                return;
            }

            // The list counters are updated only on success. A failure increases the same
            // SendErrors counter used for sends to users.
            if (SendNewMessage(wavFile, rmt.SmtpAddress, ""))
            {
                rmt.MessagesSent = rmt.MessagesSent + 1;
                if (pOperation == MessageTaskOperation.SendSmallMessage)
                {
                    SmallMessagesSentToList = SmallMessagesSentToList + 1;
                }
                else
                {
                    LargeMessagesSentToList = LargeMessagesSentToList + 1;
                }
            }
            else
            {
                SendErrors = SendErrors + 1;
            }
            if (_operationUpdateCallback != null)
            {
                _operationUpdateCallback.Invoke(ConnectionTarget);
            }
        }

        #endregion
        #region Support functions

        /// <summary>
        /// Counts every message row for the mailbox and returns true only when the count is above
        /// MaxMessageCount. For example, with a limit of 50 it returns true at 51 messages and
        /// false at exactly 50.
        /// </summary>
        private bool MaxMailboxSizeReached(string pMailboxObjectId)
        {
            return ConnectionTarget.ConnectionServer.DatabaseFunctions.GetCount("SELECT COUNT(*) FROM UnityMbxDb1:vw_Message WHERE MailboxObjectId=?", pMailboxObjectId) > MessageProfile.MaxMessageCount;
        }
        #endregion
    }
}
