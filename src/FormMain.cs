/*
 * Main window of the traffic generator, exposed through a lazily created static default instance
 * that is cleared again when that instance closes. It keeps the active peak and off-peak profiles
 * for each directory object type and for messages, a thread-safe map of network nodes, and a
 * DataTable that backs the server grid. Loading runs in a fixed order: settings are read and
 * logged, the table schema is built, the current server is queried, the server list is filled, and
 * then the grid and profile lists are refreshed. Layout sizing and column visibility wait for the
 * Shown event. Closing saves settings, stops running tests through the stop button's handler,
 * saves application settings and exits.
 */
using System;
using System.Collections.Concurrent;
using System.Data;
using System.Windows.Forms;
using Calranex.Utility;

namespace ConnectionNetworkingTrafficGenerator
{
    public partial class FormMain : Form
    {
        /// <summary>
        /// Designer setup runs first, so every control field is in place before this instance can
        /// be published as the default. Any member that touches those controls, such as
        /// PerformanceSnapshotInterval, depends on that.
        /// </summary>
        public FormMain()
        {
            InitializeComponent();

            // Only the first instance created becomes the default; later instances leave it
            // unchanged. An instance made here rather than through Default does not get the
            // FormClosed handler, so closing it does not clear the static field.
            if (_defaultInstance == null)
                _defaultInstance = this;
        }

        /// <summary>
        /// Accessor for the default instance of the main form.
        /// </summary>
        public static FormMain Default
        {
            // Builds a form on first access and hooks its FormClosed event. After that form closes
            // the field is null again, so the next access builds a new form instead of handing
            // back the closed one. The check and assignment take no lock, so the getter is meant
            // to be called from the UI thread.
            get
            {
                if (_defaultInstance == null)
                {
                    // The constructor has already stored this new form in _defaultInstance,
                    // because the field was null; the assignment here stores the same reference.
                    _defaultInstance = new FormMain();
                    // Static handler, so subscribing does not capture any instance; it only resets
                    // the shared field.
                    _defaultInstance.FormClosed += DefaultInstanceFormClosed;
                }

                return _defaultInstance;
            }
        }

        /// <summary>
        /// Runs only for a form created through the Default getter. It nulls the cached instance
        /// whichever form raised the event.
        /// </summary>
        private static void DefaultInstanceFormClosed(object sender, FormClosedEventArgs e)
        {
            _defaultInstance = null;
        }

        #region Fields

        public const string NoProfileString = "{None}";

        /// <summary>
        /// Backing field for Default. It is written by the constructor and the Default getter, and
        /// cleared only by DefaultInstanceFormClosed.
        /// </summary>
        private static FormMain _defaultInstance;
        private int _currentSnapshotId;
        /// <summary>
        /// Peak-schedule profiles, one per directory object type. Each has an off-peak counterpart
        /// declared just below, and together they mirror the pairs of peak and off-peak combo boxes
        /// on the profiles tab.
        /// </summary>
        private TrafficProfile _activeProfileUserDirectory;
        private TrafficProfile _activeProfileListDirectory;
        private TrafficProfile _activeProfileContactDirectory;
        private TrafficProfile _activeProfileVpimContactDirectory;
        private TrafficProfile _activeProfilePartitionDirectory;
        private TrafficProfile _activeProfileSearchSpaceDirectory;

        /// <summary>
        /// Off-peak counterparts of the six peak directory profiles above, one for each of the same
        /// object types.
        /// </summary>
        private TrafficProfile _activeOffPeakProfileUserDirectory;
        private TrafficProfile _activeOffPeakProfileListDirectory;
        private TrafficProfile _activeOffPeakProfileContactDirectory;
        private TrafficProfile _activeOffPeakProfileVpimContactDirectory;
        private TrafficProfile _activeOffPeakProfilePartitionDirectory;
        private TrafficProfile _activeOffPeakProfileSearchSpaceDirectory;

