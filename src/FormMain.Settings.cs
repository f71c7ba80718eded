/*
 * Saves and restores the main window's state and the user's profile choices, and keeps the
 * performance snapshot menu in step with its timer. Window position, size and snapshot interval go
 * to Settings.Default. Selected profile names, the off-peak flag and off-peak times go through
 * SqliteDatabaseFunctions. Profile combo boxes are rebuilt from the database with a placeholder
 * entry at index 0, and the stored name is selected again. The Checked flags of the six snapshot
 * menu items are the state SetTimerForPerformanceSnapshots reads, so callers first uncheck all of
 * them, then check one, and only then apply the timer.
 */
namespace ConnectionNetworkingTrafficGenerator
{
    using System;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.Drawing;
    using System.Windows.Forms;

    using ConnectionNetworkingTrafficGenerator.Properties;

    public partial class FormMain : Form
    {
        /// <summary>
        /// Writes the visible text of each combo box as the selected name for six peak and six
        /// off-peak directory profile types, plus the peak and off-peak message profiles. When the
        /// placeholder is selected, its NoProfileString text is what gets stored, exactly as shown.
        /// </summary>
        private void SaveAppSettings()
        {
            SqliteDatabaseFunctions.SetSelectedDirectoryProfileName(SqliteDatabaseFunctions.DirectoryProfileType.Contact, comboContactProfile.Text);
            SqliteDatabaseFunctions.SetSelectedDirectoryProfileName(SqliteDatabaseFunctions.DirectoryProfileType.VpimContact, comboVpimContactProfile.Text);
            SqliteDatabaseFunctions.SetSelectedDirectoryProfileName(SqliteDatabaseFunctions.DirectoryProfileType.Partition, comboPartitionProfile.Text);
            SqliteDatabaseFunctions.SetSelectedDirectoryProfileName(SqliteDatabaseFunctions.DirectoryProfileType.SearchSpace, comboSearchSpaceProfile.Text);
            SqliteDatabaseFunctions.SetSelectedDirectoryProfileName(SqliteDatabaseFunctions.DirectoryProfileType.List, comboListProfile.Text);
            SqliteDatabaseFunctions.SetSelectedDirectoryProfileName(SqliteDatabaseFunctions.DirectoryProfileType.User, comboUserProfile.Text);
            SqliteDatabaseFunctions.SetSelectedDirectoryProfileName(SqliteDatabaseFunctions.DirectoryProfileType.ContactOffPeak, comboOffPeakContactProfile.Text);
            SqliteDatabaseFunctions.SetSelectedDirectoryProfileName(SqliteDatabaseFunctions.DirectoryProfileType.VpimContactOffPeak, comboOffPeakVpimContactProfile.Text);
            SqliteDatabaseFunctions.SetSelectedDirectoryProfileName(SqliteDatabaseFunctions.DirectoryProfileType.PartitionOffPeak, comboOffPeakPartitionProfile.Text);
            SqliteDatabaseFunctions.SetSelectedDirectoryProfileName(SqliteDatabaseFunctions.DirectoryProfileType.SearchSpaceOffPeak, comboOffPeakSearchSpaceProfile.Text);
            SqliteDatabaseFunctions.SetSelectedDirectoryProfileName(SqliteDatabaseFunctions.DirectoryProfileType.ListOffPeak, comboOffPeakListProfile.Text);
            SqliteDatabaseFunctions.SetSelectedDirectoryProfileName(SqliteDatabaseFunctions.DirectoryProfileType.UserOffPeak, comboOffPeakUserProfile.Text);

            SqliteDatabaseFunctions.SetSelectedMessageProfileName(comboMessageProfile.Text);
            SqliteDatabaseFunctions.SetSelectedMessageOffPeakProfileName(comboOffPeakMessageProfile.Text);
        }

