/*
 * Generates user (subscriber) traffic on one Connection server location for the base
 * TrafficEngine. It creates users with aliases of the form AutoDirUser_<server IP>_<extension> and
 * the extension as DTMF access id, renames them with generated person names, sets their voice name
 * and deletes them, each through a stored procedure on the server's Informix connection. Queries
 * that pick users are limited to the primary location and to AutoDirUser_ aliases, and are ordered
 * by DTMFAccessId. Two private counters cache the user count for MaxObjectCountReached and are
 * kept in step by CreateNewObject and DeleteObject. NextExtensionToBeUsed is seeded from the
 * highest existing DTMF access id and advanced after each successful create.
 */
using System;
using System.Collections.Generic;
using Calranex.Unity.Connection;
using Calranex.Utility;
using System.IO;
using System.Data;
using IBM.Data.Informix;

namespace ConnectionNetworkingTrafficGenerator
{
    public class TrafficEngineUser : TrafficEngine
    {
        /// <summary>
        /// Number of successful creates plus deletes after which MaxObjectCountReached re-reads the
        /// real user count even while the cached count is below the limit.
        /// </summary>
        private const int FetchNewCountAfterChanges = 30;
        /// <summary>
        /// Full path of the WAV uploaded by EditVoiceName; set and checked in the constructor.
        /// </summary>
        private string _pathToLocalWavFile;
        /// <summary>
        /// Successful creates and deletes since the last database count; reset to zero whenever
        /// MaxObjectCountReached queries.
        /// </summary>
        private int _changesSinceLastObjectCountCheck;
        /// <summary>
        /// Starts at int.MaxValue so the first MaxObjectCountReached call fails the cached test and
        /// fetches a real count.
        /// </summary>
        private int _currentObjectCount = int.MaxValue;

        public TrafficEngineUser(NetworkNode pTargetNode, TrafficProfile pTrafficProfile,
            TrafficProfile pOffPeakTrafficProfile, Action<NetworkNode> pOperationResultCallback, string pEngineName,
            string pJobId)
            : base(pTargetNode, pTrafficProfile, pOffPeakTrafficProfile, pOperationResultCallback, pEngineName, pJobId)
        {
            // BaseDirectory is appended to directly, so the file is looked for in a WAVFiles
            // folder beside the running program.
            _pathToLocalWavFile = AppDomain.CurrentDomain.BaseDirectory + @"WAVFiles\voicename.wav";
            // A missing file stops construction here instead of failing each later voice-name
            // edit.
            if (!File.Exists(_pathToLocalWavFile))
            {
                Logger.Log("(error) could not find voicename.wav file under WAVFiles in the install folder.", true,
                    true,
                    false, false, true, false, false);
                throw new Exception("(error) could not find voicename.wav file under WAVFiles in the install folder.");
            }
        }