        /// <summary>
        /// Messages use MessageProfile rather than TrafficProfile, and they have their own peak and
        /// off-peak pair like the directory types.
        /// </summary>
        private MessageProfile _activeProfileMessages;
        private MessageProfile _activeOffPeakProfileMessages;
        private FrmSplashScreen _splashScreen;
        /// <summary>
        /// Created in FormMain_Load before any grid update runs. Its columns are keyed by
        /// TableColumnNames member names, so code that reads or writes rows must use the same enum
        /// names.
        /// </summary>
        private DataTable _serverTableData;
        private NetworkNode _currentlySelectedNode;

        private System.ComponentModel.IContainer components;
        private MenuStrip menuStripMain;
        private ToolStripMenuItem fileToolStripMenuItem;
        private ToolStripMenuItem helpToolStripMenuItem;
        private ToolStripMenuItem helpToolStripMenuItem1;
        private ToolStripMenuItem aboutToolStripMenuItem;
        private ToolStripMenuItem exitToolStripMenuItem;
        private CustomDataGridView gridNodes;
        private Button buttonStartLoginProcess;
        private Button buttonStopAllTests;
        private Button buttonStartAllTests;
        private Button buttonExit;
        private Timer timerDetailsUpdate;
        private TabControl tabControlMain;
        private TabPage tabDirectoryLoadDetails;
        private Label lblServerName;
        private TabPage tabProfiles;
        private ComboBox comboMessageProfile;
        private ComboBox comboContactProfile;
        private ComboBox comboListProfile;
        private ComboBox comboUserProfile;
        private Label labelListLoadProfile;
        private Label labelContactLoadProfile;
        private Label labelMessageLoadProfile;
        private Label labelUserLoadProfile;
        private Button buttonDeleteUserProfile;
        private Button buttonAddNewMessageProfile;
        private Button buttonAddNewContactProfile;
        private Button buttonAddNewListProfile;
        private Button buttonAddNewUserProfile;
        private Button buttonDeleteMessageProfile;
        private Button buttonDeleteContactProfile;
        private Button buttonDeleteListProfile;
        private Button buttonEditUserProfile;
        private Button buttonEditMessageProfile;
        private Button buttonEditContactProfile;
        private Button buttonEditListProfile;
        private Timer timerCheckForRunningTests;
        private ToolStripMenuItem viewCurrentLogFileToolStripMenuItem;
        private ToolStripMenuItem viewLogFolderToolStripMenuItem;
        private ToolStripSeparator toolStripMenuItem1;
        private ToolStripMenuItem editToolStripMenuItem;
        private ToolStripMenuItem enableDebugToolStripMenuItem;
        private ToolStripSeparator toolStripMenuItem2;
        private ToolStripSeparator toolStripMenuItem3;
        private ToolStripMenuItem checkForUpdatedVersionToolStripMenuItem;
        private ToolStripMenuItem cycleLogFileToolStripMenuItem;
        private ToolStripSeparator toolStripMenuItem4;
        private ToolStripMenuItem viewJobHistoryToolStripMenuItem;
        /// <summary>
        /// Four separate WinForms timers drive grid refreshes, large database work, report
        /// snapshots and performance snapshots. Only the performance snapshot timer is controlled
        /// from this file, through PerformanceSnapshotInterval.
        /// </summary>
        private Timer timerGridDataUpdate;
        private Timer timerLargeDbOperations;
        private Timer timerTakeReportSnapshot;
        private Timer timerTakePerformanceSnapshot;
        private ToolStripSeparator toolStripMenuItem5;
        private ToolStripMenuItem gatherStatisticsTimerToolStripMenuItem;
        private ToolStripMenuItem performanceSnapshotNeverToolStripMenuItem;
        private ToolStripMenuItem performanceSnapshotEvery5MinutesToolStripMenuItem;
        private ToolStripMenuItem performanceSnapshotEvery10MinutesToolStripMenuItem;
        private ToolStripMenuItem performanceSnapshotEvery30MinutesToolStripMenuItem;
        private ToolStripMenuItem performanceSnapshotEvery60MinutesToolStripMenuItem;
        private ToolStripMenuItem performanceSnapshotEveryMinuteToolStripMenuItem;
        private FlowLayoutPanel flowLayoutPanelDirectoryLoadDetails;
        private GroupBox groupLoadDetailsContacts;
        private TextBox textDirectoryContactVoiceNameUpdates;
        private Label labelDirectoryLoadVoiceUpdatesContacts;
        private TextBoxWithToolTip textDirectoryContactProfileName;
        private Label labelDirectoryLoadProfileNameContacts;
        private TextBox textDirectoryContactsRunningTime;
        private Label labelDirectoryLoadRunningTimeContacts;
        private TextBox textDirectoryContactQueueSize;
        private Label labelDirectoryLoadQueueSizeContacts;
        private TextBox textDirectoryContactErrors;
        private Label labelDirectoryLoadErrorsContacts;
        private TextBox textDirectoryContactOperationsPerHour;
        private TextBox textDirectoryContactStartTime;
        private TextBox textDirectoryContactCreates;
        private TextBox textDirectoryContactDeletes;
        private TextBox textDirectoryContactUpdates;
        private TextBox textDirectoryContactStatus;
        private Label labelDirectoryLoadStartTimeContacts;
        private Label labelDirectoryLoadCreatesContacts;
        private Label labelDirectoryLoadDeletesContacts;
        private Label labelDirectoryLoadUpdatesContacts;
        private Label labelDirectoryLoadStatusOpPerHrContacts;
        private Label labelDirectoryLoadStatusContacts;
        private GroupBox groupLoadDetailsLists;
        private TextBox textDirectoryListVoiceNameUpdates;
        private Label labelDirectoryLoadVoiceUpdatesLists;
        private TextBoxWithToolTip textDirectoryListProfileName;
        private Label labelDirectoryLoadProfileNameLists;
        private TextBox textDirectoryListRunningTime;
        private Label labelDirectoryLoadRunningTimeLists;
        private TextBox textDirectoryListQueueSize;
        private Label labelDirectoryLoadQueueSizeLists;
        private TextBox textDirectoryListErrors;
        private Label labelDirectoryLoadErrorsLists;
        private TextBox textDirectoryListOperationsPerHour;
        private TextBox textDirectoryListStartTime;
        private TextBox textDirectoryListCreates;
        private TextBox textDirectoryListDeletes;
        private TextBox textDirectoryListUpdates;
        private TextBox textDirectoryListStatus;
        private Label labelDirectoryLoadStartTimeLists;
        private Label labelDirectoryLoadCreatesLists;
        private Label labelDirectoryLoadDeletesLists;
        private Label labelDirectoryLoadUpdatesLists;
        private Label labelDirectoryLoadStatusOpPerHrLists;
        private Label labelDirectoryLoadStatusLists;
        private GroupBox groupLoadDetailsUsers;
        private TextBox textDirectoryUserVoiceNameUpdates;
        private Label labelDirectoryLoadVoiceUpdatesUsers;
        private TextBoxWithToolTip textDirectoryUserProfileName;
        private Label labelDirectoryLoadProfileNameUsers;
        private TextBox textDirectoryUserRunningTime;
        private Label labelDirectoryLoadRunningTimeUsers;
        private TextBox textDirectoryUserQueueSize;
        private Label labelDirectoryLoadQueueSizeUsers;
        private TextBox textDirectoryUserErrors;
        private Label labelDirectoryLoadErrorsUsers;
        private TextBox textDirectoryUserOperationsPerHour;
        private TextBox textDirectoryUserStartTime;
        private TextBox textDirectoryUserCreates;
        private TextBox textDirectoryUserDeletes;
        private TextBox textDirectoryUserUpdates;
        private TextBox textDirectoryUserStatus;
        private Label labelDirectoryLoadStartTimeUsers;
        private Label labelDirectoryLoadCreatesUsers;
        private Label labelDirectoryLoadDeletesUsers;
        private Label labelDirectoryLoadUpdatesUsers;
        private Label labelDirectoryLoadStatusOpPerHrUsers;
        private Label labelDirectoryLoadStatusUsers;
        private GroupBox groupLoadDetailsPartitions;
        private TextBox textDirectoryPartitionVoiceNameUpdates;
        private Label labelDirectoryLoadVoiceUpdatesPartitions;
        private TextBoxWithToolTip textDirectoryPartitionProfileName;
        private Label labelDirectoryLoadProfileNamePartitions;
        private TextBox textDirectoryPartitionRunningTime;
        private Label labelDirectoryLoadRunningTimePartitions;
        private TextBox textDirectoryPartitionQueueSize;
        private Label labelDirectoryLoadQueueSizePartitions;
        private TextBox textDirectoryPartitionErrors;
        private Label labelDirectoryLoadErrorsPartitions;
        private TextBox textDirectoryPartitionOperationsPerHour;
        private TextBox textDirectoryPartitionStartTime;
        private TextBox textDirectoryPartitionCreates;
        private TextBox textDirectoryPartitionDeletes;
        private TextBox textDirectoryPartitionUpdates;
        private TextBox textDirectoryPartitionStatus;
        private Label labelDirectoryLoadStartTimePartitions;
        private Label labelDirectoryLoadCreatesPartitions;
        private Label labelDirectoryLoadDeletesPartitions;
        private Label labelDirectoryLoadUpdatesPartitions;
        private Label labelDirectoryLoadStatusOpPerHrPartitions;
        private Label labelDirectoryLoadStatusPartitions;
        private GroupBox groupLoadDetailsSearchSpaces;
        private TextBox textDirectorySearchSpaceVoiceNameUpdates;
        private Label labelDirectoryLoadVoiceUpdatesSearchSpaces;
        private TextBoxWithToolTip textDirectorySearchSpaceProfileName;
        private Label labelDirectoryLoadProfileNameSearchSpaces;
        private TextBox textDirectorySearchSpaceRunningTime;
        private Label labelDirectoryLoadRunningTimeSearchSpaces;
        private TextBox textDirectorySearchSpaceQueueSize;
        private Label labelDirectoryLoadQueueSizeSearchSpaces;
        private TextBox textDirectorySearchSpaceErrors;
        private Label labelDirectoryLoadErrorsSearchSpaces;
        private TextBox textDirectorySearchSpaceOperationsPerHour;
        private TextBox textDirectorySearchSpaceStartTime;
        private TextBox textDirectorySearchSpaceCreates;
        private TextBox textDirectorySearchSpaceDeletes;
        private TextBox textDirectorySearchSpaceUpdates;
        private TextBox textDirectorySearchSpaceStatus;
        private Label labelDirectoryLoadStartTimeSearchSpaces;
        private Label labelDirectoryLoadCreatesSearchSpaces;
        private Label labelDirectoryLoadDeletesSearchSpaces;
        private Label labelDirectoryLoadUpdatesSearchSpaces;
        private Label labelDirectoryLoadStatusOpPerHrSearchSpaces;
        private Label labelDirectoryLoadStatusSearchSpaces;
        private GroupBox groupLoadDetailsMessages;
        private TextBox textMessageLoadRunningTime;
        private Label labelMessageLoadRunningTime;
        private TextBox textMessageLoadListSmallSent;
        private TextBox textMessageLoadListLargeSent;
        private Label labelMessageLoadListSmallSent;
        private Label labelMessageLoadListLargeSent;
        private TextBox textMessageLoadUserSmallSent;
        private TextBox textMessageLoadUserLargeSent;
        private Label labelMessageLoadUserSmallSent;
        private Label labelMessageLoadUserLargeSent;
        private TextBoxWithToolTip textMessageLoadProfileName;
        private Label labelMessageLoadProfileName;
        private TextBox textMessageLoadQueueSize;
        private Label labelMessageLoadQueueSize;
        private TextBox textMessageLoadErrors;
        private Label labelMessageLoadErrors;
        private TextBox textMessageLoadOperationsPerHour;
        private TextBox textMessageLoadStartTime;
        private TextBox textMessageLoadStatus;
        private Label labelMessageLoadStartTime;
        private Label labelMessageLoadOperationsPerHr;
        private Label labelMessageLoadStatus;
        private Button buttonEditSearchSpaceProfile;
        private Button buttonAddNewSearchSpaceProfile;
        private Button buttonDeleteSearchSpaceProfile;
        private ComboBox comboSearchSpaceProfile;
        private Label labelSearchSpaceProfile;
        private Button buttonEditPartitionProfile;
        private Button buttonAddNewPartitionProfile;
        private Button buttonDeletePartitionProfile;
        private ComboBox comboPartitionProfile;
        private Label labelPartitionLoadProfile;
        private ToolStripSeparator toolStripMenuItem6;
        private ToolStripMenuItem setLoadDetailsDisplayOrderToolStripMenuItem;
        private GroupBox groupLoadDetailsVpimContacts;
        private TextBox textDirectoryVPIMContactVoiceNameUpdates;
        private Label label1;
        private TextBoxWithToolTip textDirectoryVPIMContactProfileName;
        private Label label2;
        private TextBox textDirectoryVPIMContactsRunningTime;
        private Label label3;
        private TextBox textDirectoryVPIMContactQueueSize;
        private Label label4;
        private TextBox textDirectoryVPIMContactErrors;
        private Label label5;
        private TextBox textDirectoryVPIMContactOperationsPerHour;
        private TextBox textDirectoryVPIMContactStartTime;
        private TextBox textDirectoryVPIMContactCreates;
        private TextBox textDirectoryVPIMContactsDeletes;
        private TextBox textDirectoryVPIMContactUpdates;
        private TextBox textDirectoryVpimContactStatus;
        private Label label6;
        private Label label7;
        private Label label8;
        private Label label9;
        private Label label10;
        private Label label11;
        private Button buttonEditVpimContactProfile;
        private Button buttonAddNewVpimContactProfile;
        private Button buttonDeleteVpimContactProfile;
        private ComboBox comboVpimContactProfile;
        private Label labelVpimContactLoadProfile;
        private ToolStripMenuItem setGridColumnDisplayOptionsToolStripMenuItem;
        private Label labelOffPeakScheduleProfiles;
        private Label labelPeakScheduleProfiles;
        private Button buttonEditVpimContactOffPeakProfile;
        private Button buttonAddNewVpimContactOffPeakProfile;
        private Button buttonDeleteVpimContactOffPeakProfile;
        private ComboBox comboOffPeakVpimContactProfile;
        private Label labelVpimContactOffPeakLoadProfile;
        private ComboBox comboOffPeakSearchSpaceProfile;
        private Label labelSearchSpaceOffPeakProfile;
        private ComboBox comboOffPeakPartitionProfile;
        private Label labelPartitionOffPeakLoadProfile;
        private ComboBox comboOffPeakMessageProfile;
        private ComboBox comboOffPeakContactProfile;
        private ComboBox comboOffPeakListProfile;
        private ComboBox comboOffPeakUserProfile;
        private Label labelListOffPeakLoadProfile;
        private Label labelContactOffPeakLoadProfile;
        private Label labelMessageOffPeakLoadProfile;
        private Label labelUserOffPeakLoadProfile;
        private Button buttonEditSearchSpaceOffPeakProfile;
        private Button buttonAddNewSearchSpaceOffPeakProfile;
        private Button buttonDeleteSearchSpaceOffPeakProfile;
        private Button buttonEditPartitionOffPeakProfile;
        private Button buttonAddNewPartitionOffPeakProfile;
        private Button buttonDeletePartitionOffPeakProfile;
        private Button buttonEditMessageOffPeakProfile;
        private Button buttonEditContactOffPeakProfile;
        private Button buttonEditListOffPeakProfile;
        private Button buttonEditUserOffPeakProfile;
        private Button buttonAddNewMessageOffPeakProfile;
        private Button buttonAddNewContactOffPeakProfile;
        private Button buttonAddNewListOffPeakProfile;
        private Button buttonAddNewUserOffPeakProfile;
        private Button buttonDeleteMessageOffPeakProfile;
        private Button buttonDeleteContactOffPeakProfile;
        private Button buttonDeleteListOffPeakProfile;
        private Button buttonDeleteUserOffPeakProfile;
        private DateTimePicker timeOffPeakStart;
        private DateTimePicker timeOffPeakEnd;
        private CheckBox checkUseOffPeakSchedules;
        private Label label21;
        private Button buttonSaveSettings;