        /// <summary>
        /// Keeps the start and stop buttons opposite, so only the action that fits the current test
        /// state can be clicked.
        /// </summary>
        private void UpdateUiForTestStatus(bool pTestRunning)
        {
            buttonStartAllTests.Enabled = !pTestRunning;
            buttonStopAllTests.Enabled = pTestRunning;
        }

        /// <summary>
        /// Application settings are committed by Settings.Default.Save before the off-peak values
        /// are written. Those off-peak values go to the SQLite store, not to the settings file. The
        /// window's Left and Top are saved as they are, even when zero or negative.
        /// </summary>
        internal void SaveSettings()
        {
            Settings.Default.PosX = Left;
            Settings.Default.PosY = Top;
            Settings.Default.SizeW = Size.Width;
            Settings.Default.SizeH = Size.Height;
            Settings.Default.PerformanceSnapshotTimer = PerformanceSnapshotInterval;
            Settings.Default.Save();
            SqliteDatabaseFunctions.SetUseOffPeakProfiles(checkUseOffPeakSchedules.Checked);
            SqliteDatabaseFunctions.SetOffPeakStartAndStopTimes(timeOffPeakStart.Value, timeOffPeakEnd.Value);
        }

        internal void LoadSettings()
        {
            // Only positive stored values are applied, so a zero or negative value leaves the
            // window's current value as it is. For example, a saved PosX of -8 reopens the form at
            // its default left edge.
            if (Settings.Default.PosX > 0)
            {
                Left = Settings.Default.PosX;
            }
            if (Settings.Default.PosY > 0)
            {
                Top = Settings.Default.PosY;
            }
            if (Settings.Default.SizeW > 0)
            {
                Width = Settings.Default.SizeW;
            }
            if (Settings.Default.SizeH > 0)
            {
                Height = Settings.Default.SizeH;
            }

            // All six items are cleared first so that exactly one ends up checked after the switch
            // below.
            UncheckAllPerformanceSnapshotMenuItems();
            // ReSharper disable once SwitchStatementMissingSomeCases
            switch (Settings.Default.PerformanceSnapshotTimer)
            {
                // Cases are intervals in milliseconds (60000 ms is one minute, 3600000 ms is sixty
                // minutes) and match the values SetTimerForPerformanceSnapshots assigns.
                case 0:
                    performanceSnapshotNeverToolStripMenuItem.Checked = true;
                    break;
                case 60000:
                    performanceSnapshotEveryMinuteToolStripMenuItem.Checked = true;
                    break;
                case 300000:
                    performanceSnapshotEvery5MinutesToolStripMenuItem.Checked = true;
                    break;
                case 600000:
                    performanceSnapshotEvery10MinutesToolStripMenuItem.Checked = true;
                    break;
                case 1800000:
                    performanceSnapshotEvery30MinutesToolStripMenuItem.Checked = true;
                    break;
                case 3600000:
                    performanceSnapshotEvery60MinutesToolStripMenuItem.Checked = true;
                    break;
                // Any other stored value, such as 120000, stops in an attached debugger and then
                // falls back to Never, which leaves the timer disabled.
                default:
                    if (Debugger.IsAttached) { Debugger.Break(); }
                    performanceSnapshotNeverToolStripMenuItem.Checked = true;
                    break;
            }
            // Must follow the switch, because the timer setup is derived only from which menu item
            // is now checked.
            SetTimerForPerformanceSnapshots();

            checkUseOffPeakSchedules.Checked = SqliteDatabaseFunctions.GetUseOffPeakProfiles();
            DateTime startTime;
            DateTime endTime;
            SqliteDatabaseFunctions.GetOffPeakStartAndStopTimes(out startTime, out endTime);
            timeOffPeakEnd.Value = endTime;
            timeOffPeakStart.Value = startTime;
            // Called after the checkbox is restored so it gets the loaded value rather than the
            // designer's initial one.
            ChangePeakScheduleProfilesEnabledStatus(checkUseOffPeakSchedules.Checked);

            // Disabled last, after every control above has been assigned, so the freshly loaded
            // state starts with nothing pending to save.
            buttonSaveSettings.Enabled = false;
        }

