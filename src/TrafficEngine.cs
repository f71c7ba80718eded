namespace ConnectionNetworkingTrafficGenerator
{
    #region Namespaces

    using System;
    using System.Threading;
    using Logger = Calranex.Utility.Logger;
    using System.Text;
    using System.Collections.Concurrent;
    using System.Threading.Tasks;
    using System.Collections.Generic;
    using Calranex.Unity.Connection;

    #endregion

    /// <summary>
    /// Holds the object id and SMTP address of a mailbox used as a message target.
    /// </summary>
    public class TargetMailbox
    {
        #region Properties (10) 
        public string ObjectId { get; set; }
        public string SmtpAddress { get; set; }
        #endregion Properties 

    }

    /// <summary>
    /// Per-hour send rates and startup options for a messaging profile. ToString lists every
    /// setting, one per line, for display.
    /// </summary>
    public class MessageProfile
    {
        #region Properties (11) 

        public override string ToString()
        {
            return

             Name + Environment.NewLine +
               "    SmallSendsToUserPerHour=" + SmallSendsToUserPerHour + Environment.NewLine +
               "    LargeSendsToUserPerHour=" + LargeSendsToUserPerHour + Environment.NewLine +
               "    SmallSendsToListPerHour="   + SmallSendsToListPerHour + Environment.NewLine +
               "    LargeSendsToListPerHour="  + LargeSendsToListPerHour + Environment.NewLine +
               "    MaxMessageCount=" + MaxMessageCount + Environment.NewLine +
               "    LocalUsersToCreate=" + LocalTargetUsersToCreate + Environment.NewLine +
               "    LocalListsToCreate=" + LocalTargetListsToCreate + Environment.NewLine +
               "    ClearUnaddressedMessagesMailbxAtStartup=" + ClearUnaddressedMessagesMailbxAtStartup + Environment.NewLine +
                "    ClearLocalMailboxesAtStartup=" + ClearLocalMailboxesAtStartup + Environment.NewLine +
               "    RunForMinutes=" + RunForMinutes + Environment.NewLine;
        }

        public string Name { get; set; }
        public uint SmallSendsToUserPerHour { get; set; }
        public uint SmallSendsToListPerHour { get; set; }
        public uint LargeSendsToUserPerHour { get; set; }
        public uint LargeSendsToListPerHour { get; set; }
        public uint MaxMessageCount { get; set; }
        public uint LocalTargetUsersToCreate { get; set; }
        public uint LocalTargetListsToCreate { get; set; }
        public bool ClearUnaddressedMessagesMailbxAtStartup { get; set; }
        public bool ClearLocalMailboxesAtStartup { get; set; }
        public uint RunForMinutes { get; set; }

        #endregion Properties 


    }

    /// <summary>
    /// Base TrafficEngine class - holds state and statistics information for the individual engines used when
    /// applying network traffic to a target Connection server.
    /// </summary>
    public abstract class TrafficEngine : IDisposable
    {

        #region Fields (7)

        public const Int64 MinExtension = 1000000000000L;
        public const Int64 MaxExtension = 9999999999999L;
        private bool _terminatingLoad;
        private TrafficProfile _peakTrafficProfile;
        private TrafficProfile _offPeakTrafficProfile;
        private bool _currentlyRunningPeakTrafficProfile;

        /// <summary>
        /// delegate to the form to call during operations
        /// </summary>
        private Action<NetworkNode> _operationUpdateCallback;
        /// <summary>
        /// Timer used to trigger predicable create operations
        /// </summary>
        private Timer _createTimer;
        /// <summary>
        /// Timer used to trigger predictable edit operations
        /// </summary>
        private Timer _editTimer;
        /// <summary>
        /// Timer used to trigger predictable voice name edit operations
        /// </summary>
        private Timer _editVoiceNameTimer;
        /// <summary>
        /// Timer used to trigger predictable delete operations
        /// </summary>
        private Timer _deleteTimer;
        /// <summary>
        /// Timer used to trigger end of test after RunForMinutes has expired for the traffic profile
        /// </summary>
        private Timer _runTimeTimer;
        /// <summary>
        /// Timer used to check if the profile should be swtiched from peak to off peak and off peak to peak
        /// </summary>
        private Timer _peakSwitchTimer;
        /// <summary>
        /// The one consumer of the task queue, started by the first StartLoad
        /// </summary>
        private System.Threading.Tasks.Task _queueConsumer;

       #endregion Fields 

        #region Abstract Method Declarations

        //-------------------------------------------------------------------
        // Pure virtual function to create a single new object on the target server
        // using the extension provided
        //-------------------------------------------------------------------
        protected abstract bool CreateNewObject(String pExtension);

        //-------------------------------------------------------------------
        // Pure virtual function returns true if the maximum number of objects
        // has been reached on the target server
        //-------------------------------------------------------------------
        protected abstract bool MaxObjectCountReached();

        //-------------------------------------------------------------------
        // Pure virtual function to edit a single object on the target server
        //
        // The editor may chose which items to edit based upon the pOldestFirst parameter
        //-------------------------------------------------------------------
        protected abstract bool EditObject(Boolean pOldestFirst);

        //-------------------------------------------------------------------
        // Pure virtual function to edit the voice name of a single object on the target server
        //
        // The editor may chose which items to edit based upon the pOldestFirst parameter
        //-------------------------------------------------------------------
        protected abstract bool EditVoiceName(Boolean pOldestFirst);

        //-------------------------------------------------------------------
        // Pure virtual function returns true if the object supports voice name operations
        //-------------------------------------------------------------------
        protected abstract bool VoiceNameSupported();

        //-------------------------------------------------------------------
        // Pure Virtual function to call to perform an operation to delete a single object
        // identified by its object id from the target server
        //-------------------------------------------------------------------
        protected abstract Boolean DeleteObject(string pObjectId);

        //-------------------------------------------------------------------
        // Pure Virtual function to call to return a list of objects to delete
        //
        // If Boolean value passed is true - find oldest items first
        //-------------------------------------------------------------------
        protected abstract List<String> GetListOfObjectsToDelete(int pObjectsToDelete, Boolean pOldestFirst = true);

        protected abstract Boolean IsExtensionAvailableForUse(Int64 pExtension);

        protected abstract string GetNextAvailableExtensionForUse();

        #endregion
     
        #region Properties (12)

        /// <summary>
        /// Gets the job id of the current test run
        /// </summary>
        public string CurrentJobId { get; private set; }

        /// <summary>
        /// Gets or sets the name string of the traffic engine
        /// </summary>
        public String Name { get; private set; }

        /// <summary>
        /// Gets or sets the testing status of the traffic engine
        /// </summary>
        public NodeTestingStatus TestingStatus { get; private set; }

        public Int64 NextExtensionToBeUsed {get; set;}

        /// <summary>
        /// Gets or sets the server object passed to the constructor 
        /// </summary>
        public NetworkNode ConnectionTarget { get; private set; }

        /// <summary>
        /// Gets or sets the current Traffic Profile being used by the traffic engine
        /// </summary>
        public TrafficProfile ActiveTrafficProfile { get; private set; }

        public Int64 OperationsPerformed
        {
            get
            {
                // These totals are read from other threads while the consumer increments the
                // counters without locking, so a snapshot may be slightly stale.
                return CreatesPerformed + DeletesPerformed + EditsPerformed + VoiceNameUpdates;
            }
        }

        public Int64 ErrorsEncountered
        {
            get
            {
                return DeleteErrors + EditErrors + CreateErrors + VoiceNameUpdateErrors;
            }
        }

        private BlockingCollection<Task> _taskQueue = new BlockingCollection<Task>();
        /// <summary>
        /// Reports 0 while terminating even if jobs are still in the queue, so the UI shows nothing
        /// pending during shutdown.
        /// </summary>
        public Int64 OperationsPending
        {
            get 
            {

                if (_terminatingLoad)
                {
                    return 0;
                }
                else
                {
                    return _taskQueue == null ? 0 : _taskQueue.Count;
                }
            }
        }
        
        public Int64 DeletesPerformed { get; private set; }

        public Int64 CreatesPerformed { get; private set; }

        public Int64 EditsPerformed { get; private set; }
        public Int64 VoiceNameUpdates { get; private set; }

        public Int64 CreateErrors { get; private set; }

        public Int64 DeleteErrors { get; private set; }

        public Int64 EditErrors { get; private set; }
        public Int64 VoiceNameUpdateErrors { get; set; }
 
        public DateTime LoadStartTime { get; private set; }

        #endregion Properties 

        #region Methods (21)

        // Constructors (1) 

        /// <summary>
        /// Constructor for Base Traffic Engine
        /// </summary>
        /// <param name="pTargetNode">Reference to the Server defintion that is the target for this job</param>
        /// <param name="pTrafficProfile">Profile that defines this engines regime</param>
        /// <param name="pOperationResultCallback">Delegate to call for each operation to inform originator of operations performed on this engine instance</param>
        /// <param name="pEngineName">A string value that contains a displayable name for this traffic engine</param>
        protected TrafficEngine(NetworkNode pTargetNode, TrafficProfile pTrafficProfile, TrafficProfile pOffPeakTrafficProfile,
                                Action<NetworkNode> pOperationResultCallback, String pEngineName, String pJobId)
        {

            // The target must already have a connected database. Construction fails rather than
            // starting load against a server that cannot be queried.
            if ((pTargetNode == null) || (pTargetNode.ConnectionServer == null) || (pTargetNode.ConnectionServer.DatabaseConnectionStatus != ConnectionStatus.Connected))
            {
                throw (new ArgumentException("Invalid NetworkNode object passed to TrafficEngine constructor"));
            }

            // The off-peak profile may be null. In that case CheckForPeakSwitch never switches
            // profiles.
            if (pTrafficProfile == null)
            {
                throw (new ArgumentException("Invalid TrafficProfileDirecotry object passed to TrafficEngine constructor"));
            }

            Name = pEngineName;
            ConnectionTarget = pTargetNode;
            _peakTrafficProfile = pTrafficProfile;
            _offPeakTrafficProfile = pOffPeakTrafficProfile;
            ActiveTrafficProfile = pTrafficProfile;
            _currentlyRunningPeakTrafficProfile = true;
            _operationUpdateCallback = pOperationResultCallback;
            TestingStatus = NodeTestingStatus.Stopped;
            CurrentJobId = pJobId;

            // long.MinValue marks that no extension has been chosen yet. See
            // GetNextAvailableExtension_Slow.
            NextExtensionToBeUsed = long.MinValue;
        }

        public void Dispose()
        {
            Logger.Log(string.Format("** Starting dispose of traffic engine:{0} attached to server={1} **", Name, ConnectionTarget.ServerName));
            // Stops the timers and drains the queue before the queue is disposed, so timer
            // callbacks stop adding to it first.
            TerminateLoad();
 
            if (_taskQueue != null)
            {
                _taskQueue.Dispose();
            }

            Logger.Log(string.Format("** Finished dispose of traffic engine:{0} attached to server={1} **", Name, ConnectionTarget.ServerName));
        }

        /// <summary>
        /// Gets a string output of the state of this traffic engine for printing to the screen
        /// </summary>
        /// <returns></returns>
        public String GetStatsSnapshot()
        {
            StringBuilder statsStringBuilder = new StringBuilder();
            statsStringBuilder.AppendLine(Name);
            statsStringBuilder.AppendLine("    Connection target=" + ConnectionTarget.ServerName);
            statsStringBuilder.AppendLine("    Status=" + TestingStatus);
            statsStringBuilder.AppendLine("    Start Time=" + LoadStartTime);
            if (TestingStatus == NodeTestingStatus.Running)
            {
                statsStringBuilder.AppendLine("    Run Time=" + (DateTime.Now - LoadStartTime).ToString());
            }
            statsStringBuilder.AppendLine("    Traffic Profile=" + ActiveTrafficProfile.Name);
            statsStringBuilder.AppendLine("    Total Operations=" + OperationsPerformed);
            statsStringBuilder.AppendLine("    Operations Pending=" + OperationsPending);
            statsStringBuilder.AppendLine("    Creates:" + CreatesPerformed);
            statsStringBuilder.AppendLine("    Deletes:" + DeletesPerformed);
            statsStringBuilder.AppendLine("    Edits:" + EditsPerformed);
            statsStringBuilder.AppendLine("    Voice Name Updates:" + VoiceNameUpdates);
            statsStringBuilder.AppendLine("    Create Errors:" + CreateErrors);
            statsStringBuilder.AppendLine("    Delete Errors:" + DeleteErrors);
            statsStringBuilder.AppendLine("    Edit Errors:" + EditErrors);
            statsStringBuilder.AppendLine("    Voice Name Update Errors:" + VoiceNameUpdateErrors);

            return statsStringBuilder.ToString();
        }

        /// <summary>
        /// Starts the test run on this engine instance
        /// </summary>
        public void StartLoad()
        {
            /// mark that this engine has been started.
            ///
            this._terminatingLoad = false;

            /// store the start time datetime
            ///
            LoadStartTime = DateTime.Now;

            // start timer to monitor server for peak/off peak run time changes
            _peakSwitchTimer = new Timer(CheckForPeakSwitch, null, TimeSpan.FromMilliseconds(30000), TimeSpan.FromMilliseconds(30000));

            /// if the traffic profile indicates a run time in minutes, start the timer used to trigger the 
            /// end of a test run.
            ///
            if (ActiveTrafficProfile.RunForMinutes > 0)
            {
                // The timer first fires after RunForMinutes and then every minute. Each later tick
                // calls TerminateLoad again, which logs, clears the queue and writes statistics
                // again until the timer is disposed.
                _runTimeTimer = new Timer(TerminateTestsOnTimeout, null, TimeSpan.FromMinutes(ActiveTrafficProfile.RunForMinutes), TimeSpan.FromMinutes(1));
            }

            CreateTimersFromProfile();

            /// start the processing thread for incoming requests from timer thread, unless the
            /// engine's one processing thread is still running from an earlier start.
            ///
            if (_queueConsumer == null || _queueConsumer.IsCompleted)
                _queueConsumer = System.Threading.Tasks.Task.Factory.StartNew(() =>
            {
                try
                {
                    foreach (var task in _taskQueue.GetConsumingEnumerable())
                    {
                        switch (task.TaskOperation)
                        {
                            case TaskOperation.Create:
                                CreateNewObjectInternal();
                                break;
                            case TaskOperation.Delete:
                                DeleteObjectsInternal(1,ActiveTrafficProfile.DeleteOldestObjectsFirst);
                                break;
                            case TaskOperation.Edit:
                                EditObjectInternal(ActiveTrafficProfile.EditOldestObjectsFirst);
                                break;
                            case TaskOperation.VoiceNameEdit:
                                 EditVoiceNameInternal(ActiveTrafficProfile.EditOldestObjectsFirst);
                                break;
                            default:
                                Logger.Log(string.Format("(error) in queue processing thread in StartLoad of {0} - invalid TaskOperation encountered:{1}", Name, task));
                                break;
                        }
                    }
                }
                catch (Exception ex)
                {
                    Logger.Log("(error) processing taskQueue in TrafficEngine:" + ex);
                }
            });

            TestingStatus = NodeTestingStatus.Running;

            if (_operationUpdateCallback != null)
            {
                _operationUpdateCallback.Invoke(ConnectionTarget);
            }
        }

        /// <summary>
        /// Terminates the test run on this engine.
        /// </summary>
        public void TerminateLoad()
        {
            Logger.Log(string.Format("*** Terminating load for server={0}, load engine={1}, profile={2} ***",
                                        ConnectionTarget.ConnectionServer.DatabaseServerName,
                                        Name,
                                        ActiveTrafficProfile.Name));

            // The flag is set before the timers are disposed and the queue is drained. Timer
            // callbacks and the consumer that are already running check it and bail out instead of
            // adding or running more work.
            _terminatingLoad = true;

            DestroyTimers(true);

            try
            {
                if (_taskQueue != null)
                {
                    Task result;
                    // Drains pending jobs without completing the collection. The consumer loop
                    // started by StartLoad stays blocked on the same queue, and a later StartLoad
                    // keeps it as the queue's only consumer.
                    while (_taskQueue.TryTake(out result))
                    {
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.Log(string.Format("(error) in TerminateLoad for TrafficEngine for server={0},{1}", ConnectionTarget.ServerName, ex));
            }

            TestingStatus = NodeTestingStatus.Stopped;

            if (_operationUpdateCallback != null)
            {
                _operationUpdateCallback.Invoke(ConnectionTarget);
            }

            DumpStatsToDatabase();
        }

        public void DumpStatsToDatabase()
        {
            // Only create, edit and delete counts are written. The voice name counters appear in
            // the snapshot but are not stored here.
            SqliteDatabaseFunctions.WriteJobStatistics(CurrentJobId, ConnectionTarget, Name , 0,
                                                       CreatesPerformed, EditsPerformed, DeletesPerformed,
                                                       CreateErrors, EditErrors, DeleteErrors);
        }

        /// <summary>
        /// Destroys the timers associated with this Test Profile
        /// </summary>
        /// <param name="pIncludeRunTimeTimer"></param>
        private void DestroyTimers(Boolean pIncludeRunTimeTimer)
        {
            if (_createTimer != null)
                _createTimer.Dispose();

            if (_deleteTimer != null)
                _deleteTimer.Dispose();

            if (_editTimer != null)
                _editTimer.Dispose();

            if (_editVoiceNameTimer != null)
                _editVoiceNameTimer.Dispose();

            // Passing false keeps the run time and peak switch timers, so the overall run limit
            // and profile switching survive a rebuild of the operation timers.
            if (pIncludeRunTimeTimer)
            {
                if (_runTimeTimer != null)
                    _runTimeTimer.Dispose();

                if (_peakSwitchTimer != null)
                    _peakSwitchTimer.Dispose();

            }
        }

        /// <summary>
        /// Creates the operation timers based upon the rates and intervals in the test profile 
        /// </summary>
        private void CreateTimersFromProfile()
        {
            double interval = 0;

            // Create Timer
            //-------------
            if (ActiveTrafficProfile.CreatesPerHour > 0)
            {
                // Integer division: 3600000 is an int and the per-hour rate is whole, so the
                // quotient is truncated before it becomes a double. For example, 7 creates per
                // hour gives 514285 ms, not 514285.7. Rates above 3,600,000 per hour give an
                // interval of 0.
                interval = 3600000 / ActiveTrafficProfile.CreatesPerHour;

                _createTimer = new Timer(AddCreateObjectTaskToQueue, null,
                                            TimeSpan.FromMilliseconds(0),
                                            TimeSpan.FromMilliseconds(interval));
            }

            // Edit, voice name and delete timers all wait ten create intervals before their first
            // tick, so objects exist before they are touched. For example, 60 creates per hour
            // gives a 60000 ms interval and a 600000 ms (10 minute) defer. If creates are off,
            // interval is still 0 here, so the other timers start at once.
            double defer = interval * 10;

            // Edit Timer
            //-----------            
            if (ActiveTrafficProfile.EditsPerHour > 0)
            {
                // The edit, voice name and delete intervals reuse the interval variable. The defer
                // was captured above, so reassigning it here does not shift their start times.
                interval = 3600000 / ActiveTrafficProfile.EditsPerHour;

                _editTimer = new Timer(AddEditObjectTaskToQueue, null,
                                                TimeSpan.FromMilliseconds(defer),
                                                TimeSpan.FromMilliseconds(interval));
            }

            // Voice Name Edit Timer
            //-----------------------            
            if (ActiveTrafficProfile.VoiceNameEditsPerHour > 0)
            {
                interval = 3600000 / ActiveTrafficProfile.VoiceNameEditsPerHour;

                _editVoiceNameTimer = new Timer(AddVoiceNameEditObjectTaskToQueue, null,
                                                TimeSpan.FromMilliseconds(defer),
                                                TimeSpan.FromMilliseconds(interval));
            }


            // Delete Timer
            //-------------               
            if (ActiveTrafficProfile.DeletesPerHour > 0)
            {
                interval = 3600000 / ActiveTrafficProfile.DeletesPerHour;

                _deleteTimer = new Timer(AddDeleteObjectTaskToQueue, null,
                                            TimeSpan.FromMilliseconds(defer),
                                            TimeSpan.FromMilliseconds(interval));
            }
        }

        private void AddCreateObjectTaskToQueue(object pObject)
        {
            if (_terminatingLoad)
                return;

            // Caps the backlog near 200 jobs. When it is full, ticks are dropped rather than
            // queued, so the achieved rate can fall below the profile rate if the server is slow.
            if (_taskQueue.Count > 200)
            {
                Logger.Log(string.Format("(warning) task queue [{0}] for server {1} is at 200, skipping adding create request.", Name, ConnectionTarget.ServerName));
                return;
            }

            Task createTask = new Task();
            createTask.TaskOperation = TaskOperation.Create;

            _taskQueue.Add(createTask);
           
            if (_operationUpdateCallback != null)
            {
                _operationUpdateCallback.Invoke(ConnectionTarget);
            }


        }

        private void TerminateTestsOnTimeout(object pObject)
        {
            Logger.Log("Terminating load per profile run time settings for engine=" + Name);
            TerminateLoad();
        }

        private void CheckForPeakSwitch(object pObject)
        {
            if (_offPeakTrafficProfile == null)
            {
                return;
            }

            Boolean currentlyInOffPeakTime = FormMain.Default.AreWeInOffPeakTime();

            // Non-short-circuit & is used on two bools; the result is the same as &&. A switch
            // fully stops the engine, replaces the profile, then restarts it. Because StartLoad
            // recreates this timer and resets LoadStartTime, the run time limit starts over under
            // the new profile.
            if (currentlyInOffPeakTime & _currentlyRunningPeakTrafficProfile)
            {
                Logger.Log("Switching traffic engine from peak to off peak profile:" + Name);
                TerminateLoad();
                ActiveTrafficProfile = _offPeakTrafficProfile;
                _currentlyRunningPeakTrafficProfile = false;
                // StartLoad creates a new peak-switch timer while this callback runs on the old
                // one. TerminateLoad has already disposed the old timer, so only the new one keeps
                // firing.
                StartLoad(); 
            }

            if (!currentlyInOffPeakTime & !_currentlyRunningPeakTrafficProfile)
            {
                Logger.Log("Switching traffic engine from off peak to peak profile:" + Name);
                TerminateLoad();
                ActiveTrafficProfile = _peakTrafficProfile;
                _currentlyRunningPeakTrafficProfile = true;
                StartLoad(); 
            }
        }

        private void AddDeleteObjectTaskToQueue(object pObject)
        {
            if (_terminatingLoad)
                return;

            if ((_taskQueue == null))
            {
                return;
            }

            if (_taskQueue.Count > 200)
            {
                Logger.Log(string.Format("(warning) task queue [{0}] for server {1} is at 200, skipping adding delete request.", Name, ConnectionTarget.ServerName));
                return;
            }

            Task deleteTask = new Task();
            deleteTask.TaskOperation = TaskOperation.Delete;

            _taskQueue.Add(deleteTask);

            if (_operationUpdateCallback != null)
            {
                _operationUpdateCallback.Invoke(ConnectionTarget);
            }

        }

        private void AddEditObjectTaskToQueue(object pObject)
        {
            if (_terminatingLoad)
                return;

            if ((_taskQueue == null))
            {
                return;
            }

            if (_taskQueue.Count > 200)
            {
                Logger.Log(string.Format("(warning) task queue [{0}] for server {1} is at 200, skipping adding edit request.", Name, ConnectionTarget.ServerName));
                return;
            }

            Task editTask = new Task();
            editTask.TaskOperation = TaskOperation.Edit;

            _taskQueue.Add(editTask);

            if (_operationUpdateCallback != null)
            {
                _operationUpdateCallback.Invoke(ConnectionTarget);
            }
        }

        private void AddVoiceNameEditObjectTaskToQueue(object pObject)
        {
            if (_terminatingLoad)
                return;

            if ((_taskQueue == null))
            {
                return;
            }

            if (_taskQueue.Count > 200)
            {
                Logger.Log(string.Format("(warning) task queue [{0}] for server {1} is at 200, skipping adding void name edit request.", Name, ConnectionTarget.ServerName));
                return;
            }

            Task editTask = new Task();
            editTask.TaskOperation = TaskOperation.VoiceNameEdit;

            _taskQueue.Add(editTask);

            if (_operationUpdateCallback != null)
            {
                _operationUpdateCallback.Invoke(ConnectionTarget);
            }
        }


        private void CreateNewObjectInternal()
        {
            if (_terminatingLoad)
                return;

            // A setting of -1 means delete up to 10000 objects, oldest first, on the first create
            // job and then end the run. No object is created in this case.
            if (ActiveTrafficProfile.ObjectsToDeleteWhenMaxReached == -1)
            {
                // Disposing the create timer stops new create ticks. Jobs that are already queued
                // still reach this method and are handled by the checks here.
                _createTimer.Dispose();
                Logger.Log(string.Format("(information) terminating timer in CreateNewObjectInternal for engine={0} - object to delete when maxed reached is set to -1.", Name));
                DeleteObjectsInternal(10000,true);
                TerminateLoad();
                return;
            }

            if (MaxObjectCountReached())
            {
                // A setting of 0 means stop creating once the maximum is reached. The whole load
                // ends only if no edits, deletes or voice name edits are configured. Otherwise
                // those timers keep running with creation stopped.
                if (ActiveTrafficProfile.ObjectsToDeleteWhenMaxReached == 0)
                {
                    _createTimer.Dispose();
                    Logger.Log(string.Format("(information) terminating timer in CreateNewObjectInternal for engine={0} - object to delete when maxed reached is set to 0.", Name));

                    if ((ActiveTrafficProfile.EditsPerHour == 0) & (ActiveTrafficProfile.DeletesPerHour == 0) & (ActiveTrafficProfile.VoiceNameEditsPerHour == 0))
                    {
                        //
                        // need to verify there is nothing else to do
                        //
                        TerminateLoad();
                    }

                    return;
                }
                else
                {
                    // Makes room by deleting the configured number of oldest objects, then falls
                    // through to create one. A failed or empty delete still leads to a create
                    // attempt.
                    DeleteObjectsInternal(ActiveTrafficProfile.ObjectsToDeleteWhenMaxReached , true);
                }
            }

            String nextExtensionToUse = GetNextAvailableExtensionForUse();


            if (CreateNewObject(nextExtensionToUse))
            {
                CreatesPerformed++;
            }
            else
            {
                CreateErrors++;
            }

            if (_operationUpdateCallback != null)
            {
                _operationUpdateCallback.Invoke(ConnectionTarget);
            }
        }

        private void EditObjectInternal(Boolean pOldestFirst)
        {
            if (_terminatingLoad)
                return;

            if (EditObject(pOldestFirst))
            {
                EditsPerformed++;
            }
            else
            {
                EditErrors++;
            }

            if (_operationUpdateCallback != null)
            {
                _operationUpdateCallback.Invoke(ConnectionTarget);
            }

        }

        private void EditVoiceNameInternal(Boolean pOldestFirst)
        {
            if (_terminatingLoad)
                return;

            // When voice names are unsupported, the job is dropped without being counted as an
            // update or an error.
            if (VoiceNameSupported() == false)
            {
                return;
            }

            if (EditVoiceName(pOldestFirst))
            {
                VoiceNameUpdates++;
            }
            else
            {
                VoiceNameUpdateErrors++;
            }

            if (_operationUpdateCallback != null)
            {
                _operationUpdateCallback.Invoke(ConnectionTarget);
            }
        }

        /// <summary>
        /// Calls the user specified function to delete the specified object from the target.
        /// </summary>
        /// <param name="pObjectId">The unique object id for the object to be deleted.</param>
        private void DeleteObjectInternal(string pObjectId)
        {
            if (_terminatingLoad)
                return;

            if (DeleteObject(pObjectId))
            {
                DeletesPerformed++;
            }
            else
            {
                DeleteErrors++;
            }

            if (_operationUpdateCallback != null)
            {
                _operationUpdateCallback.Invoke(ConnectionTarget);
            }


        }

        private void DeleteObjectsInternal(int pObjectsToDelete, Boolean pOldestFirst = true)
        {

    

            /// test that at least one object has been requested for deletion
            ///
            if (pObjectsToDelete < 1)
            {
                Logger.Log("(warning) invalid objects to delete passed to GetListOfObjectsToDelete in TrafficEngine.cs");
                return;
            }

            List<string> deletes = GetListOfObjectsToDelete(pObjectsToDelete, pOldestFirst);

            // An empty list is logged and skipped; this is not counted as a delete error.
            if (deletes.Count < 1)
            {
                Logger.Log("(information) no ObjectIds found for deletion in GetListOfObjectsToDelete.");
                return;
            }

            // The log reports the requested count, which can differ from the number of ids
            // actually returned.
            if (deletes.Count > 1)
            {
                Logger.Log(string.Format("Executing batch delete of objects on server {0} - count={1}", ConnectionTarget.ServerName, pObjectsToDelete.ToString()));
            }

            foreach (var objectId in deletes)
            {
                // Checked before each delete so a batch of up to 10000 stops promptly once
                // termination starts.
                if (_terminatingLoad)
                    return;

                DeleteObjectInternal(objectId);
            }

            if ((deletes.Count > 1) & (_terminatingLoad==false))
            {
                Logger.Log(string.Format("Finished batch delete of objects on server {0}", ConnectionTarget.ServerName));
            }

        }

        private String GetNextAvailableExtension_Slow()
        {

            // NextExtensionToBeUsed starts at long.MinValue, so the first call begins at
            // MinExtension. Later calls start one past the last extension handed out.
            if (NextExtensionToBeUsed < MinExtension)
            {
                NextExtensionToBeUsed = MinExtension;
            }
            else 
            {
                NextExtensionToBeUsed++;
            }
             
            while (IsExtensionAvailableForUse(NextExtensionToBeUsed) == false)
            {
                NextExtensionToBeUsed ++;

                // Wraps back to MinExtension, so MaxExtension itself is never returned. If no
                // extension in the range is available, this loop never ends.
                if (NextExtensionToBeUsed >= MaxExtension)
                {
                    NextExtensionToBeUsed = MinExtension;
                }
            }

            

            return NextExtensionToBeUsed.ToString();
        }






        #endregion Methods 
    }
}