        /// <summary>
        /// Creates one user from the voicemailusertemplate template, with pExtension used both
        /// inside the alias and as the DTMF access id, and a generated first and last name joined
        /// by a space as display name. Returns false if the command cannot start or the procedure
        /// fails, leaving the counters and NextExtensionToBeUsed unchanged so the same extension is
        /// offered again.
        /// </summary>
        protected override bool CreateNewObject(string pExtension)
        {
            string xOutputError;
            string xAlias = String.Format("AutoDirUser_{0}_{1}", ConnectionTarget.ServerIpAddress, pExtension);

            string firstName;
            string lastName;
            // One generated name pair feeds first, last and display name, so the three stay
            // consistent.
            GlobalItems.GeneratePersonName(out firstName, out lastName);

            Logger.Log(
                String.Format("Adding user, alias={0}, on server={1}, traffic engine name={2}", xAlias,
                    ConnectionTarget.ConnectionServer, Name), true,
                true, false, false, false, false, false);

            // Parameters are added after StartNewCommand and before ExecuteProc, the order used
            // for every procedure call in this class.
            if (ConnectionTarget.ConnectionServer.DatabaseFunctions.StartNewCommand("csp_SubscriberCreate") == false)
                return false;
            ConnectionTarget.ConnectionServer.DatabaseFunctions.AddCommandParam("pAlias", IfxType.VarChar, xAlias,
                false);
            ConnectionTarget.ConnectionServer.DatabaseFunctions.AddCommandParam("pFirstName", IfxType.VarChar, firstName,
                false);
            ConnectionTarget.ConnectionServer.DatabaseFunctions.AddCommandParam("pLastName", IfxType.VarChar, lastName,
                false);
            ConnectionTarget.ConnectionServer.DatabaseFunctions.AddCommandParam("pDisplayName", IfxType.VarChar,
                firstName + " " + lastName, false);
            ConnectionTarget.ConnectionServer.DatabaseFunctions.AddCommandParam("pDTMFAccessId", IfxType.VarChar, pExtension,
                false);
            ConnectionTarget.ConnectionServer.DatabaseFunctions.AddCommandParam("pTemplateAlias", IfxType.VarChar,
                "voicemailusertemplate", false);
            DbFetchResult xFetchResult = ConnectionTarget.ConnectionServer.DatabaseFunctions.ExecuteProc(out xOutputError, "",
                false);
            if (xFetchResult.Successful == false)
            {
                Logger.Log(
                    String.Format("(error) adding user in TrafficEngineUser.cs against server={0}, results={1}",
                        ConnectionTarget, xFetchResult), true, true, false, false, false, false, false);
                return false;
            }

            // Only a successful create counts toward the refresh threshold and raises the cached
            // count; advancing the extension makes the next create use the following number
            // without a query.
            _changesSinceLastObjectCountCheck++;
            _currentObjectCount++;
            NextExtensionToBeUsed = NextExtensionToBeUsed + 1;
            return true;
        }

        /// <summary>
        /// Answers from the cache while the cached count is below MaxCount and fewer than 30
        /// changes have been made, otherwise re-counts. Example: cached 10, MaxCount 50 and 29
        /// changes gives false with no query; at 30 changes, or a cached count of 50, the database
        /// is asked and the change counter resets.
        /// </summary>
        protected override bool MaxObjectCountReached()
        {
            //Don't ask the database for a new count unless we make a bunch of changes (already working under the assumption that nobody else is making changes)
            if (_currentObjectCount < ActiveTrafficProfile.MaxCount &
                _changesSinceLastObjectCountCheck < FetchNewCountAfterChanges)
                return false;
            // Resetting here means the next 30 changes are again answered from the cache.
            _changesSinceLastObjectCountCheck = 0;
            // The real count of AutoDirUser_ subscribers at the primary location replaces the
            // cached value, picking up users added or removed by other means.
            _currentObjectCount =
                ConnectionTarget.ConnectionServer.DatabaseFunctions.GetCount(
                    "SELECT COUNT(*) FROM vw_Subscriber WHERE LocationObjectId=? AND Alias LIKE 'AutoDirUser_%'",
                    ConnectionTarget.ConnectionServer.PrimaryLocationObjectId);
            // A count equal to MaxCount is reached, as in the cached check above.
            return _currentObjectCount >= ActiveTrafficProfile.MaxCount;
        }

