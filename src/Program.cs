using System;
using System.Windows.Forms;
using Calranex.Utility;

namespace ConnectionNetworkingTrafficGenerator
{
    /// <summary>
    /// The start of the program: logging, the settings database, the login window, then the main
    /// window.
    /// </summary>
    internal static class Program
    {
        [STAThread]
        private static void Main(string[] pArgs)
        {
            GlobalItems.CLIArguments = string.Join(" ", pArgs);
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);

            Logger.StartLogging("Diag", Environment.MachineName);

            if (!CreateSettingsDatabaseIfNew())
            {
                MessageBox.Show("Unable to open the settings database, see the log: " + Logger.CurrentLogFileName);
                Logger.StopLogging();
                return;
            }

            // The main window opens only once GlobalItems.CurrentConnectionServer is logged in.
            if (RemoteLoginForm.Default.ShowDialog() != DialogResult.OK)
            {
                Logger.Log("Login cancelled - exiting application", true);
                Logger.StopLogging();
                return;
            }

            Application.Run(FormMain.Default);
        }

        /// <summary>
        /// Creates the base tables of a new settings database, with the Config row (Id 0) that the
        /// settings are read from and written to. SqliteDatabaseFunctions adds the later columns
        /// and tables when it is first used, so this must run before that class is touched.
        /// </summary>
        /// <returns>False if the database can't be opened or a table can't be made.</returns>
        internal static bool CreateSettingsDatabaseIfNew()
        {
            try
            {
                if (SettingsSqliteDatabaseFunctions.DoesTableExist("Config"))
                {
                    return true;
                }

                Logger.Log("Creating new settings database", true);
                SettingsSqliteDatabaseFunctions.AddTableToSqliteDatabase("Config",
                    "Id INT DEFAULT 0, UserLoadProfile VARCHAR(256), ContactLoadProfile VARCHAR(256), ListLoadProfile VARCHAR(256), MessageLoadProfile VARCHAR(256)");
                SettingsSqliteDatabaseFunctions.ExecuteNonQuery("INSERT INTO Config DEFAULT VALUES");
                SettingsSqliteDatabaseFunctions.AddTableToSqliteDatabase("DirectoryProfiles",
                    "ProfileName VARCHAR(256), MaxObjects INT, CreatesPerHour INT, DeletesPerHour INT, EditsPerHour INT, VoiceNameEditsPerHour INT, ObjectsToDelete INT, RunForMinutes INT, DeleteOldestFirst BOOLEAN, EditOldestFirst BOOLEAN");
                SettingsSqliteDatabaseFunctions.AddTableToSqliteDatabase("MessageProfiles",
                    "ProfileName VARCHAR(256), SmallSendsToUserPerHour INT, LargeSendsToUserPerHour INT, SmallSendsToListPerHour INT, LargeSendsToListPerHour INT, MaxMessageCount INT, LocalTargetUsersToCreate INT, LocalTargetListsToCreate INT, ClearUnaddressedMessagesMailboxAtStartup BOOLEAN, ClearLocalMailboxesAtStartup BOOLEAN, RunForMinutes INT");
                SettingsSqliteDatabaseFunctions.AddTableToSqliteDatabase("JobHistory",
                    "JobId CHAR(36), StartTime DATETIME, EndTime DATETIME, MessageProfileName VARCHAR(256), UserProfileName VARCHAR(256), ListProfileName VARCHAR(256), ContactProfileName VARCHAR(256)");
                SettingsSqliteDatabaseFunctions.AddTableToSqliteDatabase("JobStats",
                    "JobId CHAR(36), TargetLocationObjectId CHAR(36), TargetServerName VARCHAR(256), TrafficEngineName VARCHAR(256), TrafficEngineType VARCHAR(256), Creates INT, Edits INT, Deletes INT, CreateErrors INT, EditErrors INT, DeleteErrors INT");
                return SettingsSqliteDatabaseFunctions.DoesTableExist("JobStats");
            }
            catch (Exception ex)
            {
                Logger.Log("(error) creating the settings database in CreateSettingsDatabaseIfNew on Program.cs:" + ex.Message, true);
                return false;
            }
        }
    }
}