        /// <summary>
        /// Rebuilds the list as NoProfileString followed by every directory profile name from the
        /// database, then selects the target name. The target is pDefaultProfileName when it is
        /// non-empty, otherwise the text the box showed before the rebuild. A null box returns
        /// without changes after breaking in an attached debugger.
        /// </summary>
        private void FillComboBoxWithDirectoryProfileNames(ComboBox pComboBox, string pDefaultProfileName = "")
        {
            if (pComboBox == null)
            {
                // Impossible :)
                if (Debugger.IsAttached) { Debugger.Break(); }
                return;
            }
            // Read before Items.Clear, which drops the current selection.
            string currentSelectedProfile = pComboBox.Text;
            if (!string.IsNullOrEmpty(pDefaultProfileName))
            {
                currentSelectedProfile = pDefaultProfileName;
            }
            pComboBox.Items.Clear();
            pComboBox.Items.Add(NoProfileString);
            foreach (string tempName in SqliteDatabaseFunctions.GetDirectoryProfileNames())
            {
                pComboBox.Items.Add(tempName);
            }
            // Index 0 is the fallback, so a name no longer in the database (for example a deleted
            // profile) leaves the placeholder selected.
            pComboBox.SelectedIndex = 0;
            for (int i = 0; i < pComboBox.Items.Count; i++)
            {
                // The match ignores case, so a saved "Load A" selects an item named "load a". The
                // loop starts at 0 and stops at the first hit, so a duplicate name selects its
                // first occurrence and a target equal to NoProfileString selects the placeholder.
                if (pComboBox.Items[i].ToString().Equals(currentSelectedProfile, StringComparison.InvariantCultureIgnoreCase))
                {
                    pComboBox.SelectedIndex = i;
                    break;
                }
            }
        }

        /// <summary>
        /// Same rebuild-and-reselect steps as the directory version, but filled from the message
        /// profile names. The same rules apply for null boxes, missing names, case and duplicates.
        /// </summary>
        private void FillComboBoxWithMessageProfileNames(ComboBox pComboBox, string pDefaultProfileName = "")
        {
            if (pComboBox == null)
            {
                // Impossible :)
                if (Debugger.IsAttached) { Debugger.Break(); }
                return;
            }
            string currentSelectedProfile = pComboBox.Text;
            if (!string.IsNullOrEmpty(pDefaultProfileName))
            {
                currentSelectedProfile = pDefaultProfileName;
            }
            pComboBox.Items.Clear();
            pComboBox.Items.Add(NoProfileString);
            foreach (string tempName in SqliteDatabaseFunctions.GetMessageProfileNames())
            {
                pComboBox.Items.Add(tempName);
            }
            pComboBox.SelectedIndex = 0;
            for (int i = 0; i < pComboBox.Items.Count; i++)
            {
                if (pComboBox.Items[i].ToString().Equals(currentSelectedProfile, StringComparison.InvariantCultureIgnoreCase))
                {
                    pComboBox.SelectedIndex = i;
                    break;
                }
            }
        }

