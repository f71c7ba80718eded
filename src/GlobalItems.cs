using System;
using System.IO;
using System.Windows.Forms;

namespace ConnectionNetworkingTrafficGenerator
{
    public static class GlobalItems
    {
        // command line arguments - e.g. /a or /run
        internal static string CLIArguments { get; set; }

        // static method to exit the application
        internal static void FinalExit(bool pAskToExit)
        {
            // just checking!!
            if (pAskToExit)
            {
                // A No answer returns with nothing disposed and logging left running.
                DialogResult answer = MessageBox.Show("Are you sure you want to exit?", "Exit application?",
                                                      MessageBoxButtons.YesNo);
                if (answer == DialogResult.No)
                    return;
            }

            // log the exiting of the application
            Calranex.Utility.Logger.Log("** Starting exit of application **", true);

            // stop the engine running
            foreach (NetworkNode vNetworkNode in FormMain.Default.NetworkNodes.Values)
            {
                // Nodes are disposed before the forms so the engines stop before the UI they
                // report to goes away.
                vNetworkNode.Dispose();
            }

            // close down the form that displays the remote connection server
            RemoteLoginForm.Default?.Dispose();

            FormMain.Default?.Dispose();

            Calranex.Utility.Logger.Log("** Closing logging - exiting application", true);
            // Logging stops after the last message is written, since Environment.Exit ends the
            // process straight away.
            Calranex.Utility.Logger.StopLogging();

            // kill off the application
            Environment.Exit(0);
        }

        // method to open the help file
        internal static void OpenHelpFile()
        {
            // the help file is stored in the install directory under a folder called help
            string vHelpFileName = Path.Combine(Directory.GetParent(Application.ExecutablePath).ToString(), "Help", "MALLET.htm");

            // check we have the file
            if (File.Exists(vHelpFileName))
            {
                // OpenWithDesktop opens the file with the program associated with .htm files; the
                // errors caught here are reported in a message box instead of thrown.
                try
                {
                    // open the help file
                    OpenWithDesktop(vHelpFileName);
                }
                catch (FileNotFoundException)
                {
                    MessageBox.Show("Error launching help file, file not found: " + vHelpFileName);
                }
                catch (ObjectDisposedException vEx)
                {
                    MessageBox.Show("Error launching help file, object disposed: " + vEx.Message);
                }
                catch (System.ComponentModel.Win32Exception vEx)
                {
                    MessageBox.Show("Error launching help file, Win32Exception: " + vEx.Message);
                }
            }
            else
            {
                MessageBox.Show("Help file not found under install directory");
            }
        }

        // method to open a file or folder with the program the desktop associates with it
        internal static void OpenWithDesktop(string pPath)
        {
            // Mono's shell execute does not hand documents to the desktop opener, so on Linux
            // xdg-open is started with the path.
            if (Environment.OSVersion.Platform == PlatformID.Unix)
            {
                System.Diagnostics.Process.Start("xdg-open", "\"" + pPath + "\"");
                return;
            }
            System.Diagnostics.Process.Start(pPath);
        }

        /// <summary>
        /// Shared single generators, so every engine draws names from the same instances.
        /// </summary>
        internal static RandomNameGenerator.PersonNameGenerator oPersonNameGenerator = new RandomNameGenerator.PersonNameGenerator();
        internal static RandomNameGenerator.PlaceNameGenerator oPlaceNameGenerator = new RandomNameGenerator.PlaceNameGenerator();

        // method gets a single random place name
        public static string GenerateSingleName()
        {
            return oPlaceNameGenerator.GenerateRandomPlaceName();
        }

        // method gets a first name/last name
        public static void GeneratePersonName(out string pFirstName, out string pLastName)
        {
            pFirstName = oPersonNameGenerator.GenerateRandomFirstName();
            pLastName = oPersonNameGenerator.GenerateRandomLastName();
        }

        internal static Calranex.Unity.Connection.ConnectionServer CurrentConnectionServer = new Calranex.Unity.Connection.ConnectionServer();
    }
}
