using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace ConnectionNetworkingTrafficGenerator
{
    public partial class FormMain
    {
        #region Windows Form Designer generated code

        /// <summary>
        /// Splits the window: server grid and test buttons on the left, the tabs on the right.
        /// </summary>
        private SplitContainer splitContainerMain;

        /// <summary>
        /// Strip along the bottom of the window holding the login, test and exit buttons.
        /// </summary>
        private Panel panelButtons;

        /// <summary>
        /// Builds the window: menu, server grid with its buttons, the load details tab and the
        /// profiles tab. Stop, Save and every profile Edit/Delete button start disabled; the
        /// handlers enable them as tests run or selections change. The performance snapshot timer
        /// starts disabled, LoadSettings sets it from the saved interval.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new Container();
            this.menuStripMain = new MenuStrip();
            this.fileToolStripMenuItem = new ToolStripMenuItem();
            this.viewCurrentLogFileToolStripMenuItem = new ToolStripMenuItem();
            this.viewLogFolderToolStripMenuItem = new ToolStripMenuItem();
            this.cycleLogFileToolStripMenuItem = new ToolStripMenuItem();
            this.toolStripMenuItem4 = new ToolStripSeparator();
            this.viewJobHistoryToolStripMenuItem = new ToolStripMenuItem();
            this.toolStripMenuItem1 = new ToolStripSeparator();
            this.exitToolStripMenuItem = new ToolStripMenuItem();
            this.editToolStripMenuItem = new ToolStripMenuItem();
            this.enableDebugToolStripMenuItem = new ToolStripMenuItem();
            this.toolStripMenuItem5 = new ToolStripSeparator();
            this.gatherStatisticsTimerToolStripMenuItem = new ToolStripMenuItem();
            this.performanceSnapshotNeverToolStripMenuItem = new ToolStripMenuItem();
            this.performanceSnapshotEveryMinuteToolStripMenuItem = new ToolStripMenuItem();
            this.performanceSnapshotEvery5MinutesToolStripMenuItem = new ToolStripMenuItem();
            this.performanceSnapshotEvery10MinutesToolStripMenuItem = new ToolStripMenuItem();
            this.performanceSnapshotEvery30MinutesToolStripMenuItem = new ToolStripMenuItem();
            this.performanceSnapshotEvery60MinutesToolStripMenuItem = new ToolStripMenuItem();
            this.toolStripMenuItem6 = new ToolStripSeparator();
            this.setLoadDetailsDisplayOrderToolStripMenuItem = new ToolStripMenuItem();
            this.setGridColumnDisplayOptionsToolStripMenuItem = new ToolStripMenuItem();
            this.helpToolStripMenuItem = new ToolStripMenuItem();
            this.helpToolStripMenuItem1 = new ToolStripMenuItem();
            this.toolStripMenuItem2 = new ToolStripSeparator();
            this.checkForUpdatedVersionToolStripMenuItem = new ToolStripMenuItem();
            this.toolStripMenuItem3 = new ToolStripSeparator();
            this.aboutToolStripMenuItem = new ToolStripMenuItem();
            this.splitContainerMain = new SplitContainer();
            this.panelButtons = new Panel();
            this.gridNodes = new CustomDataGridView();
            this.buttonStartLoginProcess = new Button();
            this.buttonStartAllTests = new Button();
            this.buttonStopAllTests = new Button();
            this.buttonExit = new Button();
            this.tabControlMain = new TabControl();
            this.tabDirectoryLoadDetails = new TabPage();
            this.lblServerName = new Label();
            this.flowLayoutPanelDirectoryLoadDetails = new FlowLayoutPanel();
            this.groupLoadDetailsUsers = new GroupBox();
            this.labelDirectoryLoadStatusUsers = new Label();
            this.textDirectoryUserStatus = new TextBox();
            this.labelDirectoryLoadStartTimeUsers = new Label();
            this.textDirectoryUserStartTime = new TextBox();
            this.labelDirectoryLoadRunningTimeUsers = new Label();
            this.textDirectoryUserRunningTime = new TextBox();
            this.labelDirectoryLoadStatusOpPerHrUsers = new Label();
            this.textDirectoryUserOperationsPerHour = new TextBox();
            this.labelDirectoryLoadErrorsUsers = new Label();
            this.textDirectoryUserErrors = new TextBox();
            this.labelDirectoryLoadCreatesUsers = new Label();
            this.textDirectoryUserCreates = new TextBox();
            this.labelDirectoryLoadDeletesUsers = new Label();
            this.textDirectoryUserDeletes = new TextBox();
            this.labelDirectoryLoadUpdatesUsers = new Label();
            this.textDirectoryUserUpdates = new TextBox();
            this.labelDirectoryLoadVoiceUpdatesUsers = new Label();
            this.textDirectoryUserVoiceNameUpdates = new TextBox();
            this.labelDirectoryLoadQueueSizeUsers = new Label();
            this.textDirectoryUserQueueSize = new TextBox();
            this.labelDirectoryLoadProfileNameUsers = new Label();
            this.textDirectoryUserProfileName = new TextBoxWithToolTip();
            this.groupLoadDetailsLists = new GroupBox();
            this.labelDirectoryLoadStatusLists = new Label();
            this.textDirectoryListStatus = new TextBox();
            this.labelDirectoryLoadStartTimeLists = new Label();
            this.textDirectoryListStartTime = new TextBox();
            this.labelDirectoryLoadRunningTimeLists = new Label();
            this.textDirectoryListRunningTime = new TextBox();
            this.labelDirectoryLoadStatusOpPerHrLists = new Label();
            this.textDirectoryListOperationsPerHour = new TextBox();
            this.labelDirectoryLoadErrorsLists = new Label();
            this.textDirectoryListErrors = new TextBox();
            this.labelDirectoryLoadCreatesLists = new Label();
            this.textDirectoryListCreates = new TextBox();
            this.labelDirectoryLoadDeletesLists = new Label();
            this.textDirectoryListDeletes = new TextBox();
            this.labelDirectoryLoadUpdatesLists = new Label();
            this.textDirectoryListUpdates = new TextBox();
            this.labelDirectoryLoadVoiceUpdatesLists = new Label();
            this.textDirectoryListVoiceNameUpdates = new TextBox();
            this.labelDirectoryLoadQueueSizeLists = new Label();
            this.textDirectoryListQueueSize = new TextBox();
            this.labelDirectoryLoadProfileNameLists = new Label();
            this.textDirectoryListProfileName = new TextBoxWithToolTip();
            this.groupLoadDetailsContacts = new GroupBox();
            this.labelDirectoryLoadStatusContacts = new Label();
            this.textDirectoryContactStatus = new TextBox();
            this.labelDirectoryLoadStartTimeContacts = new Label();
            this.textDirectoryContactStartTime = new TextBox();
            this.labelDirectoryLoadRunningTimeContacts = new Label();
            this.textDirectoryContactsRunningTime = new TextBox();
            this.labelDirectoryLoadStatusOpPerHrContacts = new Label();
            this.textDirectoryContactOperationsPerHour = new TextBox();
            this.labelDirectoryLoadErrorsContacts = new Label();
            this.textDirectoryContactErrors = new TextBox();
            this.labelDirectoryLoadCreatesContacts = new Label();
            this.textDirectoryContactCreates = new TextBox();
            this.labelDirectoryLoadDeletesContacts = new Label();
            this.textDirectoryContactDeletes = new TextBox();
            this.labelDirectoryLoadUpdatesContacts = new Label();
            this.textDirectoryContactUpdates = new TextBox();
            this.labelDirectoryLoadVoiceUpdatesContacts = new Label();
            this.textDirectoryContactVoiceNameUpdates = new TextBox();
            this.labelDirectoryLoadQueueSizeContacts = new Label();
            this.textDirectoryContactQueueSize = new TextBox();
            this.labelDirectoryLoadProfileNameContacts = new Label();
            this.textDirectoryContactProfileName = new TextBoxWithToolTip();
            this.groupLoadDetailsVpimContacts = new GroupBox();
            this.label11 = new Label();
            this.textDirectoryVpimContactStatus = new TextBox();
            this.label6 = new Label();
            this.textDirectoryVPIMContactStartTime = new TextBox();
            this.label3 = new Label();
            this.textDirectoryVPIMContactsRunningTime = new TextBox();
            this.label10 = new Label();
            this.textDirectoryVPIMContactOperationsPerHour = new TextBox();
            this.label5 = new Label();
            this.textDirectoryVPIMContactErrors = new TextBox();
            this.label7 = new Label();
            this.textDirectoryVPIMContactCreates = new TextBox();
            this.label8 = new Label();
            this.textDirectoryVPIMContactsDeletes = new TextBox();
            this.label9 = new Label();
            this.textDirectoryVPIMContactUpdates = new TextBox();
            this.label1 = new Label();
            this.textDirectoryVPIMContactVoiceNameUpdates = new TextBox();
            this.label4 = new Label();
            this.textDirectoryVPIMContactQueueSize = new TextBox();
            this.label2 = new Label();
            this.textDirectoryVPIMContactProfileName = new TextBoxWithToolTip();
            this.groupLoadDetailsPartitions = new GroupBox();
            this.labelDirectoryLoadStatusPartitions = new Label();
            this.textDirectoryPartitionStatus = new TextBox();
            this.labelDirectoryLoadStartTimePartitions = new Label();
            this.textDirectoryPartitionStartTime = new TextBox();
            this.labelDirectoryLoadRunningTimePartitions = new Label();
            this.textDirectoryPartitionRunningTime = new TextBox();
            this.labelDirectoryLoadStatusOpPerHrPartitions = new Label();
            this.textDirectoryPartitionOperationsPerHour = new TextBox();
            this.labelDirectoryLoadErrorsPartitions = new Label();
            this.textDirectoryPartitionErrors = new TextBox();
            this.labelDirectoryLoadCreatesPartitions = new Label();
            this.textDirectoryPartitionCreates = new TextBox();
            this.labelDirectoryLoadDeletesPartitions = new Label();
            this.textDirectoryPartitionDeletes = new TextBox();
            this.labelDirectoryLoadUpdatesPartitions = new Label();
            this.textDirectoryPartitionUpdates = new TextBox();
            this.labelDirectoryLoadVoiceUpdatesPartitions = new Label();
            this.textDirectoryPartitionVoiceNameUpdates = new TextBox();
            this.labelDirectoryLoadQueueSizePartitions = new Label();
            this.textDirectoryPartitionQueueSize = new TextBox();
            this.labelDirectoryLoadProfileNamePartitions = new Label();
            this.textDirectoryPartitionProfileName = new TextBoxWithToolTip();
            this.groupLoadDetailsSearchSpaces = new GroupBox();
            this.labelDirectoryLoadStatusSearchSpaces = new Label();
            this.textDirectorySearchSpaceStatus = new TextBox();
            this.labelDirectoryLoadStartTimeSearchSpaces = new Label();
            this.textDirectorySearchSpaceStartTime = new TextBox();
            this.labelDirectoryLoadRunningTimeSearchSpaces = new Label();
            this.textDirectorySearchSpaceRunningTime = new TextBox();
            this.labelDirectoryLoadStatusOpPerHrSearchSpaces = new Label();
            this.textDirectorySearchSpaceOperationsPerHour = new TextBox();
            this.labelDirectoryLoadErrorsSearchSpaces = new Label();
            this.textDirectorySearchSpaceErrors = new TextBox();
            this.labelDirectoryLoadCreatesSearchSpaces = new Label();
            this.textDirectorySearchSpaceCreates = new TextBox();
            this.labelDirectoryLoadDeletesSearchSpaces = new Label();
            this.textDirectorySearchSpaceDeletes = new TextBox();
            this.labelDirectoryLoadUpdatesSearchSpaces = new Label();
            this.textDirectorySearchSpaceUpdates = new TextBox();
            this.labelDirectoryLoadVoiceUpdatesSearchSpaces = new Label();
            this.textDirectorySearchSpaceVoiceNameUpdates = new TextBox();
            this.labelDirectoryLoadQueueSizeSearchSpaces = new Label();
            this.textDirectorySearchSpaceQueueSize = new TextBox();
            this.labelDirectoryLoadProfileNameSearchSpaces = new Label();
            this.textDirectorySearchSpaceProfileName = new TextBoxWithToolTip();
            this.groupLoadDetailsMessages = new GroupBox();
            this.labelMessageLoadStatus = new Label();
            this.textMessageLoadStatus = new TextBox();
            this.labelMessageLoadStartTime = new Label();
            this.textMessageLoadStartTime = new TextBox();
            this.labelMessageLoadRunningTime = new Label();
            this.textMessageLoadRunningTime = new TextBox();
            this.labelMessageLoadOperationsPerHr = new Label();
            this.textMessageLoadOperationsPerHour = new TextBox();
            this.labelMessageLoadErrors = new Label();
            this.textMessageLoadErrors = new TextBox();
            this.labelMessageLoadUserSmallSent = new Label();
            this.textMessageLoadUserSmallSent = new TextBox();
            this.labelMessageLoadUserLargeSent = new Label();
            this.textMessageLoadUserLargeSent = new TextBox();
            this.labelMessageLoadQueueSize = new Label();
            this.textMessageLoadQueueSize = new TextBox();
            this.labelMessageLoadListSmallSent = new Label();
            this.textMessageLoadListSmallSent = new TextBox();
            this.labelMessageLoadListLargeSent = new Label();
            this.textMessageLoadListLargeSent = new TextBox();
            this.labelMessageLoadProfileName = new Label();
            this.textMessageLoadProfileName = new TextBoxWithToolTip();
            this.tabProfiles = new TabPage();
            this.labelPeakScheduleProfiles = new Label();
            this.labelUserLoadProfile = new Label();
            this.comboUserProfile = new ComboBox();
            this.buttonAddNewUserProfile = new Button();
            this.buttonEditUserProfile = new Button();
            this.buttonDeleteUserProfile = new Button();
            this.labelListLoadProfile = new Label();
            this.comboListProfile = new ComboBox();
            this.buttonAddNewListProfile = new Button();
            this.buttonEditListProfile = new Button();
            this.buttonDeleteListProfile = new Button();
            this.labelContactLoadProfile = new Label();
            this.comboContactProfile = new ComboBox();
            this.buttonAddNewContactProfile = new Button();
            this.buttonEditContactProfile = new Button();
            this.buttonDeleteContactProfile = new Button();
            this.labelVpimContactLoadProfile = new Label();
            this.comboVpimContactProfile = new ComboBox();
            this.buttonAddNewVpimContactProfile = new Button();
            this.buttonEditVpimContactProfile = new Button();
            this.buttonDeleteVpimContactProfile = new Button();
            this.labelPartitionLoadProfile = new Label();
            this.comboPartitionProfile = new ComboBox();
            this.buttonAddNewPartitionProfile = new Button();
            this.buttonEditPartitionProfile = new Button();
            this.buttonDeletePartitionProfile = new Button();
            this.labelSearchSpaceProfile = new Label();
            this.comboSearchSpaceProfile = new ComboBox();
            this.buttonAddNewSearchSpaceProfile = new Button();
            this.buttonEditSearchSpaceProfile = new Button();
            this.buttonDeleteSearchSpaceProfile = new Button();
            this.labelMessageLoadProfile = new Label();
            this.comboMessageProfile = new ComboBox();
            this.buttonAddNewMessageProfile = new Button();
            this.buttonEditMessageProfile = new Button();
            this.buttonDeleteMessageProfile = new Button();
            this.checkUseOffPeakSchedules = new CheckBox();
            this.timeOffPeakStart = new DateTimePicker();
            this.label21 = new Label();
            this.timeOffPeakEnd = new DateTimePicker();
            this.labelOffPeakScheduleProfiles = new Label();
            this.labelUserOffPeakLoadProfile = new Label();
            this.comboOffPeakUserProfile = new ComboBox();
            this.buttonAddNewUserOffPeakProfile = new Button();
            this.buttonEditUserOffPeakProfile = new Button();
            this.buttonDeleteUserOffPeakProfile = new Button();
            this.labelListOffPeakLoadProfile = new Label();
            this.comboOffPeakListProfile = new ComboBox();
            this.buttonAddNewListOffPeakProfile = new Button();
            this.buttonEditListOffPeakProfile = new Button();
            this.buttonDeleteListOffPeakProfile = new Button();
            this.labelContactOffPeakLoadProfile = new Label();
            this.comboOffPeakContactProfile = new ComboBox();
            this.buttonAddNewContactOffPeakProfile = new Button();
            this.buttonEditContactOffPeakProfile = new Button();
            this.buttonDeleteContactOffPeakProfile = new Button();
            this.labelVpimContactOffPeakLoadProfile = new Label();
            this.comboOffPeakVpimContactProfile = new ComboBox();
            this.buttonAddNewVpimContactOffPeakProfile = new Button();
            this.buttonEditVpimContactOffPeakProfile = new Button();
            this.buttonDeleteVpimContactOffPeakProfile = new Button();
            this.labelPartitionOffPeakLoadProfile = new Label();
            this.comboOffPeakPartitionProfile = new ComboBox();
            this.buttonAddNewPartitionOffPeakProfile = new Button();
            this.buttonEditPartitionOffPeakProfile = new Button();
            this.buttonDeletePartitionOffPeakProfile = new Button();
            this.labelSearchSpaceOffPeakProfile = new Label();
            this.comboOffPeakSearchSpaceProfile = new ComboBox();
            this.buttonAddNewSearchSpaceOffPeakProfile = new Button();
            this.buttonEditSearchSpaceOffPeakProfile = new Button();
            this.buttonDeleteSearchSpaceOffPeakProfile = new Button();
            this.labelMessageOffPeakLoadProfile = new Label();
            this.comboOffPeakMessageProfile = new ComboBox();
            this.buttonAddNewMessageOffPeakProfile = new Button();
            this.buttonEditMessageOffPeakProfile = new Button();
            this.buttonDeleteMessageOffPeakProfile = new Button();
            this.buttonSaveSettings = new Button();
            this.timerDetailsUpdate = new Timer(this.components);
            this.timerCheckForRunningTests = new Timer(this.components);
            this.timerGridDataUpdate = new Timer(this.components);
            this.timerLargeDbOperations = new Timer(this.components);
            this.timerTakeReportSnapshot = new Timer(this.components);
            this.timerTakePerformanceSnapshot = new Timer(this.components);
            this.menuStripMain.SuspendLayout();
            ((ISupportInitialize)(this.splitContainerMain)).BeginInit();
            this.splitContainerMain.Panel1.SuspendLayout();
            this.splitContainerMain.Panel2.SuspendLayout();
            this.splitContainerMain.SuspendLayout();
            this.panelButtons.SuspendLayout();
            ((ISupportInitialize)(this.gridNodes)).BeginInit();
            this.tabControlMain.SuspendLayout();
            this.tabDirectoryLoadDetails.SuspendLayout();
            this.flowLayoutPanelDirectoryLoadDetails.SuspendLayout();
            this.tabProfiles.SuspendLayout();
            this.SuspendLayout();
            // 
            // menuStripMain
            // 
            this.menuStripMain.Items.AddRange(new ToolStripItem[] {
            this.fileToolStripMenuItem,
            this.editToolStripMenuItem,
            this.helpToolStripMenuItem});
            this.menuStripMain.Location = new Point(0, 0);
            this.menuStripMain.Name = "menuStripMain";
            this.menuStripMain.Size = new Size(1250, 24);
            this.menuStripMain.TabIndex = 0;
            this.menuStripMain.Text = "menuStripMain";
            // 
            // fileToolStripMenuItem
            // 
            this.fileToolStripMenuItem.DropDownItems.AddRange(new ToolStripItem[] {
            this.viewCurrentLogFileToolStripMenuItem,
            this.viewLogFolderToolStripMenuItem,
            this.cycleLogFileToolStripMenuItem,
            this.toolStripMenuItem4,
            this.viewJobHistoryToolStripMenuItem,
            this.toolStripMenuItem1,
            this.exitToolStripMenuItem});
            this.fileToolStripMenuItem.Name = "fileToolStripMenuItem";
            this.fileToolStripMenuItem.Text = "&File";
            this.viewCurrentLogFileToolStripMenuItem.Name = "viewCurrentLogFileToolStripMenuItem";
            this.viewCurrentLogFileToolStripMenuItem.Text = "View Current Log File";
            this.viewCurrentLogFileToolStripMenuItem.Click += new EventHandler(this.ViewCurrentLogFileToolStripMenuItem_Click);
            this.viewLogFolderToolStripMenuItem.Name = "viewLogFolderToolStripMenuItem";
            this.viewLogFolderToolStripMenuItem.Text = "View Log Folder";
            this.viewLogFolderToolStripMenuItem.Click += new EventHandler(this.ViewLogFolderToolStripMenuItem_Click);
            this.cycleLogFileToolStripMenuItem.Name = "cycleLogFileToolStripMenuItem";
            this.cycleLogFileToolStripMenuItem.Text = "Cycle Log File";
            this.cycleLogFileToolStripMenuItem.Click += new EventHandler(this.CycleLogFileToolStripMenuItem_Click);
            this.viewJobHistoryToolStripMenuItem.Name = "viewJobHistoryToolStripMenuItem";
            this.viewJobHistoryToolStripMenuItem.Text = "View Job History";
            this.viewJobHistoryToolStripMenuItem.Click += new EventHandler(this.ViewJobHistoryToolStripMenuItem_Click);
            this.exitToolStripMenuItem.Name = "exitToolStripMenuItem";
            this.exitToolStripMenuItem.Text = "E&xit";
            this.exitToolStripMenuItem.Click += new EventHandler(this.ExitToolStripMenuItem_Click);
            // 
            // editToolStripMenuItem
            // 
            this.editToolStripMenuItem.DropDownItems.AddRange(new ToolStripItem[] {
            this.enableDebugToolStripMenuItem,
            this.toolStripMenuItem5,
            this.gatherStatisticsTimerToolStripMenuItem,
            this.toolStripMenuItem6,
            this.setLoadDetailsDisplayOrderToolStripMenuItem,
            this.setGridColumnDisplayOptionsToolStripMenuItem});
            this.editToolStripMenuItem.Name = "editToolStripMenuItem";
            this.editToolStripMenuItem.Text = "&Edit";
            this.enableDebugToolStripMenuItem.Name = "enableDebugToolStripMenuItem";
            this.enableDebugToolStripMenuItem.Text = "Enable Debug Logging";
            this.enableDebugToolStripMenuItem.Click += new EventHandler(this.EnableDebugToolStripMenuItem_Click);
            this.gatherStatisticsTimerToolStripMenuItem.DropDownItems.AddRange(new ToolStripItem[] {
            this.performanceSnapshotNeverToolStripMenuItem,
            this.performanceSnapshotEveryMinuteToolStripMenuItem,
            this.performanceSnapshotEvery5MinutesToolStripMenuItem,
            this.performanceSnapshotEvery10MinutesToolStripMenuItem,
            this.performanceSnapshotEvery30MinutesToolStripMenuItem,
            this.performanceSnapshotEvery60MinutesToolStripMenuItem});
            this.gatherStatisticsTimerToolStripMenuItem.Name = "gatherStatisticsTimerToolStripMenuItem";
            this.gatherStatisticsTimerToolStripMenuItem.Text = "Performance Snapshot";
            this.performanceSnapshotNeverToolStripMenuItem.Name = "performanceSnapshotNeverToolStripMenuItem";
            this.performanceSnapshotNeverToolStripMenuItem.Text = "Never";
            this.performanceSnapshotNeverToolStripMenuItem.Click += new EventHandler(this.NeverToolStripMenuItem_Click);
            this.performanceSnapshotEveryMinuteToolStripMenuItem.Name = "performanceSnapshotEveryMinuteToolStripMenuItem";
            this.performanceSnapshotEveryMinuteToolStripMenuItem.Text = "Every Minute";
            this.performanceSnapshotEveryMinuteToolStripMenuItem.Click += new EventHandler(this.EveryMinuteToolStripMenuItem_Click);
            this.performanceSnapshotEvery5MinutesToolStripMenuItem.Name = "performanceSnapshotEvery5MinutesToolStripMenuItem";
            this.performanceSnapshotEvery5MinutesToolStripMenuItem.Text = "Every 5 Minutes";
            this.performanceSnapshotEvery5MinutesToolStripMenuItem.Click += new EventHandler(this.Every5MinutesToolStripMenuItem_Click);
            this.performanceSnapshotEvery10MinutesToolStripMenuItem.Name = "performanceSnapshotEvery10MinutesToolStripMenuItem";
            this.performanceSnapshotEvery10MinutesToolStripMenuItem.Text = "Every 10 Minutes";
            this.performanceSnapshotEvery10MinutesToolStripMenuItem.Click += new EventHandler(this.Every10MinutesToolStripMenuItem_Click);
            this.performanceSnapshotEvery30MinutesToolStripMenuItem.Name = "performanceSnapshotEvery30MinutesToolStripMenuItem";
            this.performanceSnapshotEvery30MinutesToolStripMenuItem.Text = "Every 30 Minutes";
            this.performanceSnapshotEvery30MinutesToolStripMenuItem.Click += new EventHandler(this.Every30MinutesToolStripMenuItem_Click);
            this.performanceSnapshotEvery60MinutesToolStripMenuItem.Name = "performanceSnapshotEvery60MinutesToolStripMenuItem";
            this.performanceSnapshotEvery60MinutesToolStripMenuItem.Text = "Every 60 Minutes";
            this.performanceSnapshotEvery60MinutesToolStripMenuItem.Click += new EventHandler(this.Every60MinutesToolStripMenuItem_Click);
            this.setLoadDetailsDisplayOrderToolStripMenuItem.Name = "setLoadDetailsDisplayOrderToolStripMenuItem";
            this.setLoadDetailsDisplayOrderToolStripMenuItem.Text = "Set Load Details Display Order...";
            this.setLoadDetailsDisplayOrderToolStripMenuItem.Click += new EventHandler(this.SetLoadDetailsDisplayOrderToolStripMenuItem_Click);
            this.setGridColumnDisplayOptionsToolStripMenuItem.Name = "setGridColumnDisplayOptionsToolStripMenuItem";
            this.setGridColumnDisplayOptionsToolStripMenuItem.Text = "Set Grid Column Display Options...";
            this.setGridColumnDisplayOptionsToolStripMenuItem.Click += new EventHandler(this.SetGridColumnDisplayOptionsToolStripMenuItem_Click);
            // 
            // helpToolStripMenuItem
            // 
            this.helpToolStripMenuItem.DropDownItems.AddRange(new ToolStripItem[] {
            this.helpToolStripMenuItem1,
            this.toolStripMenuItem2,
            this.checkForUpdatedVersionToolStripMenuItem,
            this.toolStripMenuItem3,
            this.aboutToolStripMenuItem});
            this.helpToolStripMenuItem.Name = "helpToolStripMenuItem";
            this.helpToolStripMenuItem.Text = "&Help";
            this.helpToolStripMenuItem1.Name = "helpToolStripMenuItem1";
            this.helpToolStripMenuItem1.ShortcutKeys = Keys.F1;
            this.helpToolStripMenuItem1.Text = "Help";
            this.helpToolStripMenuItem1.Click += new EventHandler(this.HelpToolStripMenuItem1_Click);
            this.checkForUpdatedVersionToolStripMenuItem.Name = "checkForUpdatedVersionToolStripMenuItem";
            this.checkForUpdatedVersionToolStripMenuItem.Text = "Check for Updated Version";
            this.checkForUpdatedVersionToolStripMenuItem.Click += new EventHandler(this.CheckForUpdatedVersionToolStripMenuItem_Click);
            this.aboutToolStripMenuItem.Name = "aboutToolStripMenuItem";
            this.aboutToolStripMenuItem.Text = "About";
            this.aboutToolStripMenuItem.Click += new EventHandler(this.AboutToolStripMenuItem_Click);
            // 
            // splitContainerMain
            // 
            this.splitContainerMain.Dock = DockStyle.Fill;
            // The details tab keeps its width; a wider window shows more of the grid.
            this.splitContainerMain.FixedPanel = FixedPanel.Panel2;
            this.splitContainerMain.Location = new Point(0, 24);
            this.splitContainerMain.Name = "splitContainerMain";
            // The grid sizes itself to its rows and columns once bound (UpdateGridDisplay sets
            // AutoSize), so it is neither docked nor anchored and the panel scrolls when the grid
            // outgrows the left half.
            this.splitContainerMain.Panel1.AutoScroll = true;
            this.splitContainerMain.Panel1.Controls.Add(this.gridNodes);
            this.splitContainerMain.Panel2.Controls.Add(this.tabControlMain);
            this.splitContainerMain.Size = new Size(1250, 708);
            this.splitContainerMain.SplitterDistance = 620;
            this.splitContainerMain.TabIndex = 1;
            // 
            // panelButtons
            // 
            this.panelButtons.Controls.Add(this.buttonStartLoginProcess);
            this.panelButtons.Controls.Add(this.buttonStartAllTests);
            this.panelButtons.Controls.Add(this.buttonStopAllTests);
            this.panelButtons.Controls.Add(this.buttonExit);
            this.panelButtons.Dock = DockStyle.Bottom;
            this.panelButtons.Location = new Point(0, 732);
            this.panelButtons.Name = "panelButtons";
            this.panelButtons.Size = new Size(1250, 48);
            this.panelButtons.TabIndex = 2;
            // 
            // gridNodes
            // 
            // Columns are generated from _serverTableData when it is bound as the DataSource.
            this.gridNodes.AllowUserToAddRows = false;
            this.gridNodes.AllowUserToDeleteRows = false;
            this.gridNodes.AllowUserToOrderColumns = true;
            this.gridNodes.AllowUserToResizeRows = false;
            this.gridNodes.AutoGenerateColumns = true;
            this.gridNodes.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.AllCells;
            this.gridNodes.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.gridNodes.EditMode = DataGridViewEditMode.EditProgrammatically;
            this.gridNodes.Location = new Point(6, 6);
            this.gridNodes.MultiSelect = false;
            this.gridNodes.Name = "gridNodes";
            this.gridNodes.ReadOnly = true;
            this.gridNodes.RowHeadersVisible = false;
            this.gridNodes.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            this.gridNodes.Size = new Size(608, 696);
            this.gridNodes.TabIndex = 0;
            this.gridNodes.RowEnter += new DataGridViewCellEventHandler(this.GridNodes_RowEnter);
            // 
            // buttonStartLoginProcess
            // 
            this.buttonStartLoginProcess.Location = new Point(6, 8);
            this.buttonStartLoginProcess.Name = "buttonStartLoginProcess";
            this.buttonStartLoginProcess.Size = new Size(140, 32);
            this.buttonStartLoginProcess.TabIndex = 1;
            this.buttonStartLoginProcess.Text = "Start Login Process";
            this.buttonStartLoginProcess.UseVisualStyleBackColor = true;
            this.buttonStartLoginProcess.Click += new EventHandler(this.ButtonStartLoginProcess_Click);
            // 
            // buttonStartAllTests
            // 
            this.buttonStartAllTests.Location = new Point(152, 8);
            this.buttonStartAllTests.Name = "buttonStartAllTests";
            this.buttonStartAllTests.Size = new Size(120, 32);
            this.buttonStartAllTests.TabIndex = 2;
            this.buttonStartAllTests.Text = "Start All Tests";
            this.buttonStartAllTests.UseVisualStyleBackColor = true;
            this.buttonStartAllTests.Click += new EventHandler(this.ButtonStartAllTests_Click);
            // 
            // buttonStopAllTests
            // 
            // Starts disabled: no test runs until Start All Tests is pressed.
            this.buttonStopAllTests.Enabled = false;
            this.buttonStopAllTests.Location = new Point(278, 8);
            this.buttonStopAllTests.Name = "buttonStopAllTests";
            this.buttonStopAllTests.Size = new Size(120, 32);
            this.buttonStopAllTests.TabIndex = 3;
            this.buttonStopAllTests.Text = "Stop All Tests";
            this.buttonStopAllTests.UseVisualStyleBackColor = true;
            this.buttonStopAllTests.Click += new EventHandler(this.ButtonStopAllTests_Click);
            // 
            // buttonExit
            // 
            this.buttonExit.Anchor = ((AnchorStyles)((AnchorStyles.Top | AnchorStyles.Right)));
            this.buttonExit.Location = new Point(1154, 8);
            this.buttonExit.Name = "buttonExit";
            this.buttonExit.Size = new Size(84, 32);
            this.buttonExit.TabIndex = 4;
            this.buttonExit.Text = "E&xit";
            this.buttonExit.UseVisualStyleBackColor = true;
            this.buttonExit.Click += new EventHandler(this.ButtonExit_Click);
            // 
            // tabControlMain
            // 
            this.tabControlMain.Controls.Add(this.tabDirectoryLoadDetails);
            this.tabControlMain.Controls.Add(this.tabProfiles);
            this.tabControlMain.Dock = DockStyle.Fill;
            this.tabControlMain.Location = new Point(0, 0);
            this.tabControlMain.Name = "tabControlMain";
            this.tabControlMain.SelectedIndex = 0;
            this.tabControlMain.Size = new Size(626, 708);
            this.tabControlMain.TabIndex = 0;
            // 
            // tabDirectoryLoadDetails
            // 
            this.tabDirectoryLoadDetails.Controls.Add(this.flowLayoutPanelDirectoryLoadDetails);
            this.tabDirectoryLoadDetails.Controls.Add(this.lblServerName);
            this.tabDirectoryLoadDetails.Location = new Point(4, 22);
            this.tabDirectoryLoadDetails.Name = "tabDirectoryLoadDetails";
            this.tabDirectoryLoadDetails.Padding = new Padding(3);
            this.tabDirectoryLoadDetails.Size = new Size(618, 682);
            this.tabDirectoryLoadDetails.TabIndex = 0;
            this.tabDirectoryLoadDetails.Text = "Directory Load Details";
            this.tabDirectoryLoadDetails.UseVisualStyleBackColor = true;
            // 
            // lblServerName
            // 
            this.lblServerName.Dock = DockStyle.Top;
            this.lblServerName.Font = new Font("Microsoft Sans Serif", 9.75F, FontStyle.Bold);
            this.lblServerName.Location = new Point(3, 3);
            this.lblServerName.Name = "lblServerName";
            this.lblServerName.Size = new Size(612, 24);
            this.lblServerName.TabIndex = 0;
            this.lblServerName.Text = "Select a server in the grid:";
            this.lblServerName.TextAlign = ContentAlignment.MiddleLeft;
            // 
            // flowLayoutPanelDirectoryLoadDetails
            // 
            // Groups are stacked top to bottom; ArrangeLoadDetailsDisplay reorders them from the
            // saved display order.
            this.flowLayoutPanelDirectoryLoadDetails.AutoScroll = true;
            this.flowLayoutPanelDirectoryLoadDetails.Controls.Add(this.groupLoadDetailsUsers);
            this.flowLayoutPanelDirectoryLoadDetails.Controls.Add(this.groupLoadDetailsLists);
            this.flowLayoutPanelDirectoryLoadDetails.Controls.Add(this.groupLoadDetailsContacts);
            this.flowLayoutPanelDirectoryLoadDetails.Controls.Add(this.groupLoadDetailsVpimContacts);
            this.flowLayoutPanelDirectoryLoadDetails.Controls.Add(this.groupLoadDetailsPartitions);
            this.flowLayoutPanelDirectoryLoadDetails.Controls.Add(this.groupLoadDetailsSearchSpaces);
            this.flowLayoutPanelDirectoryLoadDetails.Controls.Add(this.groupLoadDetailsMessages);
            this.flowLayoutPanelDirectoryLoadDetails.Dock = DockStyle.Fill;
            this.flowLayoutPanelDirectoryLoadDetails.FlowDirection = FlowDirection.TopDown;
            this.flowLayoutPanelDirectoryLoadDetails.Location = new Point(3, 27);
            this.flowLayoutPanelDirectoryLoadDetails.Name = "flowLayoutPanelDirectoryLoadDetails";
            this.flowLayoutPanelDirectoryLoadDetails.Size = new Size(612, 652);
            this.flowLayoutPanelDirectoryLoadDetails.TabIndex = 1;
            this.flowLayoutPanelDirectoryLoadDetails.WrapContents = false;
            // 
            // groupLoadDetailsUsers
            // 
            PlaceDetailsGroup(this.groupLoadDetailsUsers, "groupLoadDetailsUsers", "User Directory Load");
            PlaceDetailsField(this.groupLoadDetailsUsers, this.labelDirectoryLoadStatusUsers, "Status:", this.textDirectoryUserStatus, 0, 0);
            PlaceDetailsField(this.groupLoadDetailsUsers, this.labelDirectoryLoadStartTimeUsers, "Start Time:", this.textDirectoryUserStartTime, 1, 0, 2);
            PlaceDetailsField(this.groupLoadDetailsUsers, this.labelDirectoryLoadRunningTimeUsers, "Running Time:", this.textDirectoryUserRunningTime, 0, 1);
            PlaceDetailsField(this.groupLoadDetailsUsers, this.labelDirectoryLoadStatusOpPerHrUsers, "Ops/Hour:", this.textDirectoryUserOperationsPerHour, 1, 1);
            PlaceDetailsField(this.groupLoadDetailsUsers, this.labelDirectoryLoadErrorsUsers, "Errors:", this.textDirectoryUserErrors, 2, 1);
            PlaceDetailsField(this.groupLoadDetailsUsers, this.labelDirectoryLoadCreatesUsers, "Creates:", this.textDirectoryUserCreates, 0, 2);
            PlaceDetailsField(this.groupLoadDetailsUsers, this.labelDirectoryLoadDeletesUsers, "Deletes:", this.textDirectoryUserDeletes, 1, 2);
            PlaceDetailsField(this.groupLoadDetailsUsers, this.labelDirectoryLoadUpdatesUsers, "Updates:", this.textDirectoryUserUpdates, 2, 2);
            PlaceDetailsField(this.groupLoadDetailsUsers, this.labelDirectoryLoadVoiceUpdatesUsers, "Voice Names:", this.textDirectoryUserVoiceNameUpdates, 0, 3);
            PlaceDetailsField(this.groupLoadDetailsUsers, this.labelDirectoryLoadQueueSizeUsers, "Queue Size:", this.textDirectoryUserQueueSize, 1, 3);
            PlaceDetailsField(this.groupLoadDetailsUsers, this.labelDirectoryLoadProfileNameUsers, "Profile:", this.textDirectoryUserProfileName, 2, 3);
            // 
            // groupLoadDetailsLists
            // 
            PlaceDetailsGroup(this.groupLoadDetailsLists, "groupLoadDetailsLists", "List Directory Load");
            PlaceDetailsField(this.groupLoadDetailsLists, this.labelDirectoryLoadStatusLists, "Status:", this.textDirectoryListStatus, 0, 0);
            PlaceDetailsField(this.groupLoadDetailsLists, this.labelDirectoryLoadStartTimeLists, "Start Time:", this.textDirectoryListStartTime, 1, 0, 2);
            PlaceDetailsField(this.groupLoadDetailsLists, this.labelDirectoryLoadRunningTimeLists, "Running Time:", this.textDirectoryListRunningTime, 0, 1);
            PlaceDetailsField(this.groupLoadDetailsLists, this.labelDirectoryLoadStatusOpPerHrLists, "Ops/Hour:", this.textDirectoryListOperationsPerHour, 1, 1);
            PlaceDetailsField(this.groupLoadDetailsLists, this.labelDirectoryLoadErrorsLists, "Errors:", this.textDirectoryListErrors, 2, 1);
            PlaceDetailsField(this.groupLoadDetailsLists, this.labelDirectoryLoadCreatesLists, "Creates:", this.textDirectoryListCreates, 0, 2);
            PlaceDetailsField(this.groupLoadDetailsLists, this.labelDirectoryLoadDeletesLists, "Deletes:", this.textDirectoryListDeletes, 1, 2);
            PlaceDetailsField(this.groupLoadDetailsLists, this.labelDirectoryLoadUpdatesLists, "Updates:", this.textDirectoryListUpdates, 2, 2);
            PlaceDetailsField(this.groupLoadDetailsLists, this.labelDirectoryLoadVoiceUpdatesLists, "Voice Names:", this.textDirectoryListVoiceNameUpdates, 0, 3);
            PlaceDetailsField(this.groupLoadDetailsLists, this.labelDirectoryLoadQueueSizeLists, "Queue Size:", this.textDirectoryListQueueSize, 1, 3);
            PlaceDetailsField(this.groupLoadDetailsLists, this.labelDirectoryLoadProfileNameLists, "Profile:", this.textDirectoryListProfileName, 2, 3);
            // 
            // groupLoadDetailsContacts
            // 
            PlaceDetailsGroup(this.groupLoadDetailsContacts, "groupLoadDetailsContacts", "Contact Directory Load");
            PlaceDetailsField(this.groupLoadDetailsContacts, this.labelDirectoryLoadStatusContacts, "Status:", this.textDirectoryContactStatus, 0, 0);
            PlaceDetailsField(this.groupLoadDetailsContacts, this.labelDirectoryLoadStartTimeContacts, "Start Time:", this.textDirectoryContactStartTime, 1, 0, 2);
            PlaceDetailsField(this.groupLoadDetailsContacts, this.labelDirectoryLoadRunningTimeContacts, "Running Time:", this.textDirectoryContactsRunningTime, 0, 1);
            PlaceDetailsField(this.groupLoadDetailsContacts, this.labelDirectoryLoadStatusOpPerHrContacts, "Ops/Hour:", this.textDirectoryContactOperationsPerHour, 1, 1);
            PlaceDetailsField(this.groupLoadDetailsContacts, this.labelDirectoryLoadErrorsContacts, "Errors:", this.textDirectoryContactErrors, 2, 1);
            PlaceDetailsField(this.groupLoadDetailsContacts, this.labelDirectoryLoadCreatesContacts, "Creates:", this.textDirectoryContactCreates, 0, 2);
            PlaceDetailsField(this.groupLoadDetailsContacts, this.labelDirectoryLoadDeletesContacts, "Deletes:", this.textDirectoryContactDeletes, 1, 2);
            PlaceDetailsField(this.groupLoadDetailsContacts, this.labelDirectoryLoadUpdatesContacts, "Updates:", this.textDirectoryContactUpdates, 2, 2);
            PlaceDetailsField(this.groupLoadDetailsContacts, this.labelDirectoryLoadVoiceUpdatesContacts, "Voice Names:", this.textDirectoryContactVoiceNameUpdates, 0, 3);
            PlaceDetailsField(this.groupLoadDetailsContacts, this.labelDirectoryLoadQueueSizeContacts, "Queue Size:", this.textDirectoryContactQueueSize, 1, 3);
            PlaceDetailsField(this.groupLoadDetailsContacts, this.labelDirectoryLoadProfileNameContacts, "Profile:", this.textDirectoryContactProfileName, 2, 3);
            // 
            // groupLoadDetailsVpimContacts
            // 
            PlaceDetailsGroup(this.groupLoadDetailsVpimContacts, "groupLoadDetailsVpimContacts", "VPIM Contact Directory Load");
            PlaceDetailsField(this.groupLoadDetailsVpimContacts, this.label11, "Status:", this.textDirectoryVpimContactStatus, 0, 0);
            PlaceDetailsField(this.groupLoadDetailsVpimContacts, this.label6, "Start Time:", this.textDirectoryVPIMContactStartTime, 1, 0, 2);
            PlaceDetailsField(this.groupLoadDetailsVpimContacts, this.label3, "Running Time:", this.textDirectoryVPIMContactsRunningTime, 0, 1);
            PlaceDetailsField(this.groupLoadDetailsVpimContacts, this.label10, "Ops/Hour:", this.textDirectoryVPIMContactOperationsPerHour, 1, 1);
            PlaceDetailsField(this.groupLoadDetailsVpimContacts, this.label5, "Errors:", this.textDirectoryVPIMContactErrors, 2, 1);
            PlaceDetailsField(this.groupLoadDetailsVpimContacts, this.label7, "Creates:", this.textDirectoryVPIMContactCreates, 0, 2);
            PlaceDetailsField(this.groupLoadDetailsVpimContacts, this.label8, "Deletes:", this.textDirectoryVPIMContactsDeletes, 1, 2);
            PlaceDetailsField(this.groupLoadDetailsVpimContacts, this.label9, "Updates:", this.textDirectoryVPIMContactUpdates, 2, 2);
            PlaceDetailsField(this.groupLoadDetailsVpimContacts, this.label1, "Voice Names:", this.textDirectoryVPIMContactVoiceNameUpdates, 0, 3);
            PlaceDetailsField(this.groupLoadDetailsVpimContacts, this.label4, "Queue Size:", this.textDirectoryVPIMContactQueueSize, 1, 3);
            PlaceDetailsField(this.groupLoadDetailsVpimContacts, this.label2, "Profile:", this.textDirectoryVPIMContactProfileName, 2, 3);
            // 
            // groupLoadDetailsPartitions
            // 
            PlaceDetailsGroup(this.groupLoadDetailsPartitions, "groupLoadDetailsPartitions", "Partition Directory Load");
            PlaceDetailsField(this.groupLoadDetailsPartitions, this.labelDirectoryLoadStatusPartitions, "Status:", this.textDirectoryPartitionStatus, 0, 0);
            PlaceDetailsField(this.groupLoadDetailsPartitions, this.labelDirectoryLoadStartTimePartitions, "Start Time:", this.textDirectoryPartitionStartTime, 1, 0, 2);
            PlaceDetailsField(this.groupLoadDetailsPartitions, this.labelDirectoryLoadRunningTimePartitions, "Running Time:", this.textDirectoryPartitionRunningTime, 0, 1);
            PlaceDetailsField(this.groupLoadDetailsPartitions, this.labelDirectoryLoadStatusOpPerHrPartitions, "Ops/Hour:", this.textDirectoryPartitionOperationsPerHour, 1, 1);
            PlaceDetailsField(this.groupLoadDetailsPartitions, this.labelDirectoryLoadErrorsPartitions, "Errors:", this.textDirectoryPartitionErrors, 2, 1);
            PlaceDetailsField(this.groupLoadDetailsPartitions, this.labelDirectoryLoadCreatesPartitions, "Creates:", this.textDirectoryPartitionCreates, 0, 2);
            PlaceDetailsField(this.groupLoadDetailsPartitions, this.labelDirectoryLoadDeletesPartitions, "Deletes:", this.textDirectoryPartitionDeletes, 1, 2);
            PlaceDetailsField(this.groupLoadDetailsPartitions, this.labelDirectoryLoadUpdatesPartitions, "Updates:", this.textDirectoryPartitionUpdates, 2, 2);
            PlaceDetailsField(this.groupLoadDetailsPartitions, this.labelDirectoryLoadVoiceUpdatesPartitions, "Voice Names:", this.textDirectoryPartitionVoiceNameUpdates, 0, 3);
            PlaceDetailsField(this.groupLoadDetailsPartitions, this.labelDirectoryLoadQueueSizePartitions, "Queue Size:", this.textDirectoryPartitionQueueSize, 1, 3);
            PlaceDetailsField(this.groupLoadDetailsPartitions, this.labelDirectoryLoadProfileNamePartitions, "Profile:", this.textDirectoryPartitionProfileName, 2, 3);
            // 
            // groupLoadDetailsSearchSpaces
            // 
            PlaceDetailsGroup(this.groupLoadDetailsSearchSpaces, "groupLoadDetailsSearchSpaces", "Search Space Directory Load");
            PlaceDetailsField(this.groupLoadDetailsSearchSpaces, this.labelDirectoryLoadStatusSearchSpaces, "Status:", this.textDirectorySearchSpaceStatus, 0, 0);
            PlaceDetailsField(this.groupLoadDetailsSearchSpaces, this.labelDirectoryLoadStartTimeSearchSpaces, "Start Time:", this.textDirectorySearchSpaceStartTime, 1, 0, 2);
            PlaceDetailsField(this.groupLoadDetailsSearchSpaces, this.labelDirectoryLoadRunningTimeSearchSpaces, "Running Time:", this.textDirectorySearchSpaceRunningTime, 0, 1);
            PlaceDetailsField(this.groupLoadDetailsSearchSpaces, this.labelDirectoryLoadStatusOpPerHrSearchSpaces, "Ops/Hour:", this.textDirectorySearchSpaceOperationsPerHour, 1, 1);
            PlaceDetailsField(this.groupLoadDetailsSearchSpaces, this.labelDirectoryLoadErrorsSearchSpaces, "Errors:", this.textDirectorySearchSpaceErrors, 2, 1);
            PlaceDetailsField(this.groupLoadDetailsSearchSpaces, this.labelDirectoryLoadCreatesSearchSpaces, "Creates:", this.textDirectorySearchSpaceCreates, 0, 2);
            PlaceDetailsField(this.groupLoadDetailsSearchSpaces, this.labelDirectoryLoadDeletesSearchSpaces, "Deletes:", this.textDirectorySearchSpaceDeletes, 1, 2);
            PlaceDetailsField(this.groupLoadDetailsSearchSpaces, this.labelDirectoryLoadUpdatesSearchSpaces, "Updates:", this.textDirectorySearchSpaceUpdates, 2, 2);
            PlaceDetailsField(this.groupLoadDetailsSearchSpaces, this.labelDirectoryLoadVoiceUpdatesSearchSpaces, "Voice Names:", this.textDirectorySearchSpaceVoiceNameUpdates, 0, 3);
            PlaceDetailsField(this.groupLoadDetailsSearchSpaces, this.labelDirectoryLoadQueueSizeSearchSpaces, "Queue Size:", this.textDirectorySearchSpaceQueueSize, 1, 3);
            PlaceDetailsField(this.groupLoadDetailsSearchSpaces, this.labelDirectoryLoadProfileNameSearchSpaces, "Profile:", this.textDirectorySearchSpaceProfileName, 2, 3);
            // 
            // groupLoadDetailsMessages
            // 
            PlaceDetailsGroup(this.groupLoadDetailsMessages, "groupLoadDetailsMessages", "Message Load");
            PlaceDetailsField(this.groupLoadDetailsMessages, this.labelMessageLoadStatus, "Status:", this.textMessageLoadStatus, 0, 0);
            PlaceDetailsField(this.groupLoadDetailsMessages, this.labelMessageLoadStartTime, "Start Time:", this.textMessageLoadStartTime, 1, 0, 2);
            PlaceDetailsField(this.groupLoadDetailsMessages, this.labelMessageLoadRunningTime, "Running Time:", this.textMessageLoadRunningTime, 0, 1);
            PlaceDetailsField(this.groupLoadDetailsMessages, this.labelMessageLoadOperationsPerHr, "Ops/Hour:", this.textMessageLoadOperationsPerHour, 1, 1);
            PlaceDetailsField(this.groupLoadDetailsMessages, this.labelMessageLoadErrors, "Errors:", this.textMessageLoadErrors, 2, 1);
            PlaceDetailsField(this.groupLoadDetailsMessages, this.labelMessageLoadUserSmallSent, "User Small:", this.textMessageLoadUserSmallSent, 0, 2);
            PlaceDetailsField(this.groupLoadDetailsMessages, this.labelMessageLoadUserLargeSent, "User Large:", this.textMessageLoadUserLargeSent, 1, 2);
            PlaceDetailsField(this.groupLoadDetailsMessages, this.labelMessageLoadQueueSize, "Queue Size:", this.textMessageLoadQueueSize, 2, 2);
            PlaceDetailsField(this.groupLoadDetailsMessages, this.labelMessageLoadListSmallSent, "List Small:", this.textMessageLoadListSmallSent, 0, 3);
            PlaceDetailsField(this.groupLoadDetailsMessages, this.labelMessageLoadListLargeSent, "List Large:", this.textMessageLoadListLargeSent, 1, 3);
            PlaceDetailsField(this.groupLoadDetailsMessages, this.labelMessageLoadProfileName, "Profile:", this.textMessageLoadProfileName, 2, 3);
            // 
            // tabProfiles
            // 
            this.tabProfiles.AutoScroll = true;
            this.tabProfiles.Location = new Point(4, 22);
            this.tabProfiles.Name = "tabProfiles";
            this.tabProfiles.Padding = new Padding(3);
            this.tabProfiles.Size = new Size(618, 682);
            this.tabProfiles.TabIndex = 1;
            this.tabProfiles.Text = "Profiles";
            this.tabProfiles.UseVisualStyleBackColor = true;
            // 
            // labelPeakScheduleProfiles
            // 
            this.labelPeakScheduleProfiles.AutoSize = true;
            this.labelPeakScheduleProfiles.Font = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Bold);
            this.labelPeakScheduleProfiles.Location = new Point(10, 12);
            this.labelPeakScheduleProfiles.Name = "labelPeakScheduleProfiles";
            this.labelPeakScheduleProfiles.Text = "Peak Schedule Profiles";
            this.tabProfiles.Controls.Add(this.labelPeakScheduleProfiles);
            // 
            // peak profile rows
            // 
            PlaceProfileRow(this.tabProfiles, this.labelUserLoadProfile, "User Profile:", this.comboUserProfile, this.buttonAddNewUserProfile, this.buttonEditUserProfile, this.buttonDeleteUserProfile, 36);
            PlaceProfileRow(this.tabProfiles, this.labelListLoadProfile, "List Profile:", this.comboListProfile, this.buttonAddNewListProfile, this.buttonEditListProfile, this.buttonDeleteListProfile, 66);
            PlaceProfileRow(this.tabProfiles, this.labelContactLoadProfile, "Contact Profile:", this.comboContactProfile, this.buttonAddNewContactProfile, this.buttonEditContactProfile, this.buttonDeleteContactProfile, 96);
            PlaceProfileRow(this.tabProfiles, this.labelVpimContactLoadProfile, "VPIM Contact Profile:", this.comboVpimContactProfile, this.buttonAddNewVpimContactProfile, this.buttonEditVpimContactProfile, this.buttonDeleteVpimContactProfile, 126);
            PlaceProfileRow(this.tabProfiles, this.labelPartitionLoadProfile, "Partition Profile:", this.comboPartitionProfile, this.buttonAddNewPartitionProfile, this.buttonEditPartitionProfile, this.buttonDeletePartitionProfile, 156);
            PlaceProfileRow(this.tabProfiles, this.labelSearchSpaceProfile, "Search Space Profile:", this.comboSearchSpaceProfile, this.buttonAddNewSearchSpaceProfile, this.buttonEditSearchSpaceProfile, this.buttonDeleteSearchSpaceProfile, 186);
            PlaceProfileRow(this.tabProfiles, this.labelMessageLoadProfile, "Message Profile:", this.comboMessageProfile, this.buttonAddNewMessageProfile, this.buttonEditMessageProfile, this.buttonDeleteMessageProfile, 216);
            this.comboUserProfile.SelectedIndexChanged += new EventHandler(this.ComboUserProfile_SelectedIndexChanged);
            this.comboListProfile.SelectedIndexChanged += new EventHandler(this.ComboListProfile_SelectedIndexChanged);
            this.comboContactProfile.SelectedIndexChanged += new EventHandler(this.ComboContactProfile_SelectedIndexChanged);
            this.comboVpimContactProfile.SelectedIndexChanged += new EventHandler(this.ComboVpimContactProfile_SelectedIndexChanged);
            this.comboPartitionProfile.SelectedIndexChanged += new EventHandler(this.ComboPartitionProfile_SelectedIndexChanged);
            this.comboSearchSpaceProfile.SelectedIndexChanged += new EventHandler(this.ComboSearchSpaceProfile_SelectedIndexChanged);
            this.comboMessageProfile.SelectedIndexChanged += new EventHandler(this.ComboMessageProfile_SelectedIndexChanged);
            this.buttonAddNewUserProfile.Click += new EventHandler(this.ButtonAddNewUserProfile_Click);
            this.buttonAddNewListProfile.Click += new EventHandler(this.ButtonAddNewListProfile_Click);
            this.buttonAddNewContactProfile.Click += new EventHandler(this.ButtonAddNewContactProfile_Click);
            this.buttonAddNewVpimContactProfile.Click += new EventHandler(this.ButtonAddNewVpimContactProfile_Click);
            this.buttonAddNewPartitionProfile.Click += new EventHandler(this.ButtonAddNewPartitionProfile_Click);
            this.buttonAddNewSearchSpaceProfile.Click += new EventHandler(this.ButtonAddNewSearchSpaceProfile_Click);
            this.buttonAddNewMessageProfile.Click += new EventHandler(this.ButtonAddNewMessageProfile_Click);
            this.buttonEditUserProfile.Click += new EventHandler(this.ButtonEditUserProfile_Click);
            this.buttonEditListProfile.Click += new EventHandler(this.ButtonEditListProfile_Click);
            this.buttonEditContactProfile.Click += new EventHandler(this.ButtonEditContactProfile_Click);
            this.buttonEditVpimContactProfile.Click += new EventHandler(this.ButtonEditVpimContactProfile_Click);
            this.buttonEditPartitionProfile.Click += new EventHandler(this.ButtonEditPartitionProfile_Click);
            this.buttonEditSearchSpaceProfile.Click += new EventHandler(this.ButtonEditSearchSpaceProfile_Click);
            this.buttonEditMessageProfile.Click += new EventHandler(this.ButtonEditMessageProfile_Click);
            this.buttonDeleteUserProfile.Click += new EventHandler(this.ButtonDeleteUserProfile_Click);
            this.buttonDeleteListProfile.Click += new EventHandler(this.ButtonDeleteListProfile_Click);
            this.buttonDeleteContactProfile.Click += new EventHandler(this.ButtonDeleteContactProfile_Click);
            this.buttonDeleteVpimContactProfile.Click += new EventHandler(this.ButtonDeleteVpimContactProfile_Click);
            this.buttonDeletePartitionProfile.Click += new EventHandler(this.ButtonDeletePartitionProfile_Click);
            this.buttonDeleteSearchSpaceProfile.Click += new EventHandler(this.ButtonDeleteSearchSpaceProfile_Click);
            this.buttonDeleteMessageProfile.Click += new EventHandler(this.ButtonDeleteMessageProfile_Click);
            // 
            // checkUseOffPeakSchedules
            // 
            this.checkUseOffPeakSchedules.AutoSize = true;
            this.checkUseOffPeakSchedules.Location = new Point(12, 262);
            this.checkUseOffPeakSchedules.Name = "checkUseOffPeakSchedules";
            this.checkUseOffPeakSchedules.Text = "Use off-peak profiles from";
            this.checkUseOffPeakSchedules.UseVisualStyleBackColor = true;
            this.checkUseOffPeakSchedules.CheckedChanged += new EventHandler(this.checkUseOffPeakSchedules_CheckedChanged);
            this.tabProfiles.Controls.Add(this.checkUseOffPeakSchedules);
            // 
            // timeOffPeakStart
            // 
            this.timeOffPeakStart.Format = DateTimePickerFormat.Time;
            this.timeOffPeakStart.Location = new Point(205, 260);
            this.timeOffPeakStart.Name = "timeOffPeakStart";
            this.timeOffPeakStart.ShowUpDown = true;
            this.timeOffPeakStart.Size = new Size(110, 20);
            this.timeOffPeakStart.ValueChanged += new EventHandler(this.timeOffPeak_ValueChanged);
            this.tabProfiles.Controls.Add(this.timeOffPeakStart);
            // 
            // label21
            // 
            this.label21.AutoSize = true;
            this.label21.Location = new Point(324, 264);
            this.label21.Name = "label21";
            this.label21.Text = "to";
            this.tabProfiles.Controls.Add(this.label21);
            // 
            // timeOffPeakEnd
            // 
            this.timeOffPeakEnd.Format = DateTimePickerFormat.Time;
            this.timeOffPeakEnd.Location = new Point(350, 260);
            this.timeOffPeakEnd.Name = "timeOffPeakEnd";
            this.timeOffPeakEnd.ShowUpDown = true;
            this.timeOffPeakEnd.Size = new Size(110, 20);
            // Either time changing marks the settings as unsaved, so both share one handler.
            this.timeOffPeakEnd.ValueChanged += new EventHandler(this.timeOffPeak_ValueChanged);
            this.tabProfiles.Controls.Add(this.timeOffPeakEnd);
            // 
            // labelOffPeakScheduleProfiles
            // 
            this.labelOffPeakScheduleProfiles.AutoSize = true;
            this.labelOffPeakScheduleProfiles.Font = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Bold);
            this.labelOffPeakScheduleProfiles.Location = new Point(10, 298);
            this.labelOffPeakScheduleProfiles.Name = "labelOffPeakScheduleProfiles";
            this.labelOffPeakScheduleProfiles.Text = "Off-Peak Schedule Profiles";
            this.tabProfiles.Controls.Add(this.labelOffPeakScheduleProfiles);
            // 
            // off-peak profile rows
            // 
            PlaceProfileRow(this.tabProfiles, this.labelUserOffPeakLoadProfile, "User Profile:", this.comboOffPeakUserProfile, this.buttonAddNewUserOffPeakProfile, this.buttonEditUserOffPeakProfile, this.buttonDeleteUserOffPeakProfile, 322);
            PlaceProfileRow(this.tabProfiles, this.labelListOffPeakLoadProfile, "List Profile:", this.comboOffPeakListProfile, this.buttonAddNewListOffPeakProfile, this.buttonEditListOffPeakProfile, this.buttonDeleteListOffPeakProfile, 352);
            PlaceProfileRow(this.tabProfiles, this.labelContactOffPeakLoadProfile, "Contact Profile:", this.comboOffPeakContactProfile, this.buttonAddNewContactOffPeakProfile, this.buttonEditContactOffPeakProfile, this.buttonDeleteContactOffPeakProfile, 382);
            PlaceProfileRow(this.tabProfiles, this.labelVpimContactOffPeakLoadProfile, "VPIM Contact Profile:", this.comboOffPeakVpimContactProfile, this.buttonAddNewVpimContactOffPeakProfile, this.buttonEditVpimContactOffPeakProfile, this.buttonDeleteVpimContactOffPeakProfile, 412);
            PlaceProfileRow(this.tabProfiles, this.labelPartitionOffPeakLoadProfile, "Partition Profile:", this.comboOffPeakPartitionProfile, this.buttonAddNewPartitionOffPeakProfile, this.buttonEditPartitionOffPeakProfile, this.buttonDeletePartitionOffPeakProfile, 442);
            PlaceProfileRow(this.tabProfiles, this.labelSearchSpaceOffPeakProfile, "Search Space Profile:", this.comboOffPeakSearchSpaceProfile, this.buttonAddNewSearchSpaceOffPeakProfile, this.buttonEditSearchSpaceOffPeakProfile, this.buttonDeleteSearchSpaceOffPeakProfile, 472);
            PlaceProfileRow(this.tabProfiles, this.labelMessageOffPeakLoadProfile, "Message Profile:", this.comboOffPeakMessageProfile, this.buttonAddNewMessageOffPeakProfile, this.buttonEditMessageOffPeakProfile, this.buttonDeleteMessageOffPeakProfile, 502);
            this.comboOffPeakUserProfile.SelectedIndexChanged += new EventHandler(this.comboOffPeakUserProfile_SelectedIndexChanged);
            this.comboOffPeakListProfile.SelectedIndexChanged += new EventHandler(this.comboOffPeakListProfile_SelectedIndexChanged);
            this.comboOffPeakContactProfile.SelectedIndexChanged += new EventHandler(this.comboOffPeakContactProfile_SelectedIndexChanged);
            this.comboOffPeakVpimContactProfile.SelectedIndexChanged += new EventHandler(this.comboOffPeakVpimContactProfile_SelectedIndexChanged);
            this.comboOffPeakPartitionProfile.SelectedIndexChanged += new EventHandler(this.comboOffPeakPartitionProfile_SelectedIndexChanged);
            this.comboOffPeakSearchSpaceProfile.SelectedIndexChanged += new EventHandler(this.comboOffPeakSearchSpaceProfile_SelectedIndexChanged);
            this.comboOffPeakMessageProfile.SelectedIndexChanged += new EventHandler(this.comboOffPeakMessageProfile_SelectedIndexChanged);
            this.buttonAddNewUserOffPeakProfile.Click += new EventHandler(this.buttonAddNewUserOffPeakProfile_Click);
            this.buttonAddNewListOffPeakProfile.Click += new EventHandler(this.buttonAddNewListOffPeakProfile_Click);
            this.buttonAddNewContactOffPeakProfile.Click += new EventHandler(this.buttonAddNewContactOffPeakProfile_Click);
            this.buttonAddNewVpimContactOffPeakProfile.Click += new EventHandler(this.buttonAddNewVpimContactOffPeakProfile_Click);
            this.buttonAddNewPartitionOffPeakProfile.Click += new EventHandler(this.buttonAddNewPartitionOffPeakProfile_Click);
            this.buttonAddNewSearchSpaceOffPeakProfile.Click += new EventHandler(this.buttonAddNewSearchSpaceOffPeakProfile_Click);
            this.buttonAddNewMessageOffPeakProfile.Click += new EventHandler(this.buttonAddNewMessageOffPeakProfile_Click);
            this.buttonEditUserOffPeakProfile.Click += new EventHandler(this.buttonEditUserOffPeakProfile_Click);
            this.buttonEditListOffPeakProfile.Click += new EventHandler(this.buttonEditListOffPeakProfile_Click);
            this.buttonEditContactOffPeakProfile.Click += new EventHandler(this.buttonEditContactOffPeakProfile_Click);
            this.buttonEditVpimContactOffPeakProfile.Click += new EventHandler(this.buttonEditVpimContactOffPeakProfile_Click);
            this.buttonEditPartitionOffPeakProfile.Click += new EventHandler(this.buttonEditPartitionOffPeakProfile_Click);
            this.buttonEditSearchSpaceOffPeakProfile.Click += new EventHandler(this.buttonEditSearchSpaceOffPeakProfile_Click);
            this.buttonEditMessageOffPeakProfile.Click += new EventHandler(this.buttonEditMessageOffPeakProfile_Click);
            this.buttonDeleteUserOffPeakProfile.Click += new EventHandler(this.buttonDeleteUserOffPeakProfile_Click);
            this.buttonDeleteListOffPeakProfile.Click += new EventHandler(this.buttonDeleteListOffPeakProfile_Click);
            this.buttonDeleteContactOffPeakProfile.Click += new EventHandler(this.buttonDeleteContactOffPeakProfile_Click);
            this.buttonDeleteVpimContactOffPeakProfile.Click += new EventHandler(this.buttonDeleteVpimContactOffPeakProfile_Click);
            this.buttonDeletePartitionOffPeakProfile.Click += new EventHandler(this.buttonDeletePartitionOffPeakProfile_Click);
            this.buttonDeleteSearchSpaceOffPeakProfile.Click += new EventHandler(this.buttonDeleteSearchSpaceOffPeakProfile_Click);
            this.buttonDeleteMessageOffPeakProfile.Click += new EventHandler(this.buttonDeleteMessageOffPeakProfile_Click);
            // 
            // profile selection changes
            // 
            // Any profile selection marks the settings as unsaved, so every combo shares one
            // handler.
            foreach (ComboBox combo in new[] {
                this.comboUserProfile, this.comboListProfile, this.comboContactProfile, this.comboVpimContactProfile,
                this.comboPartitionProfile, this.comboSearchSpaceProfile, this.comboMessageProfile,
                this.comboOffPeakUserProfile, this.comboOffPeakListProfile, this.comboOffPeakContactProfile,
                this.comboOffPeakVpimContactProfile, this.comboOffPeakPartitionProfile,
                this.comboOffPeakSearchSpaceProfile, this.comboOffPeakMessageProfile })
                combo.SelectedValueChanged += new EventHandler(this.comboProfile_SelectedValueChanged);
            // 
            // buttonSaveSettings
            // 
            // Starts disabled: it is enabled by the first unsaved change.
            this.buttonSaveSettings.Enabled = false;
            this.buttonSaveSettings.Location = new Point(465, 540);
            this.buttonSaveSettings.Name = "buttonSaveSettings";
            this.buttonSaveSettings.Size = new Size(110, 30);
            this.buttonSaveSettings.Text = "Save Settings";
            this.buttonSaveSettings.UseVisualStyleBackColor = true;
            this.buttonSaveSettings.Click += new EventHandler(this.buttonSaveSettings_Click);
            this.tabProfiles.Controls.Add(this.buttonSaveSettings);
            // 
            // timerDetailsUpdate
            // 
            this.timerDetailsUpdate.Enabled = true;
            this.timerDetailsUpdate.Interval = 1000;
            this.timerDetailsUpdate.Tick += new EventHandler(this.TimerDetailsUpdate_Tick);
            // 
            // timerCheckForRunningTests
            // 
            this.timerCheckForRunningTests.Enabled = true;
            this.timerCheckForRunningTests.Interval = 5000;
            this.timerCheckForRunningTests.Tick += new EventHandler(this.TimerCheckForRunningTests_Tick);
            // 
            // timerGridDataUpdate
            // 
            this.timerGridDataUpdate.Enabled = true;
            this.timerGridDataUpdate.Interval = 2000;
            this.timerGridDataUpdate.Tick += new EventHandler(this.TimerGridDataUpdate_Tick);
            // 
            // timerLargeDbOperations
            // 
            this.timerLargeDbOperations.Enabled = true;
            this.timerLargeDbOperations.Interval = 3600000;
            this.timerLargeDbOperations.Tick += new EventHandler(this.TimerLargeDbOperations_Tick);
            // 
            // timerTakeReportSnapshot
            // 
            this.timerTakeReportSnapshot.Enabled = true;
            this.timerTakeReportSnapshot.Interval = 300000;
            this.timerTakeReportSnapshot.Tick += new EventHandler(this.TimerTakeReportSnapshot_Tick);
            // 
            // timerTakePerformanceSnapshot
            // 
            this.timerTakePerformanceSnapshot.Interval = 300000;
            this.timerTakePerformanceSnapshot.Tick += new EventHandler(this.TimerTakePerformanceSnapshot_Tick);
            // 
            // FormMain
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new Size(1250, 780);
            this.Controls.Add(this.splitContainerMain);
            this.Controls.Add(this.panelButtons);
            this.Controls.Add(this.menuStripMain);
            this.MainMenuStrip = this.menuStripMain;
            this.MinimumSize = new Size(900, 600);
            this.Name = "FormMain";
            this.Text = "Connection Networking Traffic Generator";
            this.FormClosed += new FormClosedEventHandler(this.FormMain_FormClosed);
            this.Load += new EventHandler(this.FormMain_Load);
            this.Shown += new EventHandler(this.FormMain_Shown);
            this.menuStripMain.ResumeLayout(false);
            this.menuStripMain.PerformLayout();
            this.splitContainerMain.Panel1.ResumeLayout(false);
            this.splitContainerMain.Panel2.ResumeLayout(false);
            ((ISupportInitialize)(this.splitContainerMain)).EndInit();
            this.splitContainerMain.ResumeLayout(false);
            this.panelButtons.ResumeLayout(false);
            ((ISupportInitialize)(this.gridNodes)).EndInit();
            this.tabControlMain.ResumeLayout(false);
            this.tabDirectoryLoadDetails.ResumeLayout(false);
            this.flowLayoutPanelDirectoryLoadDetails.ResumeLayout(false);
            this.tabProfiles.ResumeLayout(false);
            this.tabProfiles.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        /// <summary>
        /// Names a load details group and sizes it to hold four rows of fields.
        /// </summary>
        private static void PlaceDetailsGroup(GroupBox pGroup, string pName, string pText)
        {
            pGroup.Name = pName;
            pGroup.Text = pText;
            pGroup.Size = new Size(580, 132);
        }

        /// <summary>
        /// Places one read-only value and its caption in a load details group. The group is a grid
        /// of three columns and four rows; pSpan widens the value box over further columns.
        /// </summary>
        private static void PlaceDetailsField(GroupBox pGroup, Label pLabel, string pCaption, TextBox pTextBox,
            int pColumn, int pRow, int pSpan = 1)
        {
            int left = 6 + pColumn * 190;
            int top = 20 + pRow * 27;
            pLabel.Location = new Point(left, top);
            pLabel.Size = new Size(88, 21);
            pLabel.Text = pCaption;
            pLabel.TextAlign = ContentAlignment.MiddleRight;
            pTextBox.Location = new Point(left + 90, top);
            pTextBox.Size = new Size(94 + (pSpan - 1) * 190, 20);
            pTextBox.ReadOnly = true;
            pTextBox.TabStop = false;
            pGroup.Controls.Add(pLabel);
            pGroup.Controls.Add(pTextBox);
        }

        /// <summary>
        /// Places one profile row at pTop: caption, drop-down list of profile names, and the Add,
        /// Edit and Delete buttons. Edit and Delete start disabled until a profile is selected.
        /// </summary>
        private static void PlaceProfileRow(Control pParent, Label pLabel, string pCaption, ComboBox pCombo,
            Button pAdd, Button pEdit, Button pDelete, int pTop)
        {
            pLabel.Location = new Point(10, pTop);
            pLabel.Size = new Size(135, 21);
            pLabel.Text = pCaption;
            pLabel.TextAlign = ContentAlignment.MiddleRight;
            pCombo.DropDownStyle = ComboBoxStyle.DropDownList;
            pCombo.Location = new Point(150, pTop);
            pCombo.Size = new Size(225, 21);
            pAdd.Location = new Point(385, pTop - 1);
            pAdd.Size = new Size(60, 24);
            pAdd.Text = "Add";
            pEdit.Enabled = false;
            pEdit.Location = new Point(450, pTop - 1);
            pEdit.Size = new Size(60, 24);
            pEdit.Text = "Edit";
            pDelete.Enabled = false;
            pDelete.Location = new Point(515, pTop - 1);
            pDelete.Size = new Size(60, 24);
            pDelete.Text = "Delete";
            pParent.Controls.AddRange(new Control[] { pLabel, pCombo, pAdd, pEdit, pDelete });
        }

        #endregion
    }
}