        /// <summary>
        /// A concurrent map keyed by string, so worker threads and the UI thread can add, read and
        /// remove nodes without an outside lock. It is internal so other classes in the assembly
        /// can reach it.
        /// </summary>
        internal ConcurrentDictionary<string, NetworkNode> NetworkNodes = new ConcurrentDictionary<string, NetworkNode>();
        /// <summary>
        /// Kept private and readonly so that the object used for locking cannot be swapped out
        /// while a thread holds the lock.
        /// </summary>
        private readonly object _loginLockObject = new object();

        #endregion

        /// <summary>
        /// A value of 0 means performance snapshots are off, and any other value is the timer
        /// period in milliseconds. For example, setting 300000 sets Interval to 300000 and enables
        /// the timer, so reading it back gives 300000. Setting 0 then disables the timer and
        /// reading gives 0, but Interval still holds 300000.
        /// </summary>
        public int PerformanceSnapshotInterval
        {
            get
            {
                // The getter reports 0 whenever the timer is disabled, whatever Interval still
                // holds, so callers cannot tell a stale period from a live one.
                if (timerTakePerformanceSnapshot.Enabled == false)
                    return 0;

                return timerTakePerformanceSnapshot.Interval;
            }
            set
            {
                // Zero only disables the timer and returns early, leaving the previous Interval in
                // place.
                if (value == 0)
                {
                    timerTakePerformanceSnapshot.Enabled = false;
                    return;
                }

                // A WinForms Timer rejects an Interval below 1 with ArgumentOutOfRangeException,
                // so a negative value throws here and the timer's enabled state stays as it was.
                // Interval is set before Enabled so the timer starts on the new period.
                timerTakePerformanceSnapshot.Interval = value;
                timerTakePerformanceSnapshot.Enabled = true;
            }
        }

