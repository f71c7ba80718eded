/*
 * Shows past jobs stored in a SQLite database: an upper grid lists job history rows and a lower
 * grid shows per-engine statistics for whichever job is current. On load, the history table is
 * fetched and bound. Each selection change reads the bound row, enables or disables the action
 * buttons, shows the runtime and reloads the statistics grid for that JobId. The export buttons
 * query the JobHistory, profile and JobStats tables into a JobView object, serialize it to XML or
 * JSON beside the current log file, and offer to open the result. The menu can refresh the grids
 * while keeping the selected job, or delete stored history except rows that belong to
 * FormMain.Default.CurrentJobId.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Web.Script.Serialization;
using System.Windows.Forms;
using System.Xml.Serialization;
using Calranex.Utility;
using Logger=Calranex.Utility.Logger;

namespace ConnectionNetworkingTrafficGenerator
{
    public class FormJobView : Form
    {
        #region Private Members

        /// <summary>
        /// Handlers read the selected job from the current grid row's bound row, so a sorted grid
        /// still gives the highlighted job.
        /// </summary>
        private DataTable _jobHistoryTable;
        /// <summary>
        /// Statistics rows for the job selected most recently, bound to gridJobStats. Each call to
        /// LoadJobStats replaces it.
        /// </summary>
        private DataTable _jobStatsTable;

        #endregion

        #region Constructor Methods

        /// <summary>
        /// All layout and event wiring comes from InitializeComponent. No data is read until the
        /// Load event fires.
        /// </summary>
        public FormJobView()
        {
            InitializeComponent();
        }

        #endregion

        #region Private Data Methods

        /// <summary>
        /// If the history fetch fails, neither grid is touched and both keep what they showed
        /// before. Any exception while binding or restyling is logged and the form stays open.
        /// </summary>
        private void LoadJobsData()
        {
            if (SqliteDatabaseFunctions.GetJobHistoryTable(out _jobHistoryTable))
            {
                try
                {
                    //blank out job stats
                    gridJobStats.DataSource = null;
                    // Clearing the stats grid first stops it from showing statistics for a job
                    // from the previous table while the new history is bound.
                    gridJobStats.CurrentCell = null;
                    gridJobStats.Refresh();
                    //load job history view
                    gridJobHistory.DataSource = _jobHistoryTable;
                    // This runs after binding because it looks up columns by name. If a named
                    // column is absent, the lookup returns null, the property access throws, and
                    // the catch below logs it.
                    UpdateDisplayGridJobHistory();
                }
                catch (Exception e)
                {
                    Logger.Log("(error) binding data to grid in LoadJobsData:" + e, true, true, false, false, true);
                }
            }
        }

        /// <summary>
        /// pJobId comes from the JobId column of the selected history row. On a failed fetch the
        /// grid is not rebound, so it keeps its previous statistics.
        /// </summary>
        private void LoadJobStats(string pJobId)
        {
            if (SqliteDatabaseFunctions.GetJobStatsTable(pJobId, out _jobStatsTable))
            {
                try
                {
                    //load job details view
                    gridJobStats.DataSource = _jobStatsTable;
                    UpdateDisplayGridJobStats();
                }
                catch (Exception e)
                {
                    Logger.Log("(error) binding data to grid in LoadJobStats:" + e, true, true, false, false, true);
                }
            }
        }

        #endregion

        #region Private Grid Methods

        /// <summary>
        /// JobId and LogFilePath are hidden but stay in the bound table, because the handlers read
        /// them from the current row's DataRow.
        /// </summary>
        private void UpdateDisplayGridJobHistory()
        {
            //handle columns not auto scaling
            gridJobHistory.Columns["StartTime"].HeaderText = "Start Time";
            gridJobHistory.Columns["EndTime"].HeaderText = "End Time";
            gridJobHistory.Columns["JobId"].Visible = false;
            gridJobHistory.Columns["LogFilePath"].Visible = false;

            gridJobHistory.ForceResize();
        }

        /// <summary>
        /// Renames, hides and reorders the statistics columns by name, so it must run after
        /// gridJobStats has been bound to a table that contains every one of these columns.
        /// </summary>
        private void UpdateDisplayGridJobStats()
        {
            //handle columns not auto scaling
            gridJobStats.Columns["CreateErrors"].HeaderText = "Create Errors";
            gridJobStats.Columns["DeleteErrors"].HeaderText = "Delete Errors";
            gridJobStats.Columns["EditErrors"].HeaderText = "Edit Errors";
            gridJobStats.Columns["TrafficEngineName"].HeaderText = "Engine Name";
            gridJobStats.Columns["TargetServerName"].HeaderText = "Server Name";            

            gridJobStats.Columns["JobId"].Visible = false;
            gridJobStats.Columns["TargetLocationObjectId"].Visible = false;
            gridJobStats.Columns["TrafficEngineType"].Visible = false;

            // DisplayIndex changes only the on-screen order, moving the engine name to the far
            // left. The column keeps its position in the table and in Columns.
            gridJobStats.Columns["TrafficEngineName"].DisplayIndex = 0;
            
            gridJobStats.ForceResize();
        }

        #endregion

        #region Event Handling

        /// <summary>
        /// Loading data here rather than in the constructor means the grids already exist and have
        /// handles when DataSource is set.
        /// </summary>
        private void FormJobView_Load(object sender, EventArgs e)
        {
            LoadJobsData();
        }

        private void buttonExit_Click(object sender, EventArgs e)
        {
            Close();
        }

        /// <summary>
        /// Checks run in order: nothing selected, then no path stored for the job, then no file at
        /// that path. Only then is the file opened. If the desktop open throws for any reason, it
        /// falls back to Notepad with the same path.
        /// </summary>
        private void buttonShowJobLog_Click(object sender, EventArgs e)
        {
            if (gridJobHistory.DataSource == null ||
                gridJobHistory.CurrentRow == null)
            {
                return;
            }

            string logFile = ((DataRowView)gridJobHistory.CurrentRow.DataBoundItem).Row["LogFilePath"].ToString();

            if (String.IsNullOrEmpty(logFile))
            {
                MessageBox.Show("No log file found in database for that job");
                return;
            }

            if (!File.Exists(logFile))
            {
                MessageBox.Show("Log file not found on hard drive:" +
                                logFile);
                return;
            }

            try
            {
                GlobalItems.OpenWithDesktop(logFile);
            }
            catch
            {
                // ReSharper disable RedundantStringFormatCall
                Process.Start(@"notepad.exe", logFile);
                // ReSharper restore RedundantStringFormatCall
            }
        }

        /// <summary>
        /// This also runs when a grid is rebound or cleared, not only on user clicks. The guard
        /// puts the panel into its empty state, with the runtime blank and all four buttons
        /// disabled, whenever there is no table, no rows or no current row.
        /// </summary>
        private void gridJobHistory_SelectionChanged(object sender, EventArgs e)
        {
            if (_jobHistoryTable == null ||
                _jobHistoryTable.Rows.Count == 0 ||
                gridJobHistory.CurrentRow == null)
            {
                textJobHistoryTotalRuntime.Text = "";
                buttonShowJobLog.Enabled = false;
                buttonExportToXml.Enabled = false;
                buttonExportToJson.Enabled = false;
                buttonShowChart.Enabled = false;
                return;
            }
            
            DataRow dr;

            try
            {
                // Throws when the current row is bound to no table row.
                dr = ((DataRowView)gridJobHistory.CurrentRow.DataBoundItem).Row;
            }
            catch
            {
                //possibly because no cell is selected, nothing left to do
                textJobHistoryTotalRuntime.Text = "";
                buttonShowJobLog.Enabled = false;
                buttonExportToXml.Enabled = false;
                buttonExportToJson.Enabled = false;
                buttonShowChart.Enabled = false;
                return;
            }

            // The View Log button depends on the file existing at the moment of selection. If the
            // file is deleted later, it is caught again by the click handler's own File.Exists
            // check.
            string logFile = dr["LogFilePath"].ToString();
            if (String.IsNullOrEmpty(logFile) ||
                !File.Exists(logFile))
            {
                buttonShowJobLog.Enabled = false;
            }
            else
            {
                buttonShowJobLog.Enabled = true;
            }

            buttonExportToXml.Enabled = true;
            buttonExportToJson.Enabled = true;
            buttonShowChart.Enabled = true;
            
            // The runtime box is cleared before parsing so a job with an unparseable time never
            // shows the previous job's runtime.
            textJobHistoryTotalRuntime.Text = "";

            //Job history run time...

            DateTime startTime;
            DateTime endTime;
            // Both times must parse. A running job with a blank EndTime leaves the box empty.
            // Example: StartTime 10:00:00 and EndTime 11:30:15 on the same day give the TimeSpan
            // text "01:30:15". Spans over a day gain a day prefix, such as "1.02:00:00".
            if (DateTime.TryParse(dr["StartTime"].ToString(),out startTime) &&
                DateTime.TryParse(dr["EndTime"].ToString(), out endTime))
            {
                textJobHistoryTotalRuntime.Text = (endTime - startTime).ToString();
            }

            // Statistics are queried again on every selection change, so the lower grid always
            // matches the current history row.
            LoadJobStats(dr["JobId"].ToString());
        }

        /// <summary>
        /// Remembers the JobId of the single selected row, reloads both tables, then looks for that
        /// JobId among the new rows. The JobId cell can be read even though its column is hidden.
        /// </summary>
        private void refreshToolStripMenuItem_Click(object sender, EventArgs e)
        {
            string currentJobId = "";
            if (gridJobHistory.SelectedRows.Count == 1)
            {
                currentJobId = gridJobHistory.SelectedRows[0].Cells["JobId"].Value.ToString();
            }
            LoadJobsData();
            if (String.IsNullOrEmpty(currentJobId))
            {
                return;
            }
            foreach (DataGridViewRow row in gridJobHistory.Rows)
            {
                if (row.Cells["JobId"].Value.ToString().Equals(currentJobId))
                {
                    row.Selected = true;
                    gridJobHistory.CurrentCell = row.Cells[0];
                    // Calling the handler directly reloads the statistics and button states for
                    // the restored row whether or not the grid raised SelectionChanged itself.
                    gridJobHistory_SelectionChanged(this, new EventArgs());
                    return;
                }
            }
        }

        /// <summary>
        /// Every JobPerformance row is deleted except those whose JobId equals
        /// FormMain.Default.CurrentJobId, so the job that owns the current id keeps its data.
        /// Neither grid is reloaded here.
        /// </summary>
        private void clearPerformanceHistoryToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (MessageBox.Show("Are you sure you want to delete all performance history data?",
                                "Confirm Delete",
                                MessageBoxButtons.YesNo,
                                MessageBoxIcon.Question) == DialogResult.No)
            {
                return;
            }

            var query = string.Format("DELETE FROM JobPerformance WHERE JobId <> '{0}'",
                                      FormMain.Default.CurrentJobId);
            SettingsSqliteDatabaseFunctions.ExecuteNonQuery(query);
            MessageBox.Show("Performance history cleared");
        }

        /// <summary>
        /// Rows whose JobId equals FormMain.Default.CurrentJobId survive both deletes, so the
        /// reload at the end can only show that job. If the current id is null, string.Format
        /// writes an empty string, and every row with a non-empty JobId is removed.
        /// </summary>
        private void clearJobHistoryToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (MessageBox.Show("Are you sure you want to delete all job history?",
                                "Confirm Delete",
                                MessageBoxButtons.YesNo,
                                MessageBoxIcon.Question) == DialogResult.No)
            {
                return;
            }
            //Delete stats first for foreign keys...
            var query = string.Format("DELETE FROM JobStats WHERE JobId <> '{0}'",
                                      FormMain.Default.CurrentJobId);
            SettingsSqliteDatabaseFunctions.ExecuteNonQuery(query);

            query = string.Format("DELETE FROM JobHistory WHERE JobId <> '{0}'",
                                  FormMain.Default.CurrentJobId);
            SettingsSqliteDatabaseFunctions.ExecuteNonQuery(query);

            // Reloading clears the stats grid and rebinds the history grid, so deleted jobs
            // disappear from the view straight away.
            LoadJobsData();
        }

        /// <summary>
        /// The guard matches the one in the selection handler. The JobId is read from the bound
        /// DataRow, so a sorted grid exports the highlighted job.
        /// </summary>
        private void buttonExportToXml_Click(object sender, EventArgs e)
        {
            if (_jobHistoryTable == null ||
                _jobHistoryTable.Rows.Count == 0 ||
                gridJobHistory.CurrentRow == null)
            {
                MessageBox.Show("No job selected");
                return;
            }
            
            string jobId = ((DataRowView)gridJobHistory.CurrentRow.DataBoundItem).Row["JobId"].ToString();
            JobView jobView;
            if (!BuildJobView(jobId, out jobView))
            {
                Logger.Log("(error) generating JobView report in buttonExportToXml_Click", true, true, false, false, true);
                return;
            }

            //build XML
            var serializer = new XmlSerializer(jobView.GetType());
            // The file goes in the folder of Logger.CurrentLogFileName, named from the local time
            // of the export and the JobId. StreamWriter replaces a file that already has that
            // name.
            string fileName = Path.Combine(Directory.GetParent(Logger.CurrentLogFileName).ToString(), "MALLET_JobHistory_" + DateTime.Now.ToString("yyyy_MM_dd_hh_mm_ss") + "_" + jobId + ".xml");
            using (var writer = new StreamWriter(fileName))
            {
                // XmlSerializer writes the public members of JobView and its nested profile and
                // statistics views into the file.
                serializer.Serialize(writer, jobView);
            }

            if (MessageBox.Show("XML saved to file - open now?","File Created",MessageBoxButtons.YesNo,MessageBoxIcon.Question)==DialogResult.Yes)
            {
                try
                {
                    GlobalItems.OpenWithDesktop(fileName);
                }
                catch
                {
                    // ReSharper disable RedundantStringFormatCall
                    Process.Start(@"notepad.exe", fileName);
                    // ReSharper restore RedundantStringFormatCall
                }
            }
        }

        /// <summary>
        /// Builds the same JobView as the XML export and serializes it with JavaScriptSerializer.
        /// The output file differs only in its .json extension.
        /// </summary>
        private void buttonExportToJson_Click(object sender, EventArgs e)
        {
            if (_jobHistoryTable == null ||
                _jobHistoryTable.Rows.Count == 0 ||
                gridJobHistory.CurrentRow == null)
            {
                MessageBox.Show("No job selected");
                return;
            }

            string jobId = ((DataRowView)gridJobHistory.CurrentRow.DataBoundItem).Row["JobId"].ToString();
            JobView jobView;
            if (!BuildJobView(jobId, out jobView))
            {
                Logger.Log("(error) generating JobView report in buttonExportToXml_Click", true, true, false, false, true);
                return;
            }

            //build JSON
            var serializer = new JavaScriptSerializer();
            // The whole JSON text is built in memory first and then written in a single call.
            string json = serializer.Serialize(jobView);
            string fileName = Path.Combine(Directory.GetParent(Logger.CurrentLogFileName).ToString(), "MALLET_JobHistory_" + DateTime.Now.ToString("yyyy_MM_dd_hh_mm_ss") + "_" + jobId + ".json");
            using (var writer = new StreamWriter(fileName))
            {
                writer.Write(json);
            }
            
            if (MessageBox.Show("JSON saved to file - open now?", "File Created", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
            {
                try
                {
                    GlobalItems.OpenWithDesktop(fileName);
                }
                catch
                {
                    // ReSharper disable RedundantStringFormatCall
                    Process.Start(@"notepad.exe", fileName);
                    // ReSharper restore RedundantStringFormatCall
                }
            }
        }

        /// <summary>
        /// Needs exactly one JobHistory row for the id; zero or several rows return false. pJobView
        /// is always assigned, even on failure. StartTime must hold a parseable date or the call
        /// throws; a blank EndTime, as a running job has, is left at DateTime.MinValue.
        /// </summary>
        private bool BuildJobView(string pJobId, out JobView pJobView)
        {
            // The empty JobView is assigned before any check so the out parameter is set on every
            // return path.
            pJobView = new JobView();
            if (String.IsNullOrEmpty(pJobId))
            {
                Logger.Log("(error) empty jobId passed to BuilJobView on FormJobView");
                return false;
            }

            DataTable dt;
            string query = string.Format("SELECT * FROM JobHistory WHERE JobId='{0}'", pJobId.QuerySafe());
            DbFetchResultSqlLite executeSelect = SettingsSqliteDatabaseFunctions.FillDataTable(query, out dt);
            if (!executeSelect.Successful)
            {
                Logger.Log("(error) fetching job history in BuilJobView:" + executeSelect.ToString());
                return false;
            }
            // A JobId that matches no row or several rows is treated the same way: the failure is
            // logged and the caller exports nothing.
            if (dt.Rows.Count != 1)
            {
                Logger.Log(string.Format("(error) unable to fetch single row for JobId={0} in BuildJobView on FormJobView", pJobId));
                return false;
            }

            DataRow dr = dt.Rows[0];

            pJobView.JobId = pJobId;
            pJobView.StartTime = DateTime.Parse(dr["StartTime"].ToString());
            DateTime.TryParse(dr["EndTime"].ToString(), out pJobView.EndTime);
            // Each profile column is resolved independently. A missing or broken profile still
            // yields a view carrying the name, so one bad lookup never cancels the export.
            pJobView.UserDirectoryProfile = GetDirectoryProfile(dr["UserProfileName"].ToString());
            pJobView.ListDirectoryProfile = GetDirectoryProfile(dr["ListProfileName"].ToString());
            pJobView.ContactDirectoryProfile = GetDirectoryProfile(dr["ContactProfileName"].ToString());
            pJobView.VpimContactDirectoryProfile = GetDirectoryProfile(dr["VpimContactProfileName"].ToString());
            pJobView.PartitionDirectoryProfile = GetDirectoryProfile(dr["PartitionProfileName"].ToString());
            pJobView.SearchSpaceDirectoryProfile = GetDirectoryProfile(dr["SearchSpaceProfileName"].ToString());
            pJobView.MessageProfile = GetMessageProfile(dr["MessageProfileName"].ToString());
            // The statistics list is empty, not null, when the query fails or the job has no
            // JobStats rows.
            pJobView.JobStatisticsDetails = GetJobStatsView(pJobId);

            return true;
        }

        /// <summary>
        /// Always returns a view. For FormMain.NoProfileString it returns only the name with no
        /// query. When the lookup fails or does not give exactly one row, the name gains a suffix,
        /// for example "Load" becomes "Load {not found in database}", and the numeric and flag
        /// fields keep their defaults.
        /// </summary>
        private DirectoryProfileView GetDirectoryProfile(string pProfileName)
        {
            var profile = new DirectoryProfileView();
            profile.ProfileName = pProfileName;
            if (pProfileName.Equals(FormMain.NoProfileString))
            {
                return profile;
            }

            DataTable dt;
            string query = string.Format("SELECT * FROM DirectoryProfiles WHERE ProfileName='{0}'", pProfileName.QuerySafe());
            DbFetchResultSqlLite executeSelect = SettingsSqliteDatabaseFunctions.FillDataTable(query, out dt);
            if (!executeSelect.Successful)
            {
                profile.ProfileName += " {not found in database}";
                Logger.Log("(error) fetching profile in GetDirectoryProfile:" + executeSelect.ToString());
                return profile;
            }
            if (dt.Rows.Count != 1)
            {
                profile.ProfileName += " {not found in database}";
                Logger.Log(string.Format("(error) unable to fetch profile row for name={0} in GetDirectoryProfile on FormJobView", pProfileName));
                return profile;
            }

            DataRow dr = dt.Rows[0];

            try
            {
                // Fields are parsed in order. If one value fails, fields set before it keep their
                // parsed values and later fields stay at their defaults. bool.Parse accepts "True"
                // or "False" in any letter case, but throws on other text such as "1".
                profile.CreatesPerHour = int.Parse(dr["CreatesPerHour"].ToString());
                profile.DeleteOldestFirst = bool.Parse(dr["DeleteOldestFirst"].ToString());
                profile.DeletesPerHour = int.Parse(dr["DeletesPerHour"].ToString());
                profile.EditOldestFirst = bool.Parse(dr["EditOldestFirst"].ToString());
                profile.EditsPerHour = int.Parse(dr["EditsPerHour"].ToString());
                profile.MaxObjects = int.Parse(dr["MaxObjects"].ToString());
                profile.ObjectsToDeleteWhenMaxReached = int.Parse(dr["ObjectsToDelete"].ToString());
                profile.RunForMinutes = int.Parse(dr["RunForMinutes"].ToString());
                profile.VoiceNameEditsPerHour = int.Parse(dr["VoiceNameEditsPerHour"].ToString());
            }
            catch(Exception e)
            {
                Logger.Log("(error) converting types in GetDirectoryProfile:" + e);
                // When a debugger is attached it stops here so the failing row can be inspected.
                // Without one, the log entry is the only trace.
                if (Debugger.IsAttached)
                {
                    Debugger.Break();
                }
            }

            return profile;
        }

        /// <summary>
        /// Follows the same lookup and fallback rules as GetDirectoryProfile, but reads the
        /// MessageProfiles table and its own columns. Here the debugger break happens before the
        /// error is logged.
        /// </summary>
        private MessageProfileView GetMessageProfile(string pProfileName)
        {
            var profile = new MessageProfileView();
            profile.ProfileName = pProfileName;
            if (pProfileName.Equals(FormMain.NoProfileString))
            {
                return profile;
            }

            DataTable dt;
            string query = string.Format("SELECT * FROM MessageProfiles WHERE ProfileName='{0}'", pProfileName.QuerySafe());
            DbFetchResultSqlLite executeSelect = SettingsSqliteDatabaseFunctions.FillDataTable(query, out dt);
            if (!executeSelect.Successful)
            {
                profile.ProfileName += " {not found in database}";
                Logger.Log("(error) fetching profile in GetMessageProfile:" + executeSelect.ToString());
                return profile;
            }
            if (dt.Rows.Count != 1)
            {
                profile.ProfileName += " {not found in database}";
                Logger.Log(string.Format("(error) unable to fetch profile row for name={0} in GetMessageProfile on FormJobView", pProfileName));
                return profile;
            }

            DataRow dr = dt.Rows[0];

            try
            {
                profile.ClearLocalMailboxesAtStartup = bool.Parse(dr["ClearLocalMailboxesAtStartup"].ToString());
                profile.ClearUnaddressedMessagesMailboxAtStartup = bool.Parse(dr["ClearUnaddressedMessagesMailboxAtStartup"].ToString());
                profile.LargeSendsToUserPerHour = int.Parse(dr["LargeSendsToUserPerHour"].ToString());
                profile.SmallSendsToUserPerHour = int.Parse(dr["SmallSendsToUserPerHour"].ToString());
                profile.LocalTargetUsersToCreate = int.Parse(dr["LocalTargetUsersToCreate"].ToString());
                profile.MaxMessageCount = int.Parse(dr["MaxMessageCount"].ToString());                
                profile.RunForMinutes = int.Parse(dr["RunForMinutes"].ToString());
            }
            catch (Exception e)
            {
                if (Debugger.IsAttached)
                {
                    Debugger.Break();
                }
                Logger.Log("(error) converting types in GetMessageProfile:" + e);
            }

            return profile;
        }

        /// <summary>
        /// Produces one JobStatsView per JobStats row for the job, in the order the query returns
        /// them.
        /// </summary>
        private List<JobStatsView> GetJobStatsView(string pJobId)
        {
            var stats = new List<JobStatsView>();

            DataTable dt;
            string query = string.Format("SELECT * FROM JobStats WHERE JobId='{0}'", pJobId.QuerySafe());
            DbFetchResultSqlLite executeSelect = SettingsSqliteDatabaseFunctions.FillDataTable(query, out dt);
            if (!executeSelect.Successful)
            {
                Logger.Log("(error) fetching profile in GetJobStatsView:" + executeSelect.ToString());
                return stats;
            }
            if (dt.Rows.Count == 0)
            {
                return stats;
            }

            JobStatsView stat;
            foreach (DataRow dr in dt.Rows)
            {
                stat = new JobStatsView();
                try
                {
                    stat.TargetLocationObjectId = dr["TargetLocationObjectId"].ToString();
                    stat.TargetServerName = dr["TargetServerName"].ToString();
                    stat.TrafficEngineName = dr["TrafficEngineName"].ToString();
                    stat.Creates = int.Parse(dr["Creates"].ToString());
                    stat.CreateErrors = int.Parse(dr["CreateErrors"].ToString());
                    stat.Deletes = int.Parse(dr["Deletes"].ToString());
                    stat.DeleteErrors = int.Parse(dr["DeleteErrors"].ToString());
                    stat.Edits = int.Parse(dr["Edits"].ToString());
                    stat.EditErrors = int.Parse(dr["EditErrors"].ToString());
                }
                catch (Exception e)
                {
                    Logger.Log("(error) converting types in GetJobStatsView:" + e);
                    if (Debugger.IsAttached)
                    {
                        Debugger.Break();
                    }
                }
                // The view is added even after a parse failure, so a row with a bad number appears
                // with its text fields and whatever counts were parsed before the failure.
                stats.Add(stat);
            }

            return stats;
        }

        private void buttonShowChart_Click(object sender, EventArgs e)
        {
            if (_jobHistoryTable == null ||
                _jobHistoryTable.Rows.Count == 0 ||
                gridJobHistory.CurrentRow == null)
            {
                return;
            }
            DataRow dr = ((DataRowView)gridJobHistory.CurrentRow.DataBoundItem).Row;
        }

        #endregion

        #region Windows Form Designer generated code

        private IContainer components;
        /// <summary>
        /// Upper grid bound to _jobHistoryTable. Its SelectionChanged event drives the statistics
        /// grid, the runtime box and the button states.
        /// </summary>
        private CustomDataGridView gridJobHistory;
        private Label label1;
        private Label label2;
        private Button buttonExit;
        /// <summary>
        /// Lower grid, read-only, bound to _jobStatsTable for the selected job.
        /// </summary>
        private CustomDataGridView gridJobStats;
        private Button buttonShowJobLog;
        private Label label3;
        private TextBox textJobHistoryTotalRuntime;
        private Button buttonExportToXml;
        private MenuStrip menuStrip1;
        private ToolStripMenuItem refreshToolStripMenuItem;
        /// <summary>
        /// Top-level "Database" menu that holds the two delete commands.
        /// </summary>
        private ToolStripMenuItem cleanHistoryToolStripMenuItem;
        private Button buttonExportToJson;
        private Button buttonShowChart;
        private ToolStripMenuItem clearJobHistoryToolStripMenuItem;
        private ToolStripMenuItem clearPerformanceHistoryToolStripMenuItem;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds and places the controls and wires their events. The log, export and chart buttons
        /// start disabled and the chart button is also hidden. Both grids are read-only with single
        /// full-row selection, so CurrentRow is always the one highlighted job.
        /// </summary>
        private void InitializeComponent()
        {
            DataGridViewCellStyle dataGridViewCellStyle1 = new DataGridViewCellStyle();
            DataGridViewCellStyle dataGridViewCellStyle2 = new DataGridViewCellStyle();
            ComponentResourceManager resources = new ComponentResourceManager(typeof(FormJobView));
            this.label1 = new Label();
            this.label2 = new Label();
            this.buttonExit = new Button();
            this.buttonShowJobLog = new Button();
            this.label3 = new Label();
            this.textJobHistoryTotalRuntime = new TextBox();
            this.buttonExportToXml = new Button();
            this.menuStrip1 = new MenuStrip();
            this.refreshToolStripMenuItem = new ToolStripMenuItem();
            this.cleanHistoryToolStripMenuItem = new ToolStripMenuItem();
            this.clearJobHistoryToolStripMenuItem = new ToolStripMenuItem();
            this.clearPerformanceHistoryToolStripMenuItem = new ToolStripMenuItem();
            this.buttonExportToJson = new Button();
            this.buttonShowChart = new Button();
            this.gridJobStats = new CustomDataGridView();
            this.gridJobHistory = new CustomDataGridView();
            this.menuStrip1.SuspendLayout();
            ((ISupportInitialize)(this.gridJobStats)).BeginInit();
            ((ISupportInitialize)(this.gridJobHistory)).BeginInit();
            this.SuspendLayout();
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new Point(12, 33);
            this.label1.Name = "label1";
            this.label1.Size = new Size(67, 13);
            this.label1.TabIndex = 2;
            this.label1.Text = "Jobs History:";
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new Point(12, 254);
            this.label2.Name = "label2";
            this.label2.Size = new Size(62, 13);
            this.label2.TabIndex = 3;
            this.label2.Text = "Job Details:";
            // 
            // buttonExit
            // 
            this.buttonExit.Anchor = ((AnchorStyles)((AnchorStyles.Bottom | AnchorStyles.Right)));
            this.buttonExit.ImageAlign = ContentAlignment.MiddleLeft;
            this.buttonExit.Location = new Point(730, 564);
            this.buttonExit.Name = "buttonExit";
            this.buttonExit.Size = new Size(77, 32);
            this.buttonExit.TabIndex = 8;
            this.buttonExit.Text = "E&xit";
            this.buttonExit.UseVisualStyleBackColor = true;
            this.buttonExit.Click += new EventHandler(this.buttonExit_Click);
            // 
            // buttonShowJobLog
            // 
            this.buttonShowJobLog.Anchor = ((AnchorStyles)((AnchorStyles.Top | AnchorStyles.Right)));
            this.buttonShowJobLog.Enabled = false;
            this.buttonShowJobLog.ImageAlign = ContentAlignment.MiddleLeft;
            this.buttonShowJobLog.Location = new Point(707, 91);
            this.buttonShowJobLog.Name = "buttonShowJobLog";
            this.buttonShowJobLog.Size = new Size(100, 24);
            this.buttonShowJobLog.TabIndex = 10;
            this.buttonShowJobLog.Text = "View Log";
            this.buttonShowJobLog.UseVisualStyleBackColor = true;
            this.buttonShowJobLog.Click += new EventHandler(this.buttonShowJobLog_Click);
            // 
            // label3
            // 
            this.label3.Anchor = ((AnchorStyles)((AnchorStyles.Top | AnchorStyles.Right)));
            this.label3.AutoSize = true;
            this.label3.Location = new Point(704, 49);
            this.label3.Name = "label3";
            this.label3.Size = new Size(71, 13);
            this.label3.TabIndex = 11;
            this.label3.Text = "Total runtime:";
            // 
            // textJobHistoryTotalRuntime
            // 
            this.textJobHistoryTotalRuntime.Anchor = ((AnchorStyles)((AnchorStyles.Top | AnchorStyles.Right)));
            this.textJobHistoryTotalRuntime.Location = new Point(707, 65);
            this.textJobHistoryTotalRuntime.Name = "textJobHistoryTotalRuntime";
            this.textJobHistoryTotalRuntime.ReadOnly = true;
            this.textJobHistoryTotalRuntime.Size = new Size(100, 20);
            this.textJobHistoryTotalRuntime.TabIndex = 12;
            // 
            // buttonExportToXml
            // 
            this.buttonExportToXml.Anchor = ((AnchorStyles)((AnchorStyles.Top | AnchorStyles.Right)));
            this.buttonExportToXml.Enabled = false;
            this.buttonExportToXml.ImageAlign = ContentAlignment.MiddleLeft;
            this.buttonExportToXml.Location = new Point(707, 121);
            this.buttonExportToXml.Name = "buttonExportToXml";
            this.buttonExportToXml.Size = new Size(100, 24);
            this.buttonExportToXml.TabIndex = 13;
            this.buttonExportToXml.Text = "Save to XML";
            this.buttonExportToXml.UseVisualStyleBackColor = true;
            this.buttonExportToXml.Click += new EventHandler(this.buttonExportToXml_Click);
            // 
            // menuStrip1
            // 
            this.menuStrip1.Items.AddRange(new ToolStripItem[] {
            this.refreshToolStripMenuItem,
            this.cleanHistoryToolStripMenuItem});
            this.menuStrip1.Location = new Point(0, 0);
            this.menuStrip1.Name = "menuStrip1";
            this.menuStrip1.Size = new Size(819, 24);
            this.menuStrip1.TabIndex = 14;
            this.menuStrip1.Text = "menuStrip1";
            // 
            // refreshToolStripMenuItem
            // 
            this.refreshToolStripMenuItem.Image = Properties.Resources.refresh_24;
            this.refreshToolStripMenuItem.Name = "refreshToolStripMenuItem";
            this.refreshToolStripMenuItem.Size = new Size(74, 20);
            this.refreshToolStripMenuItem.Text = "Refresh";
            this.refreshToolStripMenuItem.Click += new EventHandler(this.refreshToolStripMenuItem_Click);
            // 
            // cleanHistoryToolStripMenuItem
            // 
            this.cleanHistoryToolStripMenuItem.DropDownItems.AddRange(new ToolStripItem[] {
            this.clearJobHistoryToolStripMenuItem,
            this.clearPerformanceHistoryToolStripMenuItem});
            this.cleanHistoryToolStripMenuItem.Name = "cleanHistoryToolStripMenuItem";
            this.cleanHistoryToolStripMenuItem.Size = new Size(70, 20);
            this.cleanHistoryToolStripMenuItem.Text = "Database ";
            // 
            // clearJobHistoryToolStripMenuItem
            // 
            this.clearJobHistoryToolStripMenuItem.Name = "clearJobHistoryToolStripMenuItem";
            this.clearJobHistoryToolStripMenuItem.Size = new Size(213, 22);
            this.clearJobHistoryToolStripMenuItem.Text = "Clear Job History";
            this.clearJobHistoryToolStripMenuItem.Click += new EventHandler(this.clearJobHistoryToolStripMenuItem_Click);
            // 
            // clearPerformanceHistoryToolStripMenuItem
            // 
            this.clearPerformanceHistoryToolStripMenuItem.Name = "clearPerformanceHistoryToolStripMenuItem";
            this.clearPerformanceHistoryToolStripMenuItem.Size = new Size(213, 22);
            this.clearPerformanceHistoryToolStripMenuItem.Text = "Clear Performance History";
            this.clearPerformanceHistoryToolStripMenuItem.Click += new EventHandler(this.clearPerformanceHistoryToolStripMenuItem_Click);
            // 
            // buttonExportToJson
            // 
            this.buttonExportToJson.Anchor = ((AnchorStyles)((AnchorStyles.Top | AnchorStyles.Right)));
            this.buttonExportToJson.Enabled = false;
            this.buttonExportToJson.ImageAlign = ContentAlignment.MiddleLeft;
            this.buttonExportToJson.Location = new Point(707, 151);
            this.buttonExportToJson.Name = "buttonExportToJson";
            this.buttonExportToJson.Size = new Size(100, 24);
            this.buttonExportToJson.TabIndex = 15;
            this.buttonExportToJson.Text = "Save to JSON";
            this.buttonExportToJson.UseVisualStyleBackColor = true;
            this.buttonExportToJson.Click += new EventHandler(this.buttonExportToJson_Click);
            // 
            // buttonShowChart
            // 
            this.buttonShowChart.Anchor = ((AnchorStyles)((AnchorStyles.Top | AnchorStyles.Right)));
            this.buttonShowChart.Enabled = false;
            this.buttonShowChart.ImageAlign = ContentAlignment.MiddleLeft;
            this.buttonShowChart.Location = new Point(707, 181);
            this.buttonShowChart.Name = "buttonShowChart";
            this.buttonShowChart.Size = new Size(100, 24);
            this.buttonShowChart.TabIndex = 16;
            this.buttonShowChart.Text = "Show Chart";
            this.buttonShowChart.UseVisualStyleBackColor = true;
            this.buttonShowChart.Visible = false;
            this.buttonShowChart.Click += new EventHandler(this.buttonShowChart_Click);
            // 
            // gridJobStats
            // 
            this.gridJobStats.AllowUserToAddRows = false;
            this.gridJobStats.AllowUserToDeleteRows = false;
            this.gridJobStats.AllowUserToOrderColumns = true;
            this.gridJobStats.AllowUserToResizeRows = false;
            dataGridViewCellStyle1.BackColor = Color.Cyan;
            this.gridJobStats.AlternatingRowsDefaultCellStyle = dataGridViewCellStyle1;
            this.gridJobStats.Anchor = ((AnchorStyles)((((AnchorStyles.Top | AnchorStyles.Bottom) 
            | AnchorStyles.Left) 
            | AnchorStyles.Right)));
            this.gridJobStats.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.AllCells;
            this.gridJobStats.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.gridJobStats.EditMode = DataGridViewEditMode.EditProgrammatically;
            this.gridJobStats.Location = new Point(12, 270);
            this.gridJobStats.MultiSelect = false;
            this.gridJobStats.Name = "gridJobStats";
            this.gridJobStats.ReadOnly = true;
            this.gridJobStats.RowHeadersVisible = false;
            this.gridJobStats.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            this.gridJobStats.Size = new Size(795, 288);
            this.gridJobStats.TabIndex = 9;
            // 
            // gridJobHistory
            // 
            this.gridJobHistory.AllowUserToAddRows = false;
            this.gridJobHistory.AllowUserToDeleteRows = false;
            this.gridJobHistory.AllowUserToOrderColumns = true;
            this.gridJobHistory.AllowUserToResizeRows = false;
            dataGridViewCellStyle2.BackColor = Color.Cyan;
            this.gridJobHistory.AlternatingRowsDefaultCellStyle = dataGridViewCellStyle2;
            this.gridJobHistory.Anchor = ((AnchorStyles)(((AnchorStyles.Top | AnchorStyles.Left) 
            | AnchorStyles.Right)));
            this.gridJobHistory.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.AllCells;
            this.gridJobHistory.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.gridJobHistory.EditMode = DataGridViewEditMode.EditProgrammatically;
            this.gridJobHistory.Location = new Point(12, 49);
            this.gridJobHistory.MultiSelect = false;
            this.gridJobHistory.Name = "gridJobHistory";
            this.gridJobHistory.ReadOnly = true;
            this.gridJobHistory.RowHeadersVisible = false;
            this.gridJobHistory.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            this.gridJobHistory.Size = new Size(686, 189);
            this.gridJobHistory.TabIndex = 0;
            this.gridJobHistory.SelectionChanged += new EventHandler(this.gridJobHistory_SelectionChanged);
            // 
            // FormJobView
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new Size(819, 608);
            this.Controls.Add(this.buttonShowChart);
            this.Controls.Add(this.buttonExportToJson);
            this.Controls.Add(this.buttonExportToXml);
            this.Controls.Add(this.textJobHistoryTotalRuntime);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.buttonShowJobLog);
            this.Controls.Add(this.gridJobStats);
            this.Controls.Add(this.buttonExit);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.gridJobHistory);
            this.Controls.Add(this.menuStrip1);
            this.Icon = ((Icon)(resources.GetObject("$this.Icon")));
            this.MainMenuStrip = this.menuStrip1;
            this.MinimumSize = new Size(694, 466);
            this.Name = "FormJobView";
            this.Text = "Job History View";
            this.Load += new EventHandler(this.FormJobView_Load);
            this.menuStrip1.ResumeLayout(false);
            this.menuStrip1.PerformLayout();
            ((ISupportInitialize)(this.gridJobStats)).EndInit();
            ((ISupportInitialize)(this.gridJobHistory)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion
    }
}
