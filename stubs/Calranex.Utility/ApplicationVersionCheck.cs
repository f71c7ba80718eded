// Stand-in for the maker's Calranex.Utility library: checks a web page for an announced newer
// version of the running program.
using System;
using System.IO;
using System.Net;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Windows.Forms;

namespace Calranex.Utility
{
    /// <summary>
    /// Compares the version announced on a page with the running program's version.
    /// </summary>
    public static class ApplicationVersionCheck
    {
        #region Methods

        /// <summary>
        /// Reads the page at pUrl (http://, file:// or a path relative to the program folder), takes
        /// the first "version" followed by a dotted number on it and tells the user whether it is
        /// newer than the running program. Blocks until the page is read.
        /// </summary>
        /// <param name="pUrl">Address of the page announcing the latest version.</param>
        /// <param name="pProxyAddress">Proxy to read the page through; empty for the system default.</param>
        /// <param name="pSilentUnlessNewer">When true, the user is told only if a newer version is
        /// announced; failures are only logged.</param>
        /// <returns>True if a newer version is announced.</returns>
        public static bool CheckForUpdatedVersionBlocking(string pUrl, string pProxyAddress, bool pSilentUnlessNewer)
        {
            string page;
            try
            {
                Uri uri;
                if (!Uri.TryCreate(pUrl, UriKind.Absolute, out uri))
                {
                    uri = new Uri(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, pUrl));
                }
                using (WebClient client = new WebClient())
                {
                    if (!string.IsNullOrEmpty(pProxyAddress))
                    {
                        client.Proxy = new WebProxy(pProxyAddress);
                    }
                    page = client.DownloadString(uri);
                }
            }
            catch (Exception ex)
            {
                Logger.Log("(error) reading version page in CheckForUpdatedVersionBlocking from " + pUrl + ":" + ex.Message, true);
                if (!pSilentUnlessNewer)
                {
                    MessageBox.Show("Unable to read the version page at " + pUrl + ": " + ex.Message, "Version check");
                }
                return false;
            }

            Match match = Regex.Match(page, @"version\D{0,20}?(\d+(\.\d+){1,3})", RegexOptions.IgnoreCase);
            if (!match.Success)
            {
                Logger.Log("(error) no version number found on page " + pUrl + " in CheckForUpdatedVersionBlocking", true);
                if (!pSilentUnlessNewer)
                {
                    MessageBox.Show("No version number found on the page at " + pUrl, "Version check");
                }
                return false;
            }

            Version announced = new Version(match.Groups[1].Value);
            // A host that is not the program (a test runner) has no entry assembly: the caller's is used.
            Version running = (Assembly.GetEntryAssembly() ?? Assembly.GetCallingAssembly()).GetName().Version;
            bool isNewer = announced > running;
            if (isNewer)
            {
                MessageBox.Show(string.Format("A newer version ({0}) is available, you are running {1}.", announced, running), "Version check");
            }
            else if (!pSilentUnlessNewer)
            {
                MessageBox.Show(string.Format("You are running the latest version ({0}).", running), "Version check");
            }
            return isNewer;
        }

        #endregion
    }
}