        /// <summary>
        /// Readable anywhere in the assembly, but only FormMain itself can assign it.
        /// </summary>
        internal string CurrentJobId { get; private set; }

        /// <summary>
        /// Called when the program starts. Loads settings, prepares the server table
        /// and fills the server grid and profile lists.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void FormMain_Load(object sender, EventArgs e)
        {
            // Settings are loaded before the application details are written to the log and before
            // any table or grid work, so later steps see the loaded values.
            LoadSettings();
            DumpAppDetailsToLog();

            #region Prepare Data Table

            // Set up a data table for Form Details Display.
            _serverTableData = new DataTable();
            // Column names come from TableColumnNames.ToString(), so each column name is exactly
            // the enum member's name. The first columns hold per-server identity, credentials,
            // version and login state as text.
            _serverTableData.Columns.Add(TableColumnNames.LocationObjectId.ToString(), typeof(string));
            _serverTableData.Columns.Add(TableColumnNames.ServerName.ToString(), typeof(string));
            _serverTableData.Columns.Add(TableColumnNames.ServerIp.ToString(), typeof(string));
            _serverTableData.Columns.Add(TableColumnNames.Login.ToString(), typeof(string));
            _serverTableData.Columns.Add(TableColumnNames.Password.ToString(), typeof(string));
            _serverTableData.Columns.Add(TableColumnNames.Version.ToString(), typeof(string));
            // Login state is stored twice: as display text, and as an int identifier in the
            // LoginStateId column.
            _serverTableData.Columns.Add(TableColumnNames.LoginState.ToString(), typeof(string));
            _serverTableData.Columns.Add(TableColumnNames.LoginStateId.ToString(), typeof(int));

            // Seven load types follow the same pattern: a text state column paired with an int
            // state id column, covering users, lists, contacts, VPIM contacts, partitions, search
            // spaces and messages.
            _serverTableData.Columns.Add(TableColumnNames.DirectoryUserLoadState.ToString(), typeof(string));
            _serverTableData.Columns.Add(TableColumnNames.DirectoryUserLoadStateId.ToString(), typeof(int));
            _serverTableData.Columns.Add(TableColumnNames.DirectoryListLoadState.ToString(), typeof(string));
            _serverTableData.Columns.Add(TableColumnNames.DirectoryListLoadStateId.ToString(), typeof(int));
            _serverTableData.Columns.Add(TableColumnNames.DirectoryContactLoadState.ToString(), typeof(string));
            _serverTableData.Columns.Add(TableColumnNames.DirectoryContactLoadStateId.ToString(), typeof(int));
            _serverTableData.Columns.Add(TableColumnNames.DirectoryVpimContactLoadState.ToString(), typeof(string));
            _serverTableData.Columns.Add(TableColumnNames.DirectoryVpimContactLoadStateId.ToString(), typeof(int));
            _serverTableData.Columns.Add(TableColumnNames.DirectoryPartitionLoadState.ToString(), typeof(string));
            _serverTableData.Columns.Add(TableColumnNames.DirectoryPartitionLoadStateId.ToString(), typeof(int));
            _serverTableData.Columns.Add(TableColumnNames.DirectorySearchSpaceLoadState.ToString(), typeof(string));
            _serverTableData.Columns.Add(TableColumnNames.DirectorySearchSpaceLoadStateId.ToString(), typeof(int));
            _serverTableData.Columns.Add(TableColumnNames.MessageLoadState.ToString(), typeof(string));
            _serverTableData.Columns.Add(TableColumnNames.MessageLoadStateId.ToString(), typeof(int));

            // Three Int64 counters per load type (executed, pending and errors), in the same order
            // of types as the state columns. Values assigned to these cells must convert to long.
            _serverTableData.Columns.Add(TableColumnNames.DirectoryUserOperationsExecuted.ToString(), typeof(long));
            _serverTableData.Columns.Add(TableColumnNames.DirectoryUserOperationsPending.ToString(), typeof(long));
            _serverTableData.Columns.Add(TableColumnNames.DirectoryUserOperationErrors.ToString(), typeof(long));
            _serverTableData.Columns.Add(TableColumnNames.DirectoryListOperationsExecuted.ToString(), typeof(long));
            _serverTableData.Columns.Add(TableColumnNames.DirectoryListOperationsPending.ToString(), typeof(long));
            _serverTableData.Columns.Add(TableColumnNames.DirectoryListOperationErrors.ToString(), typeof(long));
            _serverTableData.Columns.Add(TableColumnNames.DirectoryContactOperationsExecuted.ToString(), typeof(long));
            _serverTableData.Columns.Add(TableColumnNames.DirectoryContactOperationsPending.ToString(), typeof(long));
            _serverTableData.Columns.Add(TableColumnNames.DirectoryContactOperationErrors.ToString(), typeof(long));
            _serverTableData.Columns.Add(TableColumnNames.DirectoryVpimContactOperationsExecuted.ToString(), typeof(long));
            _serverTableData.Columns.Add(TableColumnNames.DirectoryVpimContactOperationsPending.ToString(), typeof(long));
            _serverTableData.Columns.Add(TableColumnNames.DirectoryVpimContactOperationErrors.ToString(), typeof(long));
            _serverTableData.Columns.Add(TableColumnNames.DirectoryPartitionOperationsExecuted.ToString(), typeof(long));
            _serverTableData.Columns.Add(TableColumnNames.DirectoryPartitionOperationsPending.ToString(), typeof(long));
            _serverTableData.Columns.Add(TableColumnNames.DirectoryPartitionOperationErrors.ToString(), typeof(long));
            _serverTableData.Columns.Add(TableColumnNames.DirectorySearchSpaceOperationsExecuted.ToString(), typeof(long));
            _serverTableData.Columns.Add(TableColumnNames.DirectorySearchSpaceOperationsPending.ToString(), typeof(long));
            _serverTableData.Columns.Add(TableColumnNames.DirectorySearchSpaceOperationErrors.ToString(), typeof(long));
            _serverTableData.Columns.Add(TableColumnNames.MessageOperationsExecuted.ToString(), typeof(long));
            _serverTableData.Columns.Add(TableColumnNames.MessageOperationsPending.ToString(), typeof(long));
            _serverTableData.Columns.Add(TableColumnNames.MessageOperationErrors.ToString(), typeof(long));
            #endregion

            // Wraps the connection server held in GlobalItems in a NetworkNode and passes it to
            // UpdateConnectionServerStatus, which fetches its name and other details.
            var currentServer = new NetworkNode(GlobalItems.CurrentConnectionServer);
            // get server name and other data
            UpdateConnectionServerStatus(currentServer);

            // The server list is built only after the data table exists and the current server has
            // been queried.
            PopulateListOfConnectionServersInNetwork();

            // The grid refresh runs after the node list is populated, so the first display already
            // includes the discovered servers.
            UpdateGridDisplay();

            // Perform this function here, in order to prevent cells from flickering color upon
            // selection.
            ColorRowByLocationObjectId("");

            // The profile combo boxes are filled last, once settings and the server grid are
            // ready.
            FillProfileLists();
        }

