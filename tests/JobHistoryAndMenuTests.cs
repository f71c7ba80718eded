/*
 * Exercises the job history window and the main window's menus by calling their private click
 * handlers through reflection, and answers each dialog they raise from a timer. The static
 * constructor puts a shell script named xdg-open at the front of PATH, and the script adds its
 * first argument to a temp file, so Opened can report what the program asked the desktop to open.
 * Jobs are made through StandInEnvironment and SqliteDatabaseFunctions. Checks read back the
 * SQLite store or the window's private grids, text boxes and buttons. FormMain.Default is one
 * instance used by many tests, so tests that set its current job or a setting restore it in
 * finally blocks.
 */
using System;
using System.Data;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Calranex.Utility;
using ConnectionNetworkingTrafficGenerator.Properties;
using Xunit;

namespace ConnectionNetworkingTrafficGenerator.Tests
{
    /// <summary>
    /// The job history window and the File, Edit and Help menu commands, through the handlers the
    /// menus and buttons are wired to. What the program hands to the desktop opener is recorded by
    /// an xdg-open put first on the PATH.
    /// </summary>
    public class JobHistoryAndMenuTests
    {
        /// <summary>
        /// The file the script adds to. Opened deletes it before each action, so only that action's
        /// opens are read.
        /// </summary>
        private static readonly string _openedRecord;