        /// <summary>
        /// Renames one user: pOldestFirst true takes the lowest DTMFAccessId, false the highest,
        /// then sets a newly generated display, first and last name. Returns false on a failed
        /// fetch, an empty result or a failed update. Counters are untouched since the number of
        /// users is unchanged.
        /// </summary>
        protected override bool EditObject(bool pOldestFirst)
        {
            //fetch oldest object
            string xQuery =
                "SELECT FIRST 1 ObjectId, Alias, DTMFAccessId FROM vw_Subscriber WHERE Alias LIKE 'AutoDirUser_%' AND LocationObjectId=? ORDER BY DTMFAccessId ";
            // The direction completes the ORDER BY clause, which already ends in a space.
            xQuery += pOldestFirst ? "ASC" : "DESC";
            DataTable xUsers;
            DbFetchResult xFetchResult =
                ConnectionTarget.ConnectionServer.DatabaseFunctions.FillDataTableBlocking(xQuery, out xUsers, false,
                    ConnectionTarget.ConnectionServer.PrimaryLocationObjectId);
            if (!xFetchResult.Successful)
            {
                // Halts in the debugger only when one is attached; otherwise the failure is just
                // logged.
                if (System.Diagnostics.Debugger.IsAttached)
                    System.Diagnostics.Debugger.Break();
                Logger.Log("(error) fetching users in EditObject on TrafficEngineUser:" + xFetchResult.ToString(),
                    true,
                    true, false, false, false, false, false);
                return false;
            }

            // No matching user is only a warning; the caller gets false and nothing is modified.
            if (xUsers.Rows.Count < 1)
            {
                Logger.Log("(warning) no users found in EditObject on TrafficEngineUser.cs", true, true, false, false,
                    false, false, false);
                return false;
            }

            DataRow xUser = xUsers.Rows[0];

            //Now edit the user
            string firstName;
            string lastName;
            GlobalItems.GeneratePersonName(out firstName, out lastName);
            // Display name is built from the same pair as first and last name, e.g. first Ann and
            // last Lee give Ann Lee.
            string xNewName = firstName + " " + lastName;
            Logger.Log(
                String.Format("Editing user alias={0}, new name={1} on server={2}, traffic engine name={3}",
                    xUser["Alias"],
                    xNewName, ConnectionTarget.ConnectionServer, Name), true, true, false, false, false, false, false);

            if (ConnectionTarget.ConnectionServer.DatabaseFunctions.StartNewCommand("csp_SubscriberModify") == false)
                return false;
            // Alias and DTMF access id are not passed, so the extension that identifies the user
            // stays the same.
            ConnectionTarget.ConnectionServer.DatabaseFunctions.AddCommandParam(
                "pObjectId", IfxType.Char, xUser["ObjectId"].ToString(), false);
            ConnectionTarget.ConnectionServer.DatabaseFunctions.AddCommandParam(
                "pDisplayName", IfxType.Char, xNewName, false);
            ConnectionTarget.ConnectionServer.DatabaseFunctions.AddCommandParam(
                "pFirstName", IfxType.Char, firstName, false);
            ConnectionTarget.ConnectionServer.DatabaseFunctions.AddCommandParam(
                "pLastName", IfxType.Char, lastName, false);
            xFetchResult = ConnectionTarget.ConnectionServer.DatabaseFunctions.ExecuteProc();
            if (!xFetchResult.Successful)
            {
                if (System.Diagnostics.Debugger.IsAttached)
                    System.Diagnostics.Debugger.Break();
                Logger.Log(
                    String.Format("(error) editing user against server={0}, results={1}", ConnectionTarget,
                        xFetchResult), true, true, false, false, false, false, false);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Deletes the user with the given ObjectId. Only on success does the cached count drop and
        /// the change counter rise, so the cache reflects deletes that went through.
        /// </summary>
        protected override bool DeleteObject(string pObjectId)
        {
            Logger.Log(
                String.Format("Deleting user ObjectId={0}, on server={1}, traffic engine name={2}", pObjectId,
                    ConnectionTarget.ConnectionServer, Name), true,
                true, false, false, false, false, false);

            if (ConnectionTarget.ConnectionServer.DatabaseFunctions.StartNewCommand("csp_SubscriberDelete") == false)
                return false;
            ConnectionTarget.ConnectionServer.DatabaseFunctions.AddCommandParam(
                "pObjectId", IfxType.Char, pObjectId, false);
            DbFetchResult xFetchResult = ConnectionTarget.ConnectionServer.DatabaseFunctions.ExecuteProc();
            if (!xFetchResult.Successful)
            {
                Logger.Log(
                    String.Format("(error) deleting user against server={0}, results={1}", ConnectionTarget,
                        xFetchResult), true, true, false, false, false, false, false);
                return false;
            }

            _currentObjectCount--;
            _changesSinceLastObjectCountCheck++;
            return true;
        }

        /// <summary>
        /// Picks one user the same way EditObject does, uploads the local WAV under a name obtained
        /// from the server, then points the user's voice name at that file. A failed upload returns
        /// false before any database change.
        /// </summary>
        protected override bool EditVoiceName(bool pOldestFirst)
        {
            //fetch oldest user
            string xQuery =
                "SELECT FIRST 1 ObjectId, Alias, DTMFAccessId FROM vw_Subscriber WHERE Alias LIKE 'AutoDirUser_%' AND LocationObjectId=? ORDER BY DTMFAccessId ";
            xQuery += pOldestFirst ? "ASC" : "DESC";
            DataTable xUsers;
            DbFetchResult xFetchResult =
                ConnectionTarget.ConnectionServer.DatabaseFunctions.FillDataTableBlocking(xQuery, out xUsers, false,
                    ConnectionTarget.ConnectionServer.PrimaryLocationObjectId);
            if (!xFetchResult.Successful)
            {
                if (System.Diagnostics.Debugger.IsAttached)
                    System.Diagnostics.Debugger.Break();
                Logger.Log("(error) fetching users in EditVoiceName on TrafficEngineUser:" + xFetchResult.ToString(),
                    true,
                    true, false, false, false, false, false);
                return false;
            }

            if (xUsers.Rows.Count < 1)
            {
                Logger.Log("(warning) no users found in EditVoiceName on TrafficEngineUser.cs", true, true, false, false,
                    false, false, false);
                return false;
            }

            DataRow xUser = xUsers.Rows[0];

            //Now edit the user's voice name
            Logger.Log(
                String.Format("Editing voice name for user alias={0}, on server={1}, traffic engine name={2}",
                    xUser["Alias"],
                    ConnectionTarget.ConnectionServer, Name), true, true, false, false, false, false, false);

            // The same remote name is used for the upload and for pVoiceName, so the user refers
            // to the file just sent.
            string xRemoteFileName = ConnectionTarget.ConnectionServer.DatabaseFunctions.GetRemoteFileName();
            // Login, password and proxy credentials come from the target server object; the local
            // path was verified in the constructor.
            if (!ConnectionWAVFiles.UploadWavFile(ConnectionTarget.ConnectionServer.DatabaseServerIpAddress,
                ConnectionTarget.ConnectionServer.DatabaseLoginName,
                    ConnectionTarget.ConnectionServer.DatabaseLoginPassword, _pathToLocalWavFile,
                    xRemoteFileName, ConnectionTarget.ConnectionServer.HttpProxyLoginName,
                    ConnectionTarget.ConnectionServer.HttpProxyPassword))
            {
                Logger.Log("(error) uploading WAV file to Connection in EditVoiceName on TrafficEngineUser.cs:", true,
                    true, false, false, false, false, false);
                return false;
            }

            if (ConnectionTarget.ConnectionServer.DatabaseFunctions.StartNewCommand("csp_SubscriberModify") == false)
                return false;
            ConnectionTarget.ConnectionServer.DatabaseFunctions.AddCommandParam(
                "pObjectId", IfxType.Char, xUser["ObjectId"].ToString(), false);
            ConnectionTarget.ConnectionServer.DatabaseFunctions.AddCommandParam(
                "pVoiceName", IfxType.VarChar, xRemoteFileName, false);
            xFetchResult = ConnectionTarget.ConnectionServer.DatabaseFunctions.ExecuteProc();
            if (!xFetchResult.Successful)
            {
                if (System.Diagnostics.Debugger.IsAttached)
                    System.Diagnostics.Debugger.Break();
                Logger.Log(
                    String.Format("(error) editing user against server={0}, results={1}", ConnectionTarget,
                        xFetchResult), true, true, false, false, false, false, false);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Reports that EditVoiceName can be used for users.
        /// </summary>
        protected override bool VoiceNameSupported()
        {
            return true;
        }

        /// <summary>
        /// Returns up to pObjectsToDelete user ObjectIds, lowest DTMFAccessId first when
        /// pOldestFirst is true, otherwise highest first. A count below one logs a warning and a
        /// failed query logs an error; both return an empty list, as does having no matching users.
        /// </summary>
        protected override List<string> GetListOfObjectsToDelete(int pObjectsToDelete, bool pOldestFirst = true)
        {
            List<string> xObjectsToReturn = new List<string>();
            if (pObjectsToDelete < 1)
            {
                Logger.Log(
                    "(warning) invalid users to delete passed to GetListOfObjectsToDelete in TrafficEngineUser.cs",
                    true, true, false, false, false, false, false);
                return xObjectsToReturn;
            }
            //fetch oldest user
            string xQuery = String.Format(
                    "SELECT FIRST {0} ObjectId, DTMFAccessId, Alias FROM vw_Subscriber WHERE Alias LIKE 'AutoDirUser_%' AND LocationObjectId=? ORDER BY DTMFAccessId ",
                    pObjectsToDelete);
            // pObjectsToDelete is an int already checked to be at least one, so the clause reads
            // as a plain number such as FIRST 5.
            xQuery += pOldestFirst ? "ASC" : "DESC";
            DataTable xUsers;
            DbFetchResult xFetchResult =
                ConnectionTarget.ConnectionServer.DatabaseFunctions.FillDataTableBlocking(xQuery, out xUsers, false,
                    ConnectionTarget.ConnectionServer.PrimaryLocationObjectId);
            if (!xFetchResult.Successful)
            {
                if (System.Diagnostics.Debugger.IsAttached)
                    System.Diagnostics.Debugger.Break();
                Logger.Log("(error) fetching list of users in GetListOfObjectsToDelete on TrafficEngineUser:" +
                           xFetchResult.ToString(),
                    true,
                    true, false, false, false, false, false);
                return xObjectsToReturn;
            }

            // Each row contributes its ObjectId as a string, in the query's order.
            foreach (DataRow xUser in xUsers.Rows)
                xObjectsToReturn.Add(xUser["ObjectId"].ToString());
            return xObjectsToReturn;
        }

        /// <summary>
        /// True only when no object at the primary location already uses pExtension as a DTMF
        /// access id; this checks the whole access-id view, not just users this engine created.
        /// </summary>
        protected override bool IsExtensionAvailableForUse(long pExtension)
        {
            return
                ConnectionTarget.ConnectionServer.DatabaseFunctions.GetCount(
                    "SELECT COUNT(*) FROM vw_DTMFAccessId WHERE DTMFAccessID=? AND LocationObjectId=?", pExtension,
                    ConnectionTarget.ConnectionServer.PrimaryLocationObjectId) == 0;
        }

        /// <summary>
        /// Returns NextExtensionToBeUsed while it is at least MinExtension; below that it reads the
        /// highest DTMFAccessId among AutoDirUser_ users and continues after it. A failed query or
        /// anything but one row falls back to MinExtension. Example: highest id 2005 gives 2006. A
        /// value that does not parse leaves NextExtensionToBeUsed unchanged, and that value is
        /// returned.
        /// </summary>
        protected override string GetNextAvailableExtensionForUse()
        {
            if (NextExtensionToBeUsed >= MinExtension)
                return (NextExtensionToBeUsed).ToString();

            //get list of highest numbered users
            DataTable xUsers;
            string xQuery =
                "SELECT FIRST 1 DTMFAccessId FROM vw_Subscriber WHERE Alias LIKE 'AutoDirUser_%' AND LocationObjectId=? ORDER BY DTMFAccessId DESC";
            DbFetchResult xFetchResult =
                ConnectionTarget.ConnectionServer.DatabaseFunctions.FillDataTableBlocking(xQuery, out xUsers, false,
                    ConnectionTarget.ConnectionServer.PrimaryLocationObjectId);
            if (!xFetchResult.Successful)
            {
                if (System.Diagnostics.Debugger.IsAttached)
                    System.Diagnostics.Debugger.Break();
                Logger.Log("(error) fetching list of users in GetNextAvailableExtensionForUse on TrafficEngineUser:" +
                           xFetchResult.ToString(),
                    true,
                    true, false, false, false, false, false);
                NextExtensionToBeUsed = MinExtension;
                return (MinExtension).ToString();
            }
            // FIRST 1 yields at most one row; zero rows means no user exists yet, so numbering
            // starts at MinExtension.
            if (xUsers == null || xUsers.Rows.Count != 1)
            {
                NextExtensionToBeUsed = MinExtension;
                return (MinExtension).ToString();
            }
            long xLastExtension;
            // The DTMF access id is parsed whole, unlike the list engine, which parses the tail of
            // the alias.
            if (long.TryParse(xUsers.Rows[0][0].ToString(), out xLastExtension))
                NextExtensionToBeUsed = xLastExtension + 1;
            else
                Logger.Log(
                    "(erorr) could not convert extension to long in GetNextAvailableExtensionForUse:" +
                    xUsers.Rows[0][0], true, true, false, false, false, false, false);
            return (NextExtensionToBeUsed).ToString();
        }
    }
}