        /// <summary>
        /// Loads the stored selection for each peak type into its combo box, then reuses the same
        /// local variables for the off-peak types. An empty stored name makes the fill method keep
        /// the box's own current text as the target instead.
        /// </summary>
        private void FillProfileLists()
        {
            // Performance peak profiles
            string contactProfileName = SqliteDatabaseFunctions.GetSelectedDirectoryProfileName(SqliteDatabaseFunctions.DirectoryProfileType.Contact);
            string vpimContactProfileName = SqliteDatabaseFunctions.GetSelectedDirectoryProfileName(SqliteDatabaseFunctions.DirectoryProfileType.VpimContact);
            string userProfileName = SqliteDatabaseFunctions.GetSelectedDirectoryProfileName(SqliteDatabaseFunctions.DirectoryProfileType.User);
            string listProfileName = SqliteDatabaseFunctions.GetSelectedDirectoryProfileName(SqliteDatabaseFunctions.DirectoryProfileType.List);
            string partitionProfileName = SqliteDatabaseFunctions.GetSelectedDirectoryProfileName(SqliteDatabaseFunctions.DirectoryProfileType.Partition);
            string searchSpaceProfileName = SqliteDatabaseFunctions.GetSelectedDirectoryProfileName(SqliteDatabaseFunctions.DirectoryProfileType.SearchSpace);
            string messageProfileName = SqliteDatabaseFunctions.GetSelectedMessageProfileName();
            FillComboBoxWithDirectoryProfileNames(comboContactProfile, contactProfileName);
            FillComboBoxWithDirectoryProfileNames(comboVpimContactProfile, vpimContactProfileName);
            FillComboBoxWithDirectoryProfileNames(comboListProfile, listProfileName);
            FillComboBoxWithDirectoryProfileNames(comboUserProfile, userProfileName);
            FillComboBoxWithDirectoryProfileNames(comboPartitionProfile, partitionProfileName);
            FillComboBoxWithDirectoryProfileNames(comboSearchSpaceProfile, searchSpaceProfileName);
            FillComboBoxWithMessageProfileNames(comboMessageProfile, messageProfileName);

            // Off-peak profiles
            contactProfileName = SqliteDatabaseFunctions.GetSelectedDirectoryProfileName(SqliteDatabaseFunctions.DirectoryProfileType.ContactOffPeak);
            vpimContactProfileName = SqliteDatabaseFunctions.GetSelectedDirectoryProfileName(SqliteDatabaseFunctions.DirectoryProfileType.VpimContactOffPeak);
            userProfileName = SqliteDatabaseFunctions.GetSelectedDirectoryProfileName(SqliteDatabaseFunctions.DirectoryProfileType.UserOffPeak);
            listProfileName = SqliteDatabaseFunctions.GetSelectedDirectoryProfileName(SqliteDatabaseFunctions.DirectoryProfileType.ListOffPeak);
            partitionProfileName = SqliteDatabaseFunctions.GetSelectedDirectoryProfileName(SqliteDatabaseFunctions.DirectoryProfileType.PartitionOffPeak);
            searchSpaceProfileName = SqliteDatabaseFunctions.GetSelectedDirectoryProfileName(SqliteDatabaseFunctions.DirectoryProfileType.SearchSpaceOffPeak);
            messageProfileName = SqliteDatabaseFunctions.GetSelectedMessageOffPeakProfileName();
            FillComboBoxWithDirectoryProfileNames(comboOffPeakContactProfile, contactProfileName);
            FillComboBoxWithDirectoryProfileNames(comboOffPeakVpimContactProfile, vpimContactProfileName);
            FillComboBoxWithDirectoryProfileNames(comboOffPeakListProfile, listProfileName);
            FillComboBoxWithDirectoryProfileNames(comboOffPeakUserProfile, userProfileName);
            FillComboBoxWithDirectoryProfileNames(comboOffPeakPartitionProfile, partitionProfileName);
            FillComboBoxWithDirectoryProfileNames(comboOffPeakSearchSpaceProfile, searchSpaceProfileName);
            FillComboBoxWithMessageProfileNames(comboOffPeakMessageProfile, messageProfileName);

            // Since we are refreshing which profile should be loaded, we need to disable the "Save" button... at least until the user makes another change, which should re-enable the save button
            buttonSaveSettings.Enabled = false;
        }
        /// <summary>
        /// Resets the six snapshot menu items so that the caller can check exactly one afterwards.
        /// </summary>
        private void UncheckAllPerformanceSnapshotMenuItems()
        {
            performanceSnapshotEvery10MinutesToolStripMenuItem.Checked = false;
            performanceSnapshotEvery30MinutesToolStripMenuItem.Checked = false;
            performanceSnapshotEvery5MinutesToolStripMenuItem.Checked = false;
            performanceSnapshotEvery60MinutesToolStripMenuItem.Checked = false;
            performanceSnapshotEveryMinuteToolStripMenuItem.Checked = false;
            performanceSnapshotNeverToolStripMenuItem.Checked = false;
        }

