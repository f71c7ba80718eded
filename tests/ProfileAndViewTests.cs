/*
 * Drives FormMain through its private handlers by reflection and answers each modal dialog the
 * handler opens from a timer. The checks cover the combo boxes and buttons and also what
 * SqliteDatabaseFunctions stored. Each test instance snapshots every user setting in its
 * constructor, and Dispose writes the snapshot back and saves it. Answer is the piece the dialog
 * tests depend on: it arms a timer before calling the handler. Because the timer keeps ticking
 * while the handler is blocked showing its dialog, the answer runs inside that modal loop and
 * closes the dialog, which lets the handler return. Tests that call SqliteDatabaseFunctions
 * directly skip the window except to check what its lists show.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using ConnectionNetworkingTrafficGenerator.Properties;
using Xunit;

namespace ConnectionNetworkingTrafficGenerator.Tests
{
    /// <summary>
    /// The Profiles tab's Add, Edit and Delete buttons, Save Settings, the performance snapshot
    /// menu and the two view options, driven through FormMain's own handlers with their dialogs
    /// answered as a person would.
    /// </summary>
    public class ProfileAndViewTests : IDisposable
    {
        /// <summary>
        /// xUnit builds a new instance for every test, so each test gets its own snapshot, and
        /// Dispose restores it after that test alone.
        /// </summary>
        private readonly Dictionary<string, object> _userSettings;

        public ProfileAndViewTests()
        {
            StandInEnvironment.Ready();
            // Reads each property's current value through the Settings indexer and keys it by
            // name.
            _userSettings = Settings.Default.Properties.Cast<SettingsProperty>().ToDictionary(p => p.Name, p => Settings.Default[p.Name]);
        }

        /// <summary>
        /// Puts back the user settings the window and its dialogs saved, so the user's config file
        /// is left as it was found.
        /// </summary>
        public void Dispose()
        {
            foreach (KeyValuePair<string, object> setting in _userSettings)
            {
                Settings.Default[setting.Key] = setting.Value;
            }
            // Saving makes the restored values reach the user config file and not stay only in
            // memory.
            Settings.Default.Save();
        }

        /// <summary>
        /// Looks the field up on the owner's run-time type, so it works for dialogs that are only
        /// known as Form. Private fields declared on a base class are not found this way.
        /// </summary>
        private static T Get<T>(object pOwner, string pName)
        {
            return (T)pOwner.GetType().GetField(pName, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(pOwner);
        }

        private static void Call(FormMain pForm, string pMethod)
        {
            // Looked up by name alone, so an overloaded handler name would make this throw
            // AmbiguousMatchException.
            MethodInfo method = typeof(FormMain).GetMethod(pMethod, BindingFlags.NonPublic | BindingFlags.Instance);
            // Event handlers get the form as sender and EventArgs.Empty. Parameterless methods
            // such as FillProfileLists and LoadSettings get no arguments.
            method.Invoke(pForm, method.GetParameters().Length == 0 ? null : new object[] { pForm, EventArgs.Empty });
        }

        /// <summary>
        /// Runs pOpen, which shows a modal dialog, and hands that dialog to pAnswer once it is open.
        /// </summary>
        private static void Answer(Action pOpen, Action<Form> pAnswer)
        {
            // This is the Windows Forms timer, whose Tick runs on the UI thread through the
            // message loop that the modal dialog's own loop keeps pumping. That is how the answer
            // can run while pOpen is still blocked.
            using (var timer = new Timer { Interval = 50 })
            {
                timer.Tick += (s, e) =>
                {
                    // Takes the most recently opened visible form other than the main window;
                    // hidden forms are skipped.
                    Form dialog = Application.OpenForms.Cast<Form>().LastOrDefault(f => !(f is FormMain) && f.Visible);
                    // The dialog is not showing yet, so the timer keeps ticking until it is.
                    if (dialog == null)
                        return;
                    // Stopped before answering so that one dialog is answered only once.
                    timer.Stop();
                    pAnswer(dialog);
                };
                timer.Start();
                // Returns only after pAnswer has closed the dialog. If pOpen shows no dialog, it
                // returns straight away and the timer is disposed without ever firing.
                pOpen();
            }
        }

        /// <summary>
        /// Answers a confirmation message box with OK.
        /// </summary>
        private static void Confirm(Form pMessageBox)
        {
            // Setting DialogResult on a form shown modally ends its ShowDialog call with that
            // result.
            pMessageBox.DialogResult = DialogResult.OK;
        }

        private static void Fill(Form pDialog, string pTextBox, string pText)
        {
            Get<TextBox>(pDialog, pTextBox).Text = pText;
        }

        private static void Click(Form pDialog, string pButton)
        {
            // Raises the button's Click through its own handler, as a mouse click would.
            Get<Button>(pDialog, pButton).PerformClick();
        }

        [Fact]
        public void DirectoryProfileIsAddedEditedAndDeletedFromTheUserRow()
        {
            using (var form = new FormMain())
            {
                // Fills the profile combos before any dialog runs; the add, edit and delete
                // handlers work on those lists.
                Call(form, "FillProfileLists");
                var combo = Get<ComboBox>(form, "comboUserProfile");
                string addName = null;
                Answer(() => Call(form, "ButtonAddNewUserProfile_Click"), d =>
                {
                    addName = Get<TextBox>(d, "textName").Text;
                    Fill(d, "textName", "Tab users");
                    Fill(d, "textCreatesPerHour", "720");
                    Get<CheckBox>(d, "checkDeleteOldestObjectsFirst").Checked = true;
                    Click(d, "buttonOk");
                });
                // The add dialog opens with an empty name field.
                Assert.Equal("", addName);
                Assert.Equal("Tab users", combo.Text);
                // A newly added profile becomes the row's selection and turns on its Edit button.
                Assert.True(Get<Button>(form, "buttonEditUserProfile").Enabled);

                string shownCreates = null;
                Answer(() => Call(form, "ButtonEditUserProfile_Click"), d =>
                {
                    shownCreates = Get<TextBox>(d, "textCreatesPerHour").Text;
                    Fill(d, "textCreatesPerHour", "1000");
                    Click(d, "buttonOk");
                });
                // This second edit is cancelled, so the 5 typed here must never reach the
                // database; the stored value below stays 1000.
                Answer(() => Call(form, "ButtonEditUserProfile_Click"), d =>
                {
                    Fill(d, "textCreatesPerHour", "5");
                    Click(d, "buttonCancel");
                });
                TrafficProfile stored;
                Assert.True(SqliteDatabaseFunctions.GetDirectoryProfile("Tab users", out stored, FormMain.NoProfileString));
                // The edit dialog showed the 720 saved by the add, not a default.
                Assert.Equal("720", shownCreates);
                Assert.Equal(1000u, stored.CreatesPerHour);
                Assert.True(stored.DeleteOldestObjectsFirst);

                // Confirm answers the delete prompt with OK.
                Answer(() => Call(form, "ButtonDeleteUserProfile_Click"), Confirm);
                // The deleted name is also gone from another row's combo, so deleting refreshes
                // every list that showed the name.
                Assert.DoesNotContain("Tab users", Get<ComboBox>(form, "comboOffPeakListProfile").Items.Cast<string>());
                // With its profile gone, the row falls back to the no-profile entry and disables
                // Edit.
                Assert.Equal(FormMain.NoProfileString, combo.Text);
                Assert.False(Get<Button>(form, "buttonEditUserProfile").Enabled);
                Assert.False(SqliteDatabaseFunctions.DoesDirectoryProfileExist("Tab users"));
            }
        }

        [Fact]
        public void OffPeakMessageProfileIsAddedEditedAndDeleted()
        {
            using (var form = new FormMain())
            {
                Call(form, "FillProfileLists");
                // The same add, edit and delete path, now for the off-peak message row, whose
                // profiles are stored as message profiles.
                Answer(() => Call(form, "buttonAddNewMessageOffPeakProfile_Click"), d =>
                {
                    Fill(d, "textName", "Tab night mail");
                    Fill(d, "textSmallSendsToUserPerHour", "60");
                    Click(d, "buttonOk");
                });
                Assert.Equal("Tab night mail", Get<ComboBox>(form, "comboOffPeakMessageProfile").Text);

                string shownSends = null;
                Answer(() => Call(form, "buttonEditMessageOffPeakProfile_Click"), d =>
                {
                    shownSends = Get<TextBox>(d, "textSmallSendsToUserPerHour").Text;
                    Get<CheckBox>(d, "checkClearLocalMailboxes").Checked = true;
                    Click(d, "buttonOk");
                });
                MessageProfile stored;
                Assert.True(SqliteDatabaseFunctions.GetMessageProfile("Tab night mail", out stored, FormMain.NoProfileString));
                // The edit dialog showed the value saved on add. The stored profile also keeps the
                // box that was checked during the edit.
                Assert.Equal("60", shownSends);
                Assert.True(stored.ClearLocalMailboxesAtStartup);

                Answer(() => Call(form, "buttonDeleteMessageOffPeakProfile_Click"), Confirm);
                Assert.False(SqliteDatabaseFunctions.DoesMessageProfileExist("Tab night mail"));
                // The day message combo no longer lists the deleted off-peak profile either.
                Assert.DoesNotContain("Tab night mail", Get<ComboBox>(form, "comboMessageProfile").Items.Cast<string>());
            }
        }

        [Fact]
        public void SavedSelectionsScheduleAndWindowComeBackInANewWindow()
        {
            // The profiles are stored beforehand so that FillProfileLists can offer them for
            // selection.
            SqliteDatabaseFunctions.AddDirectoryProfile(new TrafficProfile { Name = "Saved spaces" });
            SqliteDatabaseFunctions.AddMessageProfile(new MessageProfile { Name = "Saved mail" });
            // Only the time of day of this value is compared after the restart.
            var start = new DateTime(2026, 1, 1, 22, 30, 0);
            using (var form = new FormMain())
            {
                // LoadSettings runs before FillProfileLists here, in the same order the second
                // window uses to read the values back.
                Call(form, "LoadSettings");
                Call(form, "FillProfileLists");
                Get<ComboBox>(form, "comboSearchSpaceProfile").SelectedItem = "Saved spaces";
                // Changing a selection turns Save Settings on, and saving turns it off again.
                Assert.True(Get<Button>(form, "buttonSaveSettings").Enabled);
                Get<ComboBox>(form, "comboOffPeakMessageProfile").SelectedItem = "Saved mail";
                Get<CheckBox>(form, "checkUseOffPeakSchedules").Checked = true;
                Get<DateTimePicker>(form, "timeOffPeakStart").Value = start;
                // The window bounds are saved too, and they are checked after the restart.
                form.SetBounds(40, 30, 1300, 800);
                Call(form, "buttonSaveSettings_Click");
                Assert.False(Get<Button>(form, "buttonSaveSettings").Enabled);
            }
            // A second FormMain reads back everything the first one saved.
            using (var form = new FormMain())
            {
                Call(form, "LoadSettings");
                Call(form, "FillProfileLists");
                Assert.Equal("Saved spaces", Get<ComboBox>(form, "comboSearchSpaceProfile").Text);
                Assert.Equal("Saved mail", Get<ComboBox>(form, "comboOffPeakMessageProfile").Text);
                Assert.True(Get<CheckBox>(form, "checkUseOffPeakSchedules").Checked);
                Assert.Equal(start.TimeOfDay, Get<DateTimePicker>(form, "timeOffPeakStart").Value.TimeOfDay);
                Assert.Equal(new[] { 40, 30, 1300, 800 }, new[] { form.Left, form.Top, form.Width, form.Height });
                // With the schedule on and an off-peak message profile selected, its Edit button
                // is enabled.
                Assert.True(Get<Button>(form, "buttonEditMessageOffPeakProfile").Enabled);

                // Turning the schedule off disables the off-peak combo, its Edit button and the
                // start time picker.
                Get<CheckBox>(form, "checkUseOffPeakSchedules").Checked = false;
                Assert.False(Get<ComboBox>(form, "comboOffPeakMessageProfile").Enabled);
                Assert.False(Get<Button>(form, "buttonEditMessageOffPeakProfile").Enabled);
                Assert.False(Get<DateTimePicker>(form, "timeOffPeakStart").Enabled);
            }
        }

        [Fact]
        public void SnapshotMenuKeepsOneIntervalCheckedAcrossARestart()
        {
            string[] items =
            {
                "performanceSnapshotNeverToolStripMenuItem", "performanceSnapshotEveryMinuteToolStripMenuItem",
                "performanceSnapshotEvery5MinutesToolStripMenuItem", "performanceSnapshotEvery10MinutesToolStripMenuItem",
                "performanceSnapshotEvery30MinutesToolStripMenuItem", "performanceSnapshotEvery60MinutesToolStripMenuItem"
            };
            using (var form = new FormMain())
            {
                // Two intervals are clicked in turn; only the last one may stay checked.
                Call(form, "Every5MinutesToolStripMenuItem_Click");
                Call(form, "Every30MinutesToolStripMenuItem_Click");
                Assert.Equal(new[] { items[4] }, items.Where(i => Get<ToolStripMenuItem>(form, i).Checked));
                // 30 minutes is 30 × 60 × 1000 = 1,800,000 ms.
                Assert.Equal(1800000, form.PerformanceSnapshotInterval);
                form.SaveSettings();
            }
            using (var form = new FormMain())
            {
                // The public LoadSettings alone must restore both the checked item and the
                // interval.
                form.LoadSettings();
                Assert.Equal(new[] { items[4] }, items.Where(i => Get<ToolStripMenuItem>(form, i).Checked));
                Assert.Equal(1800000, form.PerformanceSnapshotInterval);
            }
        }

        [Fact]
        public void DisplayOrderAndGridColumnSetsAreAppliedAndKept()
        {
            // Seven group keys joined by semicolons; both display settings start out listing all
            // of them.
            const string AllGroups = "users;lists;contacts;vpimcontacts;partitions;searchspaces;messages";
            // The current server is saved so the finally block can restore it; the window's load
            // needs a logged-in server.
            var server = GlobalItems.CurrentConnectionServer;
            GlobalItems.CurrentConnectionServer = StandInEnvironment.Login("127.0.0.1");
            Settings.Default.LoadDetailsDisplayOrder = AllGroups;
            Settings.Default.ColumnSetsToDisplay = AllGroups;
            try
            {
                using (var form = new FormMain())
                {
                    // Runs Load and Shown as opening the window does, so the saved order and
                    // column sets are applied.
                    Call(form, "FormMain_Load");
                    Call(form, "FormMain_Shown");
                    // Moving a group down and then cancelling must leave the saved order
                    // unchanged.
                    Answer(() => Call(form, "SetLoadDetailsDisplayOrderToolStripMenuItem_Click"), d =>
                    {
                        Click(d, "buttonDown");
                        Click(d, "buttonCancel");
                    });
                    Assert.Equal(AllGroups, Settings.Default.LoadDetailsDisplayOrder);
                    // The same Down press confirmed with OK swaps the first two groups, as the
                    // check after Reload shows.
                    Answer(() => Call(form, "SetLoadDetailsDisplayOrderToolStripMenuItem_Click"), d =>
                    {
                        Click(d, "buttonDown");
                        Click(d, "buttonOk");
                    });
                    Answer(() => Call(form, "SetGridColumnDisplayOptionsToolStripMenuItem_Click"), d =>
                    {
                        // Unchecks the first column set, users, so the user load state column must
                        // disappear from the grid.
                        Get<CheckedListBox>(d, "listColumnSets").SetItemChecked(0, false);
                        Click(d, "buttonOk");
                    });

                    var panel = Get<FlowLayoutPanel>(form, "flowLayoutPanelDirectoryLoadDetails");
                    // The panel now shows lists before users, matching the new order.
                    Assert.Equal(0, panel.Controls.GetChildIndex(Get<GroupBox>(form, "groupLoadDetailsLists")));
                    Assert.Equal(1, panel.Controls.GetChildIndex(Get<GroupBox>(form, "groupLoadDetailsUsers")));
                    var grid = Get<DataGridView>(form, "gridNodes");
                    Assert.False(grid.Columns["DirectoryUserLoadState"].Visible);
                    Assert.True(grid.Columns["DirectoryListLoadState"].Visible);
                }
                // Reload re-reads the saved values, which proves the dialogs saved them and did
                // not just change them in memory.
                Settings.Default.Reload();
                Assert.StartsWith("lists;users;", Settings.Default.LoadDetailsDisplayOrder);
                // Removing the leading "users;" leaves the other six column sets, still in their
                // original order.
                Assert.Equal(AllGroups.Substring("users;".Length), Settings.Default.ColumnSetsToDisplay);
            }
            finally
            {
                // Restored even if an assertion fails, so later tests see the server they expect.
                GlobalItems.CurrentConnectionServer = server;
            }
        }

        [Fact]
        public void DeletingAMessageProfileLeavesTheDirectoryProfileOfThatName()
        {
            // Directory and message profiles are stored apart, so the same name can exist in both
            // and deleting one leaves the other.
            SqliteDatabaseFunctions.AddDirectoryProfile(new TrafficProfile { Name = "Shared name" });
            SqliteDatabaseFunctions.AddMessageProfile(new MessageProfile { Name = "Shared name" });
            Assert.True(SqliteDatabaseFunctions.DeleteMessageProfile("Shared name"));
            Assert.False(SqliteDatabaseFunctions.DoesMessageProfileExist("Shared name"));
            Assert.True(SqliteDatabaseFunctions.DoesDirectoryProfileExist("Shared name"));
        }

        [Fact]
        public void ReAddingReplacesTheProfileAndAnEmptyNameIsRefused()
        {
            // The result of this first add is not checked. The second add, with the same name,
            // must succeed and replace it.
            SqliteDatabaseFunctions.AddDirectoryProfile(new TrafficProfile { Name = "Twice", CreatesPerHour = 1 });
            Assert.True(SqliteDatabaseFunctions.AddDirectoryProfile(new TrafficProfile { Name = "Twice", CreatesPerHour = 2 }));
            TrafficProfile stored;
            Assert.True(SqliteDatabaseFunctions.GetDirectoryProfile("Twice", out stored, FormMain.NoProfileString));
            Assert.Equal(2u, stored.CreatesPerHour);
            // Exactly one entry with this name exists, so a re-add replaces the profile and does
            // not duplicate it.
            Assert.Single(SqliteDatabaseFunctions.GetDirectoryProfileNames(), n => n == "Twice");

            // An empty name is refused for both kinds of profile.
            Assert.False(SqliteDatabaseFunctions.AddDirectoryProfile(new TrafficProfile { Name = "" }));
            Assert.False(SqliteDatabaseFunctions.AddMessageProfile(new MessageProfile { Name = "" }));
            using (var form = new FormMain())
            {
                Call(form, "FillProfileLists");
                // No empty entry turns up in the lists the window fills from the store.
                Assert.DoesNotContain("", Get<ComboBox>(form, "comboUserProfile").Items.Cast<string>());
                Assert.DoesNotContain("", Get<ComboBox>(form, "comboMessageProfile").Items.Cast<string>());
            }
        }
    }
}
