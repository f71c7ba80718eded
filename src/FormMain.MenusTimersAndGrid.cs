/*
 * Event handlers and helpers for the main form, covering profile editing, menus, timers and the
 * server grid. Profile buttons open an editor dialog, save the result through
 * SqliteDatabaseFunctions, and refresh the combo lists with FillProfileLists. Timers poll the
 * NetworkNodes dictionary, which is keyed by location object id. They refresh stats, track whether
 * any test engine still runs, pause database work on each server, and write report and performance
 * snapshots for the job in CurrentJobId. Connection status events can arrive off the UI thread, so
 * they are marshalled onto the grid's thread before rows are added, updated or coloured by login
 * state.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using ConnectionNetworkingTrafficGenerator.ProfileManagement;
using ConnectionNetworkingTrafficGenerator.Properties;
using Calranex.Utility;
using Calranex.Unity.Connection;
using RandomNameGenerator;

// ReSharper disable RedundantCatchClause

namespace ConnectionNetworkingTrafficGenerator
{
    public partial class FormMain
    {
        #region Profile Management
        
        #region offPeakProfiles
        /// <summary>
        /// Loads the profile named in the off-peak VPIM contact combo and opens it for editing.
        /// GetDirectoryProfile returning false, for example for the NoProfileString entry, ends the
        /// handler with nothing shown.
        /// </summary>
        private void buttonEditVpimContactOffPeakProfile_Click(object sender, EventArgs e)
        {
            TrafficProfile editProfile;
            // ReSharper disable once PossibleNullReferenceException
            if (!SqliteDatabaseFunctions.GetDirectoryProfile(comboOffPeakVpimContactProfile.Text, out editProfile, NoProfileString))
                return;
            using (FrmEditDirectoryProfile frmEditProfile = new FrmEditDirectoryProfile(editProfile))
            {
                // Cancel leaves the stored profile untouched. Any other result saves the edited
                // profile and reloads the combo lists so they show the new values.
                if (frmEditProfile.ShowDialog() == DialogResult.Cancel) return;
                // AddDirectoryProfile stores edits as well as new profiles, so the edited profile
                // is saved through the same call.
                SqliteDatabaseFunctions.AddDirectoryProfile(frmEditProfile.TrafficProfile);
                FillProfileLists();
            }
        }

        /// <summary>
        /// Same edit flow as the VPIM contact handler, reading the name from the off-peak partition
        /// combo.
        /// </summary>
        private void buttonEditPartitionOffPeakProfile_Click(object sender, EventArgs e)
        {
            TrafficProfile editProfile;
            // ReSharper disable once PossibleNullReferenceException
            if (!SqliteDatabaseFunctions.GetDirectoryProfile(comboOffPeakPartitionProfile.Text, out editProfile, NoProfileString))
                return;
            using (FrmEditDirectoryProfile frmEditProfile = new FrmEditDirectoryProfile(editProfile))
            {
                if (frmEditProfile.ShowDialog() == DialogResult.Cancel) return;

                SqliteDatabaseFunctions.AddDirectoryProfile(frmEditProfile.TrafficProfile);
                FillProfileLists();
            }
        }

        /// <summary>
        /// Same edit flow, reading the name from the off-peak search space combo.
        /// </summary>
        private void buttonEditSearchSpaceOffPeakProfile_Click(object sender, EventArgs e)
        {
            TrafficProfile editProfile;
            // ReSharper disable once PossibleNullReferenceException
            if (!SqliteDatabaseFunctions.GetDirectoryProfile(comboOffPeakSearchSpaceProfile.Text, out editProfile, NoProfileString))
                return;
            using (FrmEditDirectoryProfile frmEditProfile = new FrmEditDirectoryProfile(editProfile))
            {
                if (frmEditProfile.ShowDialog() == DialogResult.Cancel) return;

                SqliteDatabaseFunctions.AddDirectoryProfile(frmEditProfile.TrafficProfile);
                FillProfileLists();
            }
        }

        /// <summary>
        /// Message profiles use their own lookup, editor form and save call, but follow the same
        /// load, edit, save and refresh steps as the directory profiles.
        /// </summary>
        private void buttonEditMessageOffPeakProfile_Click(object sender, EventArgs e)
        {
            MessageProfile editProfile;
            // ReSharper disable once PossibleNullReferenceException
            if (!SqliteDatabaseFunctions.GetMessageProfile(comboOffPeakMessageProfile.Text, out editProfile, NoProfileString))
                return;
            using (FrmEditMessageProfile frmEditProfile = new FrmEditMessageProfile(editProfile))
            {
                if (frmEditProfile.ShowDialog() == DialogResult.Cancel) return;

                SqliteDatabaseFunctions.AddMessageProfile(frmEditProfile.TrafficProfile);
                FillProfileLists();
            }
        }

        /// <summary>
        /// Passing null opens the editor for a brand new profile. After saving, the profile becomes
        /// the selected user off-peak profile before the lists are refilled, so the combo can show
        /// it.
        /// </summary>
        private void buttonAddNewUserOffPeakProfile_Click(object sender, EventArgs e)
        {
            using (FrmEditDirectoryProfile frmEditUserProfile = new FrmEditDirectoryProfile(null))
            {
                if (frmEditUserProfile.ShowDialog() == DialogResult.Cancel) return;
                SqliteDatabaseFunctions.AddDirectoryProfile(frmEditUserProfile.TrafficProfile);
                // The profile must be saved before it is marked selected, so that the selected
                // name refers to a stored profile.
                SqliteDatabaseFunctions.SetSelectedDirectoryProfileName(
                    SqliteDatabaseFunctions.DirectoryProfileType.UserOffPeak, frmEditUserProfile.TrafficProfile.Name);
                FillProfileLists();
            }
        }

        /// <summary>
        /// New-profile flow, recording the result as the selected list off-peak profile.
        /// </summary>
        private void buttonAddNewListOffPeakProfile_Click(object sender, EventArgs e)
        {
            using (FrmEditDirectoryProfile frmEditProfile = new FrmEditDirectoryProfile(null))
            {
                if (frmEditProfile.ShowDialog() == DialogResult.Cancel) return;
                SqliteDatabaseFunctions.AddDirectoryProfile(frmEditProfile.TrafficProfile);
                SqliteDatabaseFunctions.SetSelectedDirectoryProfileName(
                    SqliteDatabaseFunctions.DirectoryProfileType.ListOffPeak, frmEditProfile.TrafficProfile.Name);
                FillProfileLists();
            }
        }

        /// <summary>
        /// New-profile flow, recording the result as the selected contact off-peak profile.
        /// </summary>
        private void buttonAddNewContactOffPeakProfile_Click(object sender, EventArgs e)
        {
            using (FrmEditDirectoryProfile frmEditProfile = new FrmEditDirectoryProfile(null))
            {
                if (frmEditProfile.ShowDialog() == DialogResult.Cancel) return;
                SqliteDatabaseFunctions.AddDirectoryProfile(frmEditProfile.TrafficProfile);
                SqliteDatabaseFunctions.SetSelectedDirectoryProfileName(
                    SqliteDatabaseFunctions.DirectoryProfileType.ContactOffPeak,
                    frmEditProfile.TrafficProfile.Name);
                FillProfileLists();
            }
        }

        /// <summary>
        /// New-profile flow, recording the result as the selected VPIM contact off-peak profile.
        /// </summary>
        private void buttonAddNewVpimContactOffPeakProfile_Click(object sender, EventArgs e)
        {
            using (FrmEditDirectoryProfile frmEditProfile = new FrmEditDirectoryProfile(null))
            {
                if (frmEditProfile.ShowDialog() == DialogResult.Cancel) return;
                SqliteDatabaseFunctions.AddDirectoryProfile(frmEditProfile.TrafficProfile);
                SqliteDatabaseFunctions.SetSelectedDirectoryProfileName(
                    SqliteDatabaseFunctions.DirectoryProfileType.VpimContactOffPeak,
                    frmEditProfile.TrafficProfile.Name);
                FillProfileLists();
            }
        }

        /// <summary>
        /// New-profile flow, recording the result as the selected partition off-peak profile.
        /// </summary>
        private void buttonAddNewPartitionOffPeakProfile_Click(object sender, EventArgs e)
        {
            using (FrmEditDirectoryProfile frmEditProfile = new FrmEditDirectoryProfile(null))
            {
                if (frmEditProfile.ShowDialog() == DialogResult.Cancel) return;
                SqliteDatabaseFunctions.AddDirectoryProfile(frmEditProfile.TrafficProfile);
                SqliteDatabaseFunctions.SetSelectedDirectoryProfileName(
                    SqliteDatabaseFunctions.DirectoryProfileType.PartitionOffPeak,
                    frmEditProfile.TrafficProfile.Name);
                FillProfileLists();
            }
        }

        /// <summary>
        /// New-profile flow, recording the result as the selected search space off-peak profile.
        /// </summary>
        private void buttonAddNewSearchSpaceOffPeakProfile_Click(object sender, EventArgs e)
        {
            using (FrmEditDirectoryProfile frmEditProfile = new FrmEditDirectoryProfile(null))
            {
                if (frmEditProfile.ShowDialog() == DialogResult.Cancel) return;
                SqliteDatabaseFunctions.AddDirectoryProfile(frmEditProfile.TrafficProfile);
                SqliteDatabaseFunctions.SetSelectedDirectoryProfileName(
                    SqliteDatabaseFunctions.DirectoryProfileType.SearchSpaceOffPeak,
                    frmEditProfile.TrafficProfile.Name);
                FillProfileLists();
            }
        }

        /// <summary>
        /// Message variant of the new-profile flow. It uses the message editor and its own setter
        /// for the selected off-peak message profile.
        /// </summary>
        private void buttonAddNewMessageOffPeakProfile_Click(object sender, EventArgs e)
        {
            using (FrmEditMessageProfile frmEditProfile = new FrmEditMessageProfile(null))
            {
                if (frmEditProfile.ShowDialog() == DialogResult.Cancel) return;
                SqliteDatabaseFunctions.AddMessageProfile(frmEditProfile.TrafficProfile);
                SqliteDatabaseFunctions.SetSelectedMessageOffPeakProfileName(frmEditProfile.TrafficProfile.Name);
                FillProfileLists();
            }
        }

        /// <summary>
        /// Saves both settings sets, then disables the button. The change handlers below enable it
        /// again, so the button is enabled only while there are unsaved edits.
        /// </summary>
        private void buttonSaveSettings_Click(object sender, EventArgs e)
        {
            SaveSettings();
            SaveAppSettings();
            buttonSaveSettings.Enabled = false;
        }

        /// <summary>
        /// Any profile combo change marks the settings as unsaved.
        /// </summary>
        private void comboProfile_SelectedValueChanged(object sender, EventArgs e)
        {
            buttonSaveSettings.Enabled = true;
        }

        /// <summary>
        /// Changing either off-peak time marks the settings as unsaved.
        /// </summary>
        private void timeOffPeak_ValueChanged(object sender, EventArgs e)
        {
            buttonSaveSettings.Enabled = true;
        }
        #endregion //offPeakProfiles

        #endregion //Profile Management

        #region Top Menu Controls

        private void HelpToolStripMenuItem1_Click(object sender, EventArgs e)
        {
            GlobalItems.OpenHelpFile();
        }

        /// <summary>
        /// The using block disposes the modal About dialog once it closes.
        /// </summary>
        private void AboutToolStripMenuItem_Click(object sender, EventArgs e)
        {
            using (FormAbout frmAbout = new FormAbout())
                frmAbout.ShowDialog();
        }

        private void ExitToolStripMenuItem_Click(object sender, EventArgs e)
        {
            Close();
        }
        #endregion //Top Menu Controls

        #region sidebar item clicks
        private void ViewJobHistoryToolStripMenuItem_Click(object sender, EventArgs e)
        {
            //view/reselect previous performance tests

            using (FormJobView frmPreviousTests = new FormJobView())
                frmPreviousTests.ShowDialog();
        }

        /// <summary>
        /// Closes the current log and starts a new one named from the current server's database
        /// server name. It then writes the application header so every log file begins with version
        /// and login details.
        /// </summary>
        private void CycleLogFileToolStripMenuItem_Click(object sender, EventArgs e)
        {
            Logger.StopLogging();
            // Reads GlobalItems.CurrentConnectionServer, so a current server must already be set
            // when this menu item is used.
            Logger.StartLogging("Diag", GlobalItems.CurrentConnectionServer.DatabaseServerName);
            DumpAppDetailsToLog();
            MessageBox.Show("New log file started: " + Logger.CurrentLogFileName);
        }

        /// <summary>
        /// Shows the wait cursor while the blocking version check runs on the UI thread, then
        /// restores the default cursor.
        /// </summary>
        private void CheckForUpdatedVersionToolStripMenuItem_Click(object sender, EventArgs e)
        {
            Cursor = Cursors.WaitCursor;

            Calranex.Utility.ApplicationVersionCheck.CheckForUpdatedVersionBlocking(
                Settings.Default.AppHomePage, "", false);

            Cursor = Cursors.Default;
        }

        /// <summary>
        /// Flushes pending log entries first so the opened file includes the latest lines.
        /// </summary>
        private void ViewCurrentLogFileToolStripMenuItem_Click(object sender, EventArgs e)
        {
            Logger.FlushLogging();
            GlobalItems.OpenWithDesktop(Logger.CurrentLogFileName);
        }

        /// <summary>
        /// Opens the folder that holds the current log file rather than the file itself.
        /// </summary>
        private void ViewLogFolderToolStripMenuItem_Click(object sender, EventArgs e)
        {
            GlobalItems.OpenWithDesktop(
                Directory.GetParent(Logger.CurrentLogFileName)
                    .ToString());
        }

        /// <summary>
        /// Toggles the menu check mark and copies the new state to Logger.DebugMode, so the two
        /// stay in step.
        /// </summary>
        private void EnableDebugToolStripMenuItem_Click(object sender, EventArgs e)
        {
            enableDebugToolStripMenuItem.Checked = !enableDebugToolStripMenuItem.Checked;
            Logger.DebugMode = enableDebugToolStripMenuItem.Checked;
        }

        /// <summary>
        /// Reorders the load detail groups only when the dialog is not cancelled. The dialog is
        /// disposed before ArrangeLoadDetailsDisplay reads the saved order.
        /// </summary>
        private void SetLoadDetailsDisplayOrderToolStripMenuItem_Click(object sender, EventArgs e)
        {

            using (FormSetDetailsDisplayOrder frm = new FormSetDetailsDisplayOrder())
                if (frm.ShowDialog() == DialogResult.Cancel)
                    return;

            ArrangeLoadDetailsDisplay();
        }

        /// <summary>
        /// Column visibility is reapplied only when the options dialog returns OK.
        /// </summary>
        private void SetGridColumnDisplayOptionsToolStripMenuItem_Click(object sender, EventArgs e)
        {
            using (FormSetGridColumnOptions frm = new FormSetGridColumnOptions())
                if (frm.ShowDialog() == DialogResult.OK)
                    UpdateGridColumnVisibleStates();
        }

        #endregion //sidebar item clicks

        #region timers

        /// <summary>
        /// Refreshes the load detail panels for the node selected in the grid. With no node
        /// selected it returns before touching any label.
        /// </summary>
        private void TimerDetailsUpdate_Tick(object sender, EventArgs e)
        {
            //update the load details data
            if (_currentlySelectedNode == null) return;
            //update the server label
            lblServerName.Text = _currentlySelectedNode.ServerName + @":";

            // The seven stat updates run in a fixed order, one per load type shown in the details
            // panel.
            UpdateDirectoryUserStats();
            UpdateDirectoryListStats();
            UpdateDirectoryContactStats();
            UpdateDirectoryContactVpimStats();
            UpdateDirectoryPartitionStats();
            UpdateDirectorySearchSpaceStats();
            UpdateMessageLoadStats();
        }

        /// <summary>
        /// Scans every node. At the first one with a running test engine it keeps Start disabled
        /// and Stop enabled, then stops checking. Only when no node is running does the UI return
        /// to the idle state.
        /// </summary>
        private void TimerCheckForRunningTests_Tick(object sender, EventArgs e)
        {
            foreach (KeyValuePair<string, NetworkNode> node in NetworkNodes)
            {
                if (!node.Value.IsAnyTestEngineRunning()) continue;

                buttonStartAllTests.Enabled = false;
                buttonStopAllTests.Enabled = true;
                return;
            }
            UpdateUiForTestStatus(false);
            // When the last test stops, the open job is finalised once. Clearing CurrentJobId
            // stops later ticks from updating it again.
            if (!string.IsNullOrEmpty(CurrentJobId))
            {
                SqliteDatabaseFunctions.UpdateLoadJob(CurrentJobId);
                CurrentJobId = "";
            }
        }

        /// <summary>
        /// Refreshes each node's grid row. UpdateGridTestResults marshals onto the grid's thread
        /// when needed.
        /// </summary>
        private void TimerGridDataUpdate_Tick(object sender, EventArgs e)
        {
            //update the grids traffic operation stats
            foreach (var node in NetworkNodes.Values)
                UpdateGridTestResults(node);
        }

        /// <summary>
        /// Runs the pause procedure on each node's server. Before each call it sets the dirty read
        /// isolation level on that node's connection, and the DataTable filled by that statement is
        /// not read.
        /// </summary>
        private void TimerLargeDbOperations_Tick(object sender, EventArgs e)
        {
            //write big stuff to the database
            Logger.Log("    Executing large database opertaions pause for all nodes.", true);

            DataTable dt;

            foreach (NetworkNode node in NetworkNodes.Values)
            {
                // A node with no server or database functions is skipped; the nodes after it are
                // still paused on this tick.
                if (node.ConnectionServer == null || node.ConnectionServer.DatabaseFunctions == null)
                    continue;
                // The isolation statement runs on each node's own DatabaseFunctions, so it applies
                // per server connection.
                node.ConnectionServer.DatabaseFunctions.FillDataTableBlocking(
                    "SET ISOLATION TO DIRTY READ", out dt, false);

                // ReSharper disable PossibleNullReferenceException
                if (!node.ConnectionServer.DatabaseFunctions.StartNewCommand("csp_grammarcompilepause"))
                    return;
                node.ConnectionServer.DatabaseFunctions.ExecuteProc();
                // ReSharper restore PossibleNullReferenceException
            }
        }

        /// <summary>
        /// Acts only during a test run, meaning Start is disabled and a job id is set. The job
        /// record is updated first, then each node writes all its stats to the database.
        /// </summary>
        private void TimerTakeReportSnapshot_Tick(object sender, EventArgs e)
        {
            // if not running in performance mode - do nothing
            if (buttonStartAllTests.Enabled | string.IsNullOrEmpty(CurrentJobId)) return;

            SqliteDatabaseFunctions.UpdateLoadJob(CurrentJobId);
            foreach (var node in NetworkNodes.Values)
                node.DumpAllStatsToDatabase();
        }

        /// <summary>
        /// Same running check as the report snapshot.
        /// </summary>
        private void TimerTakePerformanceSnapshot_Tick(object sender, EventArgs e)
        {
            // if not running in performance mode - do nothing
            if (buttonStartAllTests.Enabled | string.IsNullOrEmpty(CurrentJobId)) return;

            // The id is incremented once per tick, before the loop, so every node's performance
            // data from one tick shares the same snapshot id. For example, the third tick writes
            // all nodes under id 3 if the counter started at 0.
            _currentSnapshotId++;
            foreach (var node in NetworkNodes.Values)
                node.DumpPerformanceDataToDatabase(_currentSnapshotId);
        }

        #endregion //timers

        #region Utility Functions
        /// <summary>
        /// Checks to see if we are in the off-peak time based on user configuration
        /// </summary>
        /// <returns></returns>
        public bool AreWeInOffPeakTime()
        {
            // When off-peak schedules are switched off, the method always reports peak time,
            // whatever the configured times.
            if (!checkUseOffPeakSchedules.Checked) return false;

            //check to see if we are currently in offPeakTime
            var currentTime = new TimeSpan(DateTime.Now.Hour, DateTime.Now.Minute, DateTime.Now.Second);
            var startTime = new TimeSpan(timeOffPeakStart.Value.Hour, timeOffPeakStart.Value.Minute,
                timeOffPeakStart.Value.Second);
            var endTime = new TimeSpan(timeOffPeakEnd.Value.Hour, timeOffPeakEnd.Value.Minute,
                timeOffPeakEnd.Value.Second);

            // Equal start and end times mean no off-peak window, so the result is false.
            if (startTime == endTime) //we are not using offPeakTimes
                return false;
            // Same-day window, for example start 01:00 and end 05:00. At 03:00 the result is true,
            // at 06:00 false. The comparisons are strict, so exactly 01:00 or 05:00 counts as
            // peak.
            if (startTime < endTime) //we are within the bounds - standard case
                return (currentTime < endTime) && (currentTime > startTime);

            // Window crossing midnight, for example start 22:00 and end 06:00. At 23:00 the
            // current time is after the start, and at 02:00 it is before the end, so both return
            // true. At 12:00 neither holds, so it returns false.
            return (currentTime < endTime) || (currentTime > startTime);
        }

        /// <summary>
        /// Applies the saved semicolon-separated group order to the flow panel. Each name's
        /// position becomes its child index, compared without case.
        /// </summary>
        private void ArrangeLoadDetailsDisplay()
        {
            // For example "Messages;users" puts the messages group at index 0 and users at index
            // 1. The remaining groups keep their relative positions after those moves.
            var currentOrder = Settings.Default.LoadDetailsDisplayOrder.Split(';').ToList();
            var i = 0;
            foreach (string groupName in currentOrder)
            {
                switch (groupName.ToLower())
                {
                    case "users":
                        flowLayoutPanelDirectoryLoadDetails.Controls.SetChildIndex(groupLoadDetailsUsers, i);
                        break;
                    case "lists":
                        flowLayoutPanelDirectoryLoadDetails.Controls.SetChildIndex(groupLoadDetailsLists, i);
                        break;
                    case "contacts":
                        flowLayoutPanelDirectoryLoadDetails.Controls.SetChildIndex(groupLoadDetailsContacts, i);
                        break;
                    case "vpimcontacts":
                        flowLayoutPanelDirectoryLoadDetails.Controls.SetChildIndex(groupLoadDetailsVpimContacts, i);
                        break;
                    case "partitions":
                        flowLayoutPanelDirectoryLoadDetails.Controls.SetChildIndex(groupLoadDetailsPartitions, i);
                        break;
                    case "searchspaces":
                        flowLayoutPanelDirectoryLoadDetails.Controls.SetChildIndex(groupLoadDetailsSearchSpaces, i);
                        break;
                    case "messages":
                        flowLayoutPanelDirectoryLoadDetails.Controls.SetChildIndex(groupLoadDetailsMessages, i);
                        break;
                    default:
                        if (Debugger.IsAttached) Debugger.Break(); //how did we get here???????
                        break;
                }
                // The index advances even for an unrecognised name, so a bad entry leaves a gap in
                // positions rather than shifting the groups after it.
                i++;
            }
        }

        /// <summary>
        /// Shows or hides the four columns of each load type according to the saved
        /// semicolon-separated set names. For example "users;messages" leaves 8 of these 28 columns
        /// visible. Contains is an exact match, so the names here must be lower case, unlike
        /// ArrangeLoadDetailsDisplay, which lowercases its input.
        /// </summary>
        private void UpdateGridColumnVisibleStates()
        {
            var visibleColPrefixes = Settings.Default.ColumnSetsToDisplay.Split(';').ToList();

            gridNodes.Columns[TableColumnNames.DirectoryUserLoadState.ToString()].Visible = visibleColPrefixes.Contains("users");
            gridNodes.Columns[TableColumnNames.DirectoryUserOperationErrors.ToString()].Visible = visibleColPrefixes.Contains("users");
            gridNodes.Columns[TableColumnNames.DirectoryUserOperationsExecuted.ToString()].Visible = visibleColPrefixes.Contains("users");
            gridNodes.Columns[TableColumnNames.DirectoryUserOperationsPending.ToString()].Visible = visibleColPrefixes.Contains("users");
            gridNodes.Columns[TableColumnNames.DirectoryListLoadState.ToString()].Visible = visibleColPrefixes.Contains("lists");
            gridNodes.Columns[TableColumnNames.DirectoryListOperationErrors.ToString()].Visible = visibleColPrefixes.Contains("lists");
            gridNodes.Columns[TableColumnNames.DirectoryListOperationsExecuted.ToString()].Visible = visibleColPrefixes.Contains("lists");
            gridNodes.Columns[TableColumnNames.DirectoryListOperationsPending.ToString()].Visible = visibleColPrefixes.Contains("lists");
            gridNodes.Columns[TableColumnNames.DirectoryContactLoadState.ToString()].Visible = visibleColPrefixes.Contains("contacts");
            gridNodes.Columns[TableColumnNames.DirectoryContactOperationErrors.ToString()].Visible = visibleColPrefixes.Contains("contacts");
            gridNodes.Columns[TableColumnNames.DirectoryContactOperationsExecuted.ToString()].Visible = visibleColPrefixes.Contains("contacts");
            gridNodes.Columns[TableColumnNames.DirectoryContactOperationsPending.ToString()].Visible = visibleColPrefixes.Contains("contacts");
            gridNodes.Columns[TableColumnNames.DirectoryVpimContactLoadState.ToString()].Visible = visibleColPrefixes.Contains("vpimcontacts");
            gridNodes.Columns[TableColumnNames.DirectoryVpimContactOperationErrors.ToString()].Visible = visibleColPrefixes.Contains("vpimcontacts");
            gridNodes.Columns[TableColumnNames.DirectoryVpimContactOperationsExecuted.ToString()].Visible = visibleColPrefixes.Contains("vpimcontacts");
            gridNodes.Columns[TableColumnNames.DirectoryVpimContactOperationsPending.ToString()].Visible = visibleColPrefixes.Contains("vpimcontacts");
            gridNodes.Columns[TableColumnNames.DirectorySearchSpaceLoadState.ToString()].Visible = visibleColPrefixes.Contains("searchspaces");
            gridNodes.Columns[TableColumnNames.DirectorySearchSpaceOperationErrors.ToString()].Visible = visibleColPrefixes.Contains("searchspaces");
            gridNodes.Columns[TableColumnNames.DirectorySearchSpaceOperationsExecuted.ToString()].Visible = visibleColPrefixes.Contains("searchspaces");
            gridNodes.Columns[TableColumnNames.DirectorySearchSpaceOperationsPending.ToString()].Visible = visibleColPrefixes.Contains("searchspaces");
            gridNodes.Columns[TableColumnNames.DirectoryPartitionLoadState.ToString()].Visible = visibleColPrefixes.Contains("partitions");
            gridNodes.Columns[TableColumnNames.DirectoryPartitionOperationErrors.ToString()].Visible = visibleColPrefixes.Contains("partitions");
            gridNodes.Columns[TableColumnNames.DirectoryPartitionOperationsExecuted.ToString()].Visible = visibleColPrefixes.Contains("partitions");
            gridNodes.Columns[TableColumnNames.DirectoryPartitionOperationsPending.ToString()].Visible = visibleColPrefixes.Contains("partitions");
            gridNodes.Columns[TableColumnNames.MessageLoadState.ToString()].Visible = visibleColPrefixes.Contains("messages");
            gridNodes.Columns[TableColumnNames.MessageOperationErrors.ToString()].Visible = visibleColPrefixes.Contains("messages");
            gridNodes.Columns[TableColumnNames.MessageOperationsExecuted.ToString()].Visible = visibleColPrefixes.Contains("messages");
            gridNodes.Columns[TableColumnNames.MessageOperationsPending.ToString()].Visible = visibleColPrefixes.Contains("messages");
        }

        /// <summary>
        /// Writes a banner block to the log with the application version, the server version and
        /// the database login name. Like the log cycle handler, it requires
        /// GlobalItems.CurrentConnectionServer to be set.
        /// </summary>
        private void DumpAppDetailsToLog()
        {
            Logger.Log("//////////////////////////////////////");
            Logger.Log("MALLET version =" + Application.ProductVersion);
            Logger.Log("Connection version=" +
                           GlobalItems.CurrentConnectionServer.UnityVersionString);
            Logger.Log("Logged into Connection as: " +
                           GlobalItems.CurrentConnectionServer
                               .DatabaseLoginName);
            Logger.Log("Search for \'(error)\' or \'(warning)\' to look for problems", false, false, true);
            Logger.Log("//////////////////////////////////////");
            Logger.Log("");
        }

        /// <summary>
        /// Deletes a profile from the directory or message store after the user confirms. The
        /// NoProfileString entry is never deleted, and a cancelled confirmation changes nothing.
        /// </summary>
        private void DeleteSelectedProfile(string pProfileName,  bool pIsDirectoryProfile = true)
        {
            if (pProfileName.Equals(NoProfileString))
                return;

            if (MessageBox.Show("Are you sure you want to delete profile: " + pProfileName + @"?",
                    "Confirm profile delete", MessageBoxButtons.OKCancel,
                    MessageBoxIcon.Question) == DialogResult.Cancel)
                return;

            if (pIsDirectoryProfile)
                SqliteDatabaseFunctions.DeleteDirectoryProfile(pProfileName);
            else
                SqliteDatabaseFunctions.DeleteMessageProfile(pProfileName);
            // Refilling the lists removes the deleted name from the combos.
            FillProfileLists();
        }

        #region MainGrid
        /// <summary>
        /// Binds the grid to _serverTableData and renames the two visible identity columns. It
        /// hides the location id, the credentials and every numeric state id column, then sorts
        /// rows by server name. The hidden id columns are still read by ColorRowByLocationObjectId.
        /// </summary>
        private void UpdateGridDisplay()
        {
            gridNodes.DataSource = _serverTableData;
            gridNodes.Columns[TableColumnNames.ServerName.ToString()].HeaderText = @"Server Name";
            gridNodes.Columns[TableColumnNames.ServerIp.ToString()].HeaderText = @"IP Address";
            gridNodes.Columns[TableColumnNames.LocationObjectId.ToString()].Visible = false;
            gridNodes.Columns[TableColumnNames.Password.ToString()].Visible = false;
            gridNodes.Columns[TableColumnNames.Login.ToString()].Visible = false;
            gridNodes.Columns[TableColumnNames.LoginStateId.ToString()].Visible = false;
            gridNodes.Columns[TableColumnNames.DirectoryUserLoadStateId.ToString()].Visible = false;
            gridNodes.Columns[TableColumnNames.DirectoryListLoadStateId.ToString()].Visible = false;
            gridNodes.Columns[TableColumnNames.DirectoryContactLoadStateId.ToString()].Visible = false;
            gridNodes.Columns[TableColumnNames.DirectoryVpimContactLoadStateId.ToString()].Visible = false;
            gridNodes.Columns[TableColumnNames.DirectoryPartitionLoadStateId.ToString()].Visible = false;
            gridNodes.Columns[TableColumnNames.DirectorySearchSpaceLoadStateId.ToString()].Visible = false;
            gridNodes.Columns[TableColumnNames.MessageLoadStateId.ToString()].Visible = false;
            gridNodes.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.DisableResizing;
            gridNodes.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.AllCells;

            gridNodes.AutoSize = true;

            // Only the header font is bolded. Cell fonts keep the grid's default.
            gridNodes.ColumnHeadersDefaultCellStyle.Font = new Font(gridNodes.Font, FontStyle.Bold);

            gridNodes.Sort(gridNodes.Columns[TableColumnNames.ServerName.ToString()], ListSortDirection.Ascending);
        }


        /// <summary>
        /// Looks at the connection network and finds other servers - Loads them to list
        /// </summary>
        private void PopulateListOfConnectionServersInNetwork()
        {
            // Queries the current server's database for every other location in its network,
            // excluding itself through the parameter, and adds one NetworkNode and one grid row
            // per result.
            DataTable dt = null;
            var locationSearch = "SELECT ObjectID,DisplayName,DestinationType,HostAddress, SMTPDomain, SystemVersion FROM vw_locationvms WHERE objectid <> ?";
            var returnVal = GlobalItems.CurrentConnectionServer.DatabaseFunctions.FillDataTableBlocking(locationSearch, out dt, false,
                GlobalItems.CurrentConnectionServer.PrimaryLocationObjectId);

            // On a failed query the error is logged and no nodes are added.
            if (!returnVal.Successful)
            {
                Logger.Log("(error) fetching Connection servers in PopulateListOfConnectionServersInNetwork in FormMain.cs:" + returnVal,
                    true);
                return;
            }
                

            foreach (DataRow row in dt.Rows)
            {
                // Each node uses the login name and password of the current server, so every
                // server in the network is contacted with those same credentials.
                var node = new NetworkNode(row["ObjectId"].ToString(),
                                                row["DisplayName"].ToString(),
                                                row["HostAddress"].ToString(),
                                                row["SMTPDomain"].ToString(),
                                                GlobalItems.CurrentConnectionServer.DatabaseLoginName,
                                                GlobalItems.CurrentConnectionServer.DatabaseLoginPassword);
                //setup the events
                node.ConnectionServer.ConnectionStatusChange += ConnectionServerLoginEventHandler;
                // TryAdd keeps any existing entry when the ObjectId is already a key. The grid
                // call below still runs with the new node.
                NetworkNodes.TryAdd(row["ObjectId"].ToString(), node);

                AddOrUpdateServerInGrid(node);
            }
        }

        /// <summary>
        /// Status change events can be raised on another thread. The handler calls itself again
        /// through Invoke so all grid work runs on the grid's thread.
        /// </summary>
        internal delegate void ConnectionServerLoginEventHandlerDelegate(ConnectionServer pConnectionServer);
        internal void ConnectionServerLoginEventHandler(ConnectionServer pConnectionServer)
        {
            //session status changed. Update servers in list.
            if (gridNodes.InvokeRequired)
            {
                gridNodes.Invoke(new ConnectionServerLoginEventHandlerDelegate(ConnectionServerLoginEventHandler),
                    pConnectionServer);
                return;
            }

            // Without a location id the node cannot be looked up in NetworkNodes, so the event is
            // dropped.
            if (string.IsNullOrEmpty(pConnectionServer.PrimaryLocationObjectId)) return; //cannot do anything if we do not have a number

            // The lock keeps one status update at a time within the row update and recolour step.
            lock(_loginLockObject)
            {
                NetworkNode node;
                // A node is found only if its dictionary key matches the server's
                // PrimaryLocationObjectId. Otherwise the miss is logged as an error.
                if (NetworkNodes.TryGetValue(pConnectionServer.PrimaryLocationObjectId, out node))
                {
                    UpdateConnectionServerStatus(node);
                    // Only this node's row is recoloured, by passing its id.
                    ColorRowByLocationObjectId(node.ConnectionServer.PrimaryLocationObjectId);
                }
                else
                {
                    if (Debugger.IsAttached) Debugger.Break();
                    Logger.Log(
                        "(error) finding network node object for Connection server in ConnectionServerLoginEventHandler", true);
                }
            }
        }

        /// <summary>
        /// Adds the node to NetworkNodes under its LocationObjectId if it is not already present,
        /// then adds or refreshes its grid row.
        /// </summary>
        internal void UpdateConnectionServerStatus(NetworkNode pNode)
        {
            //session status changed. Update servers in list.
            if (!NetworkNodes.ContainsKey(pNode.LocationObjectId))
                NetworkNodes.TryAdd(pNode.LocationObjectId, pNode);

            AddOrUpdateServerInGrid(pNode);
        }

        /// <summary>
        /// With an id, colours only the matching row and stops. With an empty id, colours every
        /// row. The colour is chosen from the numeric login state held in the hidden LoginStateId
        /// column.
        /// </summary>
        private void ColorRowByLocationObjectId(string pLocationObjectId = "")
        {
            foreach (DataGridViewRow row in gridNodes.Rows)
            {
                // When an id is given, rows whose hidden location id differs are skipped.
                if (!string.IsNullOrEmpty(pLocationObjectId) && !row.Cells[TableColumnNames.LocationObjectId.ToString()].Value.ToString().Equals(pLocationObjectId)) continue;

                // The cell holds the ConnectionStatus value as an integer, so it is parsed and
                // compared with the enum values cast to int.
                var state = int.Parse(row.Cells[TableColumnNames.LoginStateId.ToString()].Value.ToString());

                switch (state)
                {
                    case (int)ConnectionStatus.Connected:
                        row.DefaultCellStyle.BackColor = Color.SeaGreen;
                        break;
                    case (int)ConnectionStatus.Connecting:
                        row.DefaultCellStyle.BackColor = Color.Tomato;
                        break;
                    case (int)ConnectionStatus.ConnectionFailed:
                        row.DefaultCellStyle.BackColor = Color.DeepSkyBlue;
                        break;
                    case (int)ConnectionStatus.Disconnected:
                        row.DefaultCellStyle.BackColor = Color.DarkGray;
                        break;
                    // Any state not listed gets a plain gray row.
                    default:
                        if (Debugger.IsAttached) Debugger.Break();
                        row.DefaultCellStyle.BackColor = Color.Gray;
                        break;
                }
                // Location ids identify one row each here, so the loop ends after the first match.
                if (!string.IsNullOrEmpty(pLocationObjectId)) return; // all done - valid id passed
            }
        }



        #endregion //MainGrid

        #region delagates
        /// <summary>
        /// Timer ticks call this for each node. When called off the grid's thread, it calls itself
        /// again through Invoke.
        /// </summary>
        internal delegate void UpdateGridTestResultsDelegate(NetworkNode pNetworkNode);
        private void UpdateGridTestResults(NetworkNode pNetworkNode)
        {
            if (gridNodes.InvokeRequired)
            {
                try
                {
                    // Any exception from Invoke is discarded, and the method returns without
                    // updating the row.
                    gridNodes.Invoke(new UpdateGridTestResultsDelegate(UpdateGridTestResults), pNetworkNode);
                }
                catch { }
                return;
            }
                
            // On the grid's thread the row refresh goes through UpdateConnectionServerStatus, the
            // same path used by login status events.
            UpdateConnectionServerStatus(pNetworkNode);
        }

        #endregion //delegates
        #endregion //Utility Functions




    }
}