        /// <summary>
        /// Saves settings, stops any running tests and exits the program.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void FormMain_FormClosed(object sender, FormClosedEventArgs e)
        {
            // Settings are saved first, before test shutdown and application-level saving.
            SaveSettings();

            // The enabled state of the Stop All button is used as the sign that tests are running.
            // Its click handler is called directly, with the FormClosedEventArgs passed as plain
            // EventArgs.
            if (buttonStopAllTests.Enabled)
                ButtonStopAllTests_Click(sender, e);

            // Application settings are saved only after tests have been stopped, and FinalExit is
            // called last.
            SaveAppSettings();
            GlobalItems.FinalExit(false);
        }

        /// <summary>
        /// Used to calculate the size of flowLayoutPanelDirectoryLoadDetails, which forms the right
        /// half of the GUI display. Because this panel contains dock='fill' items, it is necessary
        /// to wait until it has been shown on the screen before calling its resize function.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void FormMain_Shown(object sender, EventArgs e)
        {
            // Runs in Shown rather than Load because, per the summary above, the dock-fill panel
            // only has its real size once the form is on screen.
            ArrangeLoadDetailsDisplay();

            // Initialize the grid columns to their correct visible states
            UpdateGridColumnVisibleStates();
        }

        /// <summary>
        /// Called when the checkbox controlling off-peak profile enabled state is changed.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void checkUseOffPeakSchedules_CheckedChanged(object sender, EventArgs e)
        {
            // Any change to the checkbox marks the settings as changed by enabling the Save
            // button, even if the box is toggled back to its starting state.
            buttonSaveSettings.Enabled = true;
            // Passes the new checked state so the peak and off-peak profile controls can be
            // enabled or disabled to match.
            ChangePeakScheduleProfilesEnabledStatus(checkUseOffPeakSchedules.Checked);
        }
    }
}