        static JobHistoryAndMenuTests()
        {
            StandInEnvironment.Ready();
            // A new folder for each run keeps its record apart from those of other runs.
            string folder = Path.Combine(Path.GetTempPath(), "TrafficGeneratorOpener_" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            _openedRecord = Path.Combine(folder, "opened.txt");
            string opener = Path.Combine(folder, "xdg-open");
            // The script adds its first argument as one line at the end of the record file. printf
            // with %s writes the path literally, even if it holds backslashes or percent signs.
            File.WriteAllText(opener, "#!/bin/sh\nprintf '%s\\n' \"$1\" >> '" + _openedRecord + "'\n");
            // The script must be executable to be found by name on PATH. WaitForExit makes sure
            // the bit is set before any test can use it.
            Process.Start(new ProcessStartInfo("chmod", "+x \"" + opener + "\"") { UseShellExecute = false }).WaitForExit();
            // Putting the folder first makes this xdg-open the one found by this process and the
            // processes it starts.
            Environment.SetEnvironmentVariable("PATH", folder + Path.PathSeparator + Environment.GetEnvironmentVariable("PATH"));
            // The main window's timers would act on the test's current job while dialogs pump messages.
            foreach (FieldInfo field in typeof(FormMain).GetFields(BindingFlags.Instance | BindingFlags.NonPublic)
                         .Where(f => f.FieldType == typeof(Timer)))
            {
                ((Timer)field.GetValue(FormMain.Default)).Enabled = false;
            }
        }

        #region Helpers

        /// <summary>
        /// Reads a private instance field by name. A wrong name makes GetField return null, and the
        /// call then throws NullReferenceException.
        /// </summary>
        private static object Field(object pTarget, string pName)
        {
            return pTarget.GetType().GetField(pName, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(pTarget);
        }

        /// <summary>
        /// Runs a private event handler as its menu item or button would, answering each modal
        /// window it opens, in turn, with the next of pAnswers.
        /// </summary>
        private static void Click(object pTarget, string pHandler, params Action<Form>[] pAnswers)
        {
            // Forms already open are noted, so only windows that appear while the handler runs
            // count as its dialogs.
            var seen = Application.OpenForms.Cast<Form>().ToList();
            int next = 0;
            // A WinForms timer ticks on the UI thread, so it still fires inside the modal loop a
            // dialog runs while the Invoke below is blocked.
            var timer = new Timer { Interval = 100 };
            timer.Tick += (s, e) =>
            {
                Form dialog = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.Visible && !seen.Contains(f));
                // A tick does nothing when no new visible form has appeared or every answer has
                // been used.
                if (dialog == null || next >= pAnswers.Length) return;
                // The dialog is marked as seen before it is answered, so a later tick can't answer
                // it again while it closes.
                seen.Add(dialog);
                pAnswers[next++](dialog);
            };
            timer.Start();
            try
            {
                // The handler gets the target as sender and EventArgs.Empty as data. GetMethod
                // returns null for a wrong name, which fails the test.
                pTarget.GetType().GetMethod(pHandler, BindingFlags.Instance | BindingFlags.NonPublic)
                    .Invoke(pTarget, new object[] { pTarget, EventArgs.Empty });
            }
            finally
            {
                // Disposing the timer even when the handler throws stops it from answering dialogs
                // in later tests.
                timer.Dispose();
            }
            // Fails when fewer dialogs came than answers were given. For example, two answers and
            // one message box leave next at 1.
            Assert.Equal(pAnswers.Length, next);
        }

        private static Action<Form> Answer(DialogResult pResult)
        {
            // Setting DialogResult on a modal form closes it and makes ShowDialog return that
            // value.
            return f => f.DialogResult = pResult;
        }

        /// <summary>
        /// The path the desktop opener was started with while pAction ran.
        /// </summary>
        private static string Opened(Action pAction)
        {
            // The record is deleted first, so any text found afterwards was written during
            // pAction.
            File.Delete(_openedRecord);
            pAction();
            // Polls, because xdg-open runs as its own process and may write after pAction returns.
            Assert.True(StandInEnvironment.WaitFor(() => File.Exists(_openedRecord) && File.ReadAllText(_openedRecord).Length > 0));
            // Trim drops the newline the script adds. If several paths were opened, all of their
            // lines come back together.
            return File.ReadAllText(_openedRecord).Trim();
        }

        /// <summary>
        /// A job recorded, given statistics for one engine on cxn-bravo and closed, as a run does.
        /// </summary>
        private static string ClosedJob(int pCreates, string pMessageProfileName = "")
        {
            // The message profile name is stored with the job. The export test relies on this to
            // find the profile's settings in the report.
            string jobId = StandInEnvironment.NewJob(pMessageProfileName);
            // pCreates is the value read back later as Creates. The other counts are fixed.
            Assert.True(SqliteDatabaseFunctions.WriteJobStatistics(jobId, StandInEnvironment.Node("127.0.0.2"), "TrafficEngineUser", 0, pCreates, 2, 1, 0, 0, 0));
            // Closing the job gives it the end state of a finished run, unlike the running job in
            // the export test.
            Assert.True(SqliteDatabaseFunctions.UpdateLoadJob(jobId));
            return jobId;
        }

        /// <summary>
        /// The job window shown, with pJobId selected in the history grid when given.
        /// </summary>
        private static FormJobView JobWindow(string pJobId = null)
        {
            var window = new FormJobView();
            window.Show();
            // DoEvents lets the messages queued by showing the window run before the grid is read.
            Application.DoEvents();
            if (pJobId != null)
            {
                Select(window, pJobId);
            }
            return window;
        }

        private static void Select(FormJobView pWindow, string pJobId)
        {
            var grid = (DataGridView)Field(pWindow, "gridJobHistory");
            // Single throws unless exactly one row holds the job id. Setting CurrentCell moves the
            // current row, and the window acts on that during DoEvents.
            grid.CurrentCell = grid.Rows.Cast<DataGridViewRow>().Single(r => r.Cells["JobId"].Value.ToString() == pJobId).Cells["StartTime"];
            Application.DoEvents();
        }

        private static string SelectedJob(FormJobView pWindow)
        {
            var grid = (DataGridView)Field(pWindow, "gridJobHistory");
            // Gives null when the grid has no current row, as after the history is cleared.
            return grid.CurrentRow == null ? null : grid.CurrentRow.Cells["JobId"].Value.ToString();
        }

        private static bool Enabled(FormJobView pWindow, string pButton)
        {
            return ((Button)Field(pWindow, pButton)).Enabled;
        }

        private static void SetCurrentJob(string pJobId)
        {
            // CurrentJobId is non-public on FormMain, so it is set through reflection. Callers set
            // it back to null when done.
            typeof(FormMain).GetProperty("CurrentJobId", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(FormMain.Default, pJobId);
        }

        #endregion

        #region Job history window

        [Fact]
        public void SelectingAJobShowsItsStatisticsAndRunTime()
        {
            // An older job is added, so the selected job is not the only row and is not at the row
            // position the sort gives it.
            ClosedJob(1);
            string jobId = ClosedJob(7);
            using (FormJobView window = JobWindow())
            {
                // Newest first, so the grid's rows are no longer in the table's order.
                var grid = (DataGridView)Field(window, "gridJobHistory");
                grid.Sort(grid.Columns["StartTime"], System.ComponentModel.ListSortDirection.Descending);
                Select(window, jobId);
                var stats = (DataGridView)Field(window, "gridJobStats");
                // Single asserts that the stats grid shows exactly one row for the selected job,
                // holding the 7 creates ClosedJob wrote.
                Assert.Equal(7L, Convert.ToInt64(stats.Rows.Cast<DataGridViewRow>().Single().Cells["Creates"].Value));
                // The total runtime must begin with a two-digit hours, minutes and seconds form.
                Assert.Matches(@"^\d\d:\d\d:\d\d", ((TextBox)Field(window, "textJobHistoryTotalRuntime")).Text);
                Assert.True(Enabled(window, "buttonShowJobLog") && Enabled(window, "buttonExportToXml") && Enabled(window, "buttonExportToJson"));
            }
        }

        [Fact]
        public void ViewLogOpensTheJobsLogFile()
        {
            string jobId = ClosedJob(1);
            using (FormJobView window = JobWindow(jobId))
            {
                // The log button must open the file Logger is writing to now.
                Assert.Equal(Logger.CurrentLogFileName, Opened(() => Click(window, "buttonShowJobLog_Click")));
            }
        }

        [Theory]
        [InlineData("buttonExportToXml_Click", ".xml", "<Creates>5</Creates>", "<LocalTargetUsersToCreate>3</LocalTargetUsersToCreate>")]
        [InlineData("buttonExportToJson_Click", ".json", "\"Creates\":5", "\"LocalTargetUsersToCreate\":3")]
        public void ExportWritesTheJobBesideTheLogAndOffersToOpenIt(string pHandler, string pExtension, string pStatsText, string pProfileText)
        {
            // The profile's LocalTargetUsersToCreate of 3 must show up in the export, so the
            // report has to include the job's message profile.
            Assert.True(SqliteDatabaseFunctions.AddMessageProfile(new MessageProfile { Name = "Export mail", LocalTargetUsersToCreate = 3 }));
            string jobId = ClosedJob(5, "Export mail");
            // A job still running has no end time yet.
            string runningJobId = StandInEnvironment.NewJob();
            string folder = Path.GetDirectoryName(Logger.CurrentLogFileName);
            using (FormJobView window = JobWindow(jobId))
            {
                // Yes accepts the offer to open the file, so the path that was opened is the
                // exported file itself.
                string opened = Opened(() => Click(window, pHandler, Answer(DialogResult.Yes)));
                Assert.Equal(folder, Path.GetDirectoryName(opened));
                // The file name ends with an underscore, the job id and the format's extension, in
                // the log's folder.
                Assert.EndsWith("_" + jobId + pExtension, opened);
                string report = File.ReadAllText(opened);
                Assert.Contains(jobId, report);
                Assert.Contains("cxn-bravo", report);
                Assert.Contains(pStatsText, report);
                Assert.Contains(pProfileText, report);

                // Exporting a job with no end time must still work and name that job.
                Select(window, runningJobId);
                opened = Opened(() => Click(window, pHandler, Answer(DialogResult.Yes)));
                Assert.Contains(runningJobId, File.ReadAllText(opened));
            }
        }

        [Fact]
        public void RefreshKeepsTheSelectedJob()
        {
            string jobId = ClosedJob(1);
            ClosedJob(1);
            using (FormJobView window = JobWindow(jobId))
            {
                // The refresh must reload the grid and select the same job again, not move to
                // another row.
                Click(window, "refreshToolStripMenuItem_Click");
                Assert.Equal(jobId, SelectedJob(window));
            }
        }

        [Fact]
        public void ClearJobHistoryAsksAndKeepsTheCurrentJob()
        {
            string oldJobId = ClosedJob(1);
            string currentJobId = ClosedJob(2);
            SetCurrentJob(currentJobId);
            try
            {
                using (FormJobView window = JobWindow())
                {
                    // No leaves the history alone, so the old job still has its statistics row.
                    Click(window, "clearJobHistoryToolStripMenuItem_Click", Answer(DialogResult.No));
                    Assert.True(SqliteDatabaseFunctions.GetJobStatsTable(oldJobId, out DataTable kept) && kept.Rows.Count == 1);

                    // Yes clears every job except the current one, together with their statistics,
                    // and the current job stays selected.
                    Click(window, "clearJobHistoryToolStripMenuItem_Click", Answer(DialogResult.Yes));
                    Assert.True(SqliteDatabaseFunctions.GetJobHistoryTable(out DataTable jobs));
                    Assert.Equal(new[] { currentJobId }, jobs.Rows.Cast<DataRow>().Select(r => r["JobId"].ToString()));
                    Assert.True(SqliteDatabaseFunctions.GetJobStatsTable(oldJobId, out DataTable gone) && gone.Rows.Count == 0);
                    Assert.True(SqliteDatabaseFunctions.GetJobStatsTable(currentJobId, out DataTable stats) && stats.Rows.Count == 1);
                    Assert.Equal(currentJobId, SelectedJob(window));
                }
            }
            finally
            {
                SetCurrentJob(null);
            }
        }

        [Fact]
        public void ClearPerformanceHistoryAsksAndKeepsTheCurrentJob()
        {
            string oldJobId = StandInEnvironment.NewJob();
            string currentJobId = StandInEnvironment.NewJob();
            Assert.True(SqliteDatabaseFunctions.AddPerformanceData(oldJobId, 1, "cxn-alpha", "L1", 1, 0, 0, 0));
            Assert.True(SqliteDatabaseFunctions.AddPerformanceData(currentJobId, 1, "cxn-alpha", "L1", 1, 0, 0, 0));
            Func<string, long> rows = pJobId =>
            {
                // FillDataTable takes a plain query string, so the job id is written into the
                // text.
                SettingsSqliteDatabaseFunctions.FillDataTable("SELECT COUNT(*) FROM JobPerformance WHERE JobId='" + pJobId + "'", out DataTable count);
                return Convert.ToInt64(count.Rows[0][0]);
            };
            SetCurrentJob(currentJobId);
            try
            {
                using (FormJobView window = JobWindow())
                {
                    // No must leave the old job's performance row in place.
                    Click(window, "clearPerformanceHistoryToolStripMenuItem_Click", Answer(DialogResult.No));
                    Assert.Equal(1, rows(oldJobId));

                    // Two answers are needed: Yes confirms the clear, and OK closes the message
                    // that follows it.
                    Click(window, "clearPerformanceHistoryToolStripMenuItem_Click", Answer(DialogResult.Yes), Answer(DialogResult.OK));
                    Assert.Equal(0, rows(oldJobId));
                    Assert.Equal(1, rows(currentJobId));
                }
            }
            finally
            {
                SetCurrentJob(null);
            }
        }

        [Fact]
        public void WithNoJobsTheLogAndExportButtonsAreDisabled()
        {
            ClosedJob(1);
            using (FormJobView window = JobWindow())
            {
                // No current job is set, so clearing removes every job and leaves the grid with no
                // row to select.
                Click(window, "clearJobHistoryToolStripMenuItem_Click", Answer(DialogResult.Yes));
                Assert.Null(SelectedJob(window));
                Assert.False(Enabled(window, "buttonShowJobLog") || Enabled(window, "buttonExportToXml") || Enabled(window, "buttonExportToJson"));
            }
        }

        [Fact]
        public void JobStatisticsKeepOneRowPerEngineAndServerWithTheLatestCounts()
        {
            string jobId = ClosedJob(3);
            // A second write for the same job, server and engine replaces the counts instead of
            // adding a row, so 3 becomes 9.
            Assert.True(SqliteDatabaseFunctions.WriteJobStatistics(jobId, StandInEnvironment.Node("127.0.0.2"), "TrafficEngineUser", 0, 9, 2, 1, 0, 0, 0));
            Assert.True(SqliteDatabaseFunctions.GetJobStatsTable(jobId, out DataTable stats));
            Assert.Equal(9L, Convert.ToInt64(stats.Rows.Cast<DataRow>().Single()["Creates"]));

            // Engines stopping at once write their first statistics together.
            var node = StandInEnvironment.Node("127.0.0.3");
            // Twenty rounds give the two writers more chances to collide. The barrier releases
            // both threads at the same moment.
            for (int i = 0; i < 20; i++)
            {
                string concurrentJobId = StandInEnvironment.NewJob();
                var barrier = new System.Threading.Barrier(2);
                var writers = Enumerable.Range(1, 2).Select(creates => new System.Threading.Thread(() =>
                {
                    barrier.SignalAndWait();
                    // The threads write different Creates values, 1 and 2, under one key, and only
                    // one row may result.
                    SqliteDatabaseFunctions.WriteJobStatistics(concurrentJobId, node, "MessageTrafficEngine", 1, creates, 0, 0, 0, 0, 0);
                })).ToList();
                writers.ForEach(w => w.Start());
                writers.ForEach(w => w.Join());
                Assert.True(SqliteDatabaseFunctions.GetJobStatsTable(concurrentJobId, out stats));
                Assert.Equal(1, stats.Rows.Count);
            }
            // An unknown job id succeeds with an empty table, while an empty id makes the call
            // return false.
            Assert.True(SqliteDatabaseFunctions.GetJobStatsTable(Guid.NewGuid().ToString(), out DataTable none) && none.Rows.Count == 0);
            Assert.False(SqliteDatabaseFunctions.GetJobStatsTable("", out none));
        }

        #endregion

        #region Menus

        [Fact]
        public void ViewCurrentLogFileAndLogFolderOpenThemOnTheDesktop()
        {
            // The log folder is the directory part of the current log file's path.
            Assert.Equal(Logger.CurrentLogFileName, Opened(() => Click(FormMain.Default, "ViewCurrentLogFileToolStripMenuItem_Click")));
            Assert.Equal(Path.GetDirectoryName(Logger.CurrentLogFileName), Opened(() => Click(FormMain.Default, "ViewLogFolderToolStripMenuItem_Click")));
        }

        [Fact]
        public void CycleLogFileStartsANewLogFile()
        {
            string before = Logger.CurrentLogFileName;
            System.Threading.Thread.Sleep(1100);
            // OK closes the message shown after cycling. The new file must exist as soon as the
            // handler returns.
            Click(FormMain.Default, "CycleLogFileToolStripMenuItem_Click", Answer(DialogResult.OK));
            Assert.NotEqual(before, Logger.CurrentLogFileName);
            Assert.True(File.Exists(Logger.CurrentLogFileName));
        }

        [Fact]
        public void EnableDebugTogglesTheLoggersDebugMode()
        {
            bool before = Logger.DebugMode;
            // Toggling twice puts DebugMode back to its starting value, so later tests see it
            // unchanged.
            Click(FormMain.Default, "EnableDebugToolStripMenuItem_Click");
            Assert.NotEqual(before, Logger.DebugMode);
            Click(FormMain.Default, "EnableDebugToolStripMenuItem_Click");
            Assert.Equal(before, Logger.DebugMode);
        }

        [Fact]
        public void AboutShowsTheProgramsNameAndVersion()
        {
            string name = null, version = null;
            // The answer reads the About box's labels, then closes it with its own OK button
            // instead of setting DialogResult.
            Click(FormMain.Default, "AboutToolStripMenuItem_Click", f =>
            {
                name = ((Label)Field(f, "labelProductName")).Text;
                version = ((Label)Field(f, "labelVersion")).Text;
                ((Button)Field(f, "buttonOk")).PerformClick();
            });
            Assembly program = typeof(FormMain).Assembly;
            Assert.Equal(program.GetCustomAttribute<AssemblyProductAttribute>().Product, name);
            // The label must read "Version " followed by the informational version, not the
            // assembly version.
            Assert.Equal("Version " + program.GetCustomAttribute<AssemblyInformationalVersionAttribute>().InformationalVersion, version);
        }

        [Theory]
        [InlineData("99.0.0.0", "newer version (99.0.0.0)")]
        [InlineData("0.0.1.0", "latest version")]
        public void CheckForUpdatedVersionReadsTheAppHomePage(string pAnnounced, string pSays)
        {
            string page = Path.Combine(Path.GetTempPath(), "TrafficGeneratorVersion_" + Guid.NewGuid().ToString("N") + ".htm");
            // A temp HTML page holding "Latest version" and the announced number is used as the
            // home page.
            File.WriteAllText(page, "<html><body><p>Latest version " + pAnnounced + "</p></body></html>");
            string homePage = Settings.Default.AppHomePage;
            // AbsoluteUri turns the temp path into a file URI for the update check to read.
            Settings.Default.AppHomePage = new Uri(page).AbsoluteUri;
            try
            {
                string said = null;
                Click(FormMain.Default, "CheckForUpdatedVersionToolStripMenuItem_Click", f =>
                {
                    // The message box keeps its text in a private field.
                    said = string.Join("|", f.GetType().GetFields(BindingFlags.Instance | BindingFlags.NonPublic)
                                              .Where(x => x.FieldType == typeof(string)).Select(x => x.GetValue(f)));
                    f.DialogResult = DialogResult.OK;
                });
                Assert.Contains(pSays, said);
            }
            finally
            {
                // The home page setting is restored even when the check fails, so other tests read
                // the real value.
                Settings.Default.AppHomePage = homePage;
            }
        }

        #endregion
    }
}
