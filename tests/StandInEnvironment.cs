using System;
using System.IO;
using System.Threading;
using Calranex.Unity.Connection;
using Calranex.Utility;
using ConnectionNetworkingTrafficGenerator;
using Xunit;

// The program keeps its settings connection, log and stand-in network in static state, so the
// tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace ConnectionNetworkingTrafficGenerator.Tests
{
    /// <summary>
    /// Points the settings database and the stand-in network at fresh files for this test run,
    /// made the way the program's start makes them, and logs servers in as the program does.
    /// </summary>
    internal static class StandInEnvironment
    {
        public const string LoginName = "standin";
        public const string LoginPassword = "standin";

        static StandInEnvironment()
        {
            // The engines join file names straight onto the program folder, which the program
            // gets with a trailing separator and the test host without one: the sound files are
            // put where that joined name points.
            string baseDirectory = AppDomain.CurrentDomain.BaseDirectory;
            if (!baseDirectory.EndsWith(Path.DirectorySeparatorChar.ToString()))
            {
                Directory.CreateDirectory(baseDirectory + "WAVFiles");
                foreach (string wavFile in Directory.GetFiles(Path.Combine(baseDirectory, "WAVFiles")))
                {
                    File.Copy(wavFile, Path.Combine(baseDirectory + "WAVFiles", Path.GetFileName(wavFile)), true);
                }
            }

            string folder = Path.Combine(Path.GetTempPath(), "TrafficGeneratorTests_" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            SettingsSqliteDatabaseFunctions.DatabaseFilePath = Path.Combine(folder, "Settings.sqlite");
            StandInNetwork.DatabasePath = Path.Combine(folder, "StandInNetwork.sqlite");
            if (!Program.CreateSettingsDatabaseIfNew())
            {
                throw new Exception("settings database not created");
            }
        }

        /// <summary>
        /// Makes sure the static set-up above has run.
        /// </summary>
        public static void Ready()
        {
        }

        /// <summary>
        /// Logs a new server object in at the address given and waits for the outcome.
        /// </summary>
        public static ConnectionServer Login(string pAddress, string pPassword = LoginPassword)
        {
            Ready();
            var server = new ConnectionServer();
            server.LoginDatabaseBackground(LoginName, pPassword, pAddress, "", "", pAddress);
            for (int i = 0; i < 200 && (server.DatabaseConnectionStatus == ConnectionStatus.Connecting
                                         || server.DatabaseConnectionStatus == ConnectionStatus.Disconnected); i++)
            {
                Thread.Sleep(50);
            }
            return server;
        }

        /// <summary>
        /// A node on a logged-in server, as the main window builds it.
        /// </summary>
        public static NetworkNode Node(string pAddress)
        {
            return new NetworkNode(Login(pAddress));
        }

        /// <summary>
        /// A new job recorded in the settings database, as Start All Tests records one.
        /// </summary>
        public static string NewJob(string pMessageProfileName = "")
        {
            string jobId;
            Assert.True(SqliteDatabaseFunctions.AddNewLoadJob(out jobId, pMessageProfileName, "", "", "", "", "", ""));
            return jobId;
        }

        /// <summary>
        /// Waits up to pSeconds for pCondition; returns whether it came true.
        /// </summary>
        public static bool WaitFor(Func<bool> pCondition, int pSeconds = 20)
        {
            DateTime end = DateTime.Now.AddSeconds(pSeconds);
            while (!pCondition())
            {
                if (DateTime.Now > end)
                {
                    return false;
                }
                Thread.Sleep(50);
            }
            return true;
        }
    }
}