        /// <summary>
        /// Never disables the timer and returns without touching Interval. Otherwise the first
        /// checked item, tested in the order 10, 30, 5, 60 and then 1 minute, sets Interval before
        /// the timer is enabled. If none of the five interval items is checked, the existing
        /// Interval is kept and the timer still starts.
        /// </summary>
        private void SetTimerForPerformanceSnapshots()
        {
            if (performanceSnapshotNeverToolStripMenuItem.Checked)
            {
                timerTakePerformanceSnapshot.Enabled = false;
                return;
            }
            if (performanceSnapshotEvery10MinutesToolStripMenuItem.Checked)
            {
                // 600000 ms is ten minutes; the values below follow the same milliseconds scale.
                timerTakePerformanceSnapshot.Interval = 600000;
            }
            else if (performanceSnapshotEvery30MinutesToolStripMenuItem.Checked)
            {
                timerTakePerformanceSnapshot.Interval = 1800000;
            }
            else if (performanceSnapshotEvery5MinutesToolStripMenuItem.Checked)
            {
                timerTakePerformanceSnapshot.Interval = 300000;
            }
            else if (performanceSnapshotEvery60MinutesToolStripMenuItem.Checked)
            {
                timerTakePerformanceSnapshot.Interval = 3600000;
            }
            else if (performanceSnapshotEveryMinuteToolStripMenuItem.Checked)
            {
                timerTakePerformanceSnapshot.Interval = 60000;
            }
            // Enabled only after Interval is set, so the first tick uses the chosen interval.
            timerTakePerformanceSnapshot.Enabled = true;
        }

        /// <summary>
        /// Each snapshot menu handler follows the same uncheck, check, apply order. The choice
        /// takes effect on the timer at once but is not written to settings here.
        /// </summary>
        private void EveryMinuteToolStripMenuItem_Click(object sender, EventArgs e)
        {
            UncheckAllPerformanceSnapshotMenuItems();
            performanceSnapshotEveryMinuteToolStripMenuItem.Checked = true;
            SetTimerForPerformanceSnapshots();
        }

        /// <summary>
        /// Choosing Never goes through the same timer setup, which disables the timer.
        /// </summary>
        private void NeverToolStripMenuItem_Click(object sender, EventArgs e)
        {
            UncheckAllPerformanceSnapshotMenuItems();
            performanceSnapshotNeverToolStripMenuItem.Checked = true;
            SetTimerForPerformanceSnapshots();
        }

        private void Every5MinutesToolStripMenuItem_Click(object sender, EventArgs e)
        {
            UncheckAllPerformanceSnapshotMenuItems();
            performanceSnapshotEvery5MinutesToolStripMenuItem.Checked = true;
            SetTimerForPerformanceSnapshots();
        }

        private void Every10MinutesToolStripMenuItem_Click(object sender, EventArgs e)
        {
            UncheckAllPerformanceSnapshotMenuItems();
            performanceSnapshotEvery10MinutesToolStripMenuItem.Checked = true;
            SetTimerForPerformanceSnapshots();
        }

        private void Every30MinutesToolStripMenuItem_Click(object sender, EventArgs e)
        {
            UncheckAllPerformanceSnapshotMenuItems();
            performanceSnapshotEvery30MinutesToolStripMenuItem.Checked = true;
            SetTimerForPerformanceSnapshots();
        }

        private void Every60MinutesToolStripMenuItem_Click(object sender, EventArgs e)
        {
            UncheckAllPerformanceSnapshotMenuItems();
            performanceSnapshotEvery60MinutesToolStripMenuItem.Checked = true;
            SetTimerForPerformanceSnapshots();
        }

        /// <summary>
        /// The designer's components container is disposed only on an explicit dispose (disposing
        /// true) and when it exists, then the base form releases its own resources.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
