// Stand-in for the maker's Calranex.Utility library: WAV file upload to a voicemail server, here a
// server of the stand-in network (see Calranex.Unity.Connection.StandInNetwork).
using System;
using System.Data.SQLite;
using System.IO;
using Calranex.Unity.Connection;

namespace Calranex.Utility
{
    /// <summary>
    /// WAV files on the voicemail servers.
    /// </summary>
    public static class ConnectionWAVFiles
    {
        /// <summary>
        /// Stores the local file on the server (named by host name or IP address) under
        /// pRemoteFileName. False, logged, for an unknown server, a refused login or an unreadable
        /// file. The stand-in needs no HTTP, so the proxy login is not used.
        /// </summary>
        public static bool UploadWavFile(string pServer, string pLoginName, string pPassword, string pLocalFilePath,
            string pRemoteFileName, string pHttpProxyLoginName, string pHttpProxyPassword)
        {
            try
            {
                using (SQLiteConnection connection = StandInNetwork.OpenConnection())
                {
                    var server = StandInNetwork.FindServer(connection, pServer, pServer);
                    if (server == null)
                    {
                        throw new ArgumentException("no server " + pServer);
                    }
                    if (!StandInNetwork.CheckLogin(connection, pLoginName, pPassword))
                    {
                        throw new UnauthorizedAccessException("login refused for " + pLoginName);
                    }
                    using (SQLiteCommand command = StandInNetwork.NewCommand(connection,
                        "INSERT INTO tbl_StreamFile (FileName, LocationObjectId, Content) VALUES (?, ?, ?)",
                        new object[] { pRemoteFileName, server["ObjectId"], File.ReadAllBytes(pLocalFilePath) }))
                    {
                        command.ExecuteNonQuery();
                    }
                }
                return true;
            }
            catch (Exception ex)
            {
                Logger.Log(string.Format("(error) uploading {0} to {1}: {2}", pLocalFilePath, pServer, ex.Message));
                return false;
            }
        }
    }
}
