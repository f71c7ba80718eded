/*
 * Generates distribution-list traffic on one Connection server location for the base
 * TrafficEngine. It creates lists with aliases of the form AutoDirList_<server IP>_<extension>,
 * renames them, sets their voice name and deletes them, each through a stored procedure on the
 * server's Informix connection. Every query that picks lists is limited to the server's primary
 * location and to aliases starting with AutoDirList_. Two private counters cache the list count so
 * that MaxObjectCountReached only asks the database after a run of changes or when the cache says
 * the limit is hit; CreateNewObject and DeleteObject keep those counters in step.
 * NextExtensionToBeUsed is seeded from the highest existing alias and advanced after each
 * successful create.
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
    public class TrafficEngineList : TrafficEngine
    {
        /// <summary>
        /// Number of successful creates plus deletes after which MaxObjectCountReached re-reads the
        /// real count, even while the cached count is still below the limit.
        /// </summary>
        private const int FetchNewCountAfterChanges = 30;
        /// <summary>
        /// Full path of the WAV uploaded by EditVoiceName; set and checked for existence in the
        /// constructor.
        /// </summary>
        private string _pathToLocalWavFile;
        /// <summary>
        /// Successful creates and deletes since the last database count; reset to zero whenever
        /// MaxObjectCountReached runs its query.
        /// </summary>
        private int _changesSinceLastObjectCountCheck;
        /// <summary>
        /// Starts at int.MaxValue so the first MaxObjectCountReached call fails the cached test and
        /// fetches a real count before the local increments and decrements are relied on.
        /// </summary>
        private int _currentObjectCount = int.MaxValue;

        public TrafficEngineList(NetworkNode pTargetNode, TrafficProfile pTrafficProfile,
            TrafficProfile pOffPeakTrafficProfile, Action<NetworkNode> pOperationResultCallback, string pEngineName,
            string pJobId)
            : base(pTargetNode, pTrafficProfile, pOffPeakTrafficProfile, pOperationResultCallback, pEngineName, pJobId)
        {
            // BaseDirectory is appended to directly, so the file is looked for in a WAVFiles
            // folder beside the running program.
            _pathToLocalWavFile = AppDomain.CurrentDomain.BaseDirectory + @"WAVFiles\voicename.wav";
            // Checked once here so a missing file stops the engine from being built at all, rather
            // than failing later on every voice-name edit.
            if (!File.Exists(_pathToLocalWavFile))
            {
                Logger.Log("(error) could not find voicename.wav file under WAVFiles in the install folder.", true,
                    true,
                    false, false, true, false, false);
                throw new Exception("(error) could not find voicename.wav file under WAVFiles in the install folder.");
            }
        }

        /// <summary>
        /// Creates one list whose alias embeds the server IP and pExtension and whose display name
        /// is generated. Returns false if the command cannot be started or the procedure fails; in
        /// both cases the counters and NextExtensionToBeUsed stay unchanged, so the same extension
        /// is offered again on the next attempt.
        /// </summary>
        protected override bool CreateNewObject(string pExtension)
        {
            string xOutputError;
            string xAlias = String.Format("AutoDirList_{0}_{1}", ConnectionTarget.ServerIpAddress, pExtension);

            Logger.Log(
                String.Format("Adding list, alias={0}, on server={1}, traffic engine name={2}", xAlias,
                    ConnectionTarget.ConnectionServer, Name), true,
                true, false, false, false, false, false);

            // Parameters are added after StartNewCommand and before ExecuteProc; every procedure
            // call in this class follows that order.
            if (ConnectionTarget.ConnectionServer.DatabaseFunctions.StartNewCommand("csp_distributionlistcreate") == false)
                return false;
            ConnectionTarget.ConnectionServer.DatabaseFunctions.AddCommandParam("pAlias", IfxType.VarChar, xAlias,
                false);
            ConnectionTarget.ConnectionServer.DatabaseFunctions.AddCommandParam("pDisplayName", IfxType.VarChar,
                GlobalItems.GenerateSingleName(), false);
            DbFetchResult xFetchResult = ConnectionTarget.ConnectionServer.DatabaseFunctions.ExecuteProc(out xOutputError, "",
                false);
            if (xFetchResult.Successful == false)
            {
                Logger.Log(
                    String.Format("(error) adding list against server={0}, results={1}", ConnectionTarget,
                        xFetchResult), true, true, false, false, false, false, false);
                return false;
            }

            // Only a successful create counts toward the refresh threshold and raises the cached
            // count; advancing the extension lets consecutive creates use 1042, 1043 and so on
            // without re-querying.
            _changesSinceLastObjectCountCheck++;
            _currentObjectCount++;
            NextExtensionToBeUsed = NextExtensionToBeUsed + 1;
            return true;
        }

        /// <summary>
        /// Answers from the cache while the cached count is below MaxCount and fewer than
        /// FetchNewCountAfterChanges changes have been made, otherwise re-counts. Example: cached
        /// count 10, MaxCount 50 and 29 changes gives false with no query; at 30 changes, or once
        /// the cached count reaches 50, the database is asked and the change counter resets.
        /// </summary>
        protected override bool MaxObjectCountReached()
        {
            //Don't ask the database for a new count unless we make a bunch of changes (already working under the assumption that nobody else is making changes)
            if (_currentObjectCount < ActiveTrafficProfile.MaxCount &
                _changesSinceLastObjectCountCheck < FetchNewCountAfterChanges)
                return false;
            // Resetting here means the next 30 changes are again answered from the cache after
            // this count.
            _changesSinceLastObjectCountCheck = 0;
            // The real count of AutoDirList_ lists at the primary location replaces the cached
            // value, so lists added or removed by other means are picked up here.
            _currentObjectCount =
                ConnectionTarget.ConnectionServer.DatabaseFunctions.GetCount(
                    "SELECT COUNT(*) FROM vw_distributionlist WHERE LocationObjectId=? AND Alias LIKE 'AutoDirList_%'",
                    ConnectionTarget.ConnectionServer.PrimaryLocationObjectId);
            // A count equal to MaxCount is reached, as in the cached check above.
            return _currentObjectCount >= ActiveTrafficProfile.MaxCount;
        }

        /// <summary>
        /// Renames one list: pOldestFirst true takes the first alias in ascending order, false the
        /// last, then gives it a newly generated display name. Returns false on a failed fetch, an
        /// empty result or a failed update. The counters are left alone because a rename does not
        /// change how many lists exist.
        /// </summary>
        protected override bool EditObject(bool pOldestFirst)
        {
            //fetch oldest object
            string xQuery =
                "SELECT FIRST 1 ObjectId, Alias FROM vw_DistributionListSearch WHERE Alias LIKE 'AutoDirList_%' AND LocationObjectId=? ORDER BY Alias ";
            // The direction completes the ORDER BY clause, which already ends in a space.
            xQuery += pOldestFirst ? "ASC" : "DESC";
            DataTable xObjects;
            DbFetchResult xFetchResult =
                ConnectionTarget.ConnectionServer.DatabaseFunctions.FillDataTableBlocking(xQuery, out xObjects, false,
                    ConnectionTarget.ConnectionServer.PrimaryLocationObjectId);
            if (!xFetchResult.Successful)
            {
                // Halts in the debugger only when one is attached; otherwise the failure is just
                // logged and false returned.
                if (System.Diagnostics.Debugger.IsAttached)
                    System.Diagnostics.Debugger.Break();
                Logger.Log("(error) fetching lists in EditObject on TrafficEngineList:" + xFetchResult.ToString(),
                    true,
                    true, false, false, false, false, false);
                return false;
            }

            // Having no matching list is logged as a warning, not an error, and nothing is
            // modified.
            if (xObjects.Rows.Count < 1)
            {
                Logger.Log("(warning) no lists found in EditObject on TrafficEngineList.cs", true, true, false, false,
                    false, false, false);
                return false;
            }

            DataRow xObject = xObjects.Rows[0];

            //Now edit the object
            string xNewName = GlobalItems.GenerateSingleName();
            Logger.Log(
                String.Format("Editing list alias={0}, new name={1} on server={2}, traffic engine name={3}",
                    xObject["Alias"],
                    xNewName, ConnectionTarget.ConnectionServer, Name), true, true, false, false, false, false, false);

            if (ConnectionTarget.ConnectionServer.DatabaseFunctions.StartNewCommand("csp_distributionlistmodify") == false)
                return false;
            // Only the ObjectId from the fetched row and the new display name are passed, so the
            // alias, and with it the extension parsed by GetNextAvailableExtensionForUse, stays as
            // it was.
            ConnectionTarget.ConnectionServer.DatabaseFunctions.AddCommandParam(
                "pObjectId", IfxType.Char, xObject["ObjectId"].ToString(), false);
            ConnectionTarget.ConnectionServer.DatabaseFunctions.AddCommandParam(
                "pDisplayName", IfxType.Char, xNewName, false);
            xFetchResult = ConnectionTarget.ConnectionServer.DatabaseFunctions.ExecuteProc();
            if (!xFetchResult.Successful)
            {
                if (System.Diagnostics.Debugger.IsAttached)
                    System.Diagnostics.Debugger.Break();
                Logger.Log(
                    String.Format("(error) editing list against server={0}, results={1}", ConnectionTarget,
                        xFetchResult), true, true, false, false, false, false, false);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Reports that EditVoiceName can be used for lists.
        /// </summary>
        protected override bool VoiceNameSupported()
        {
            return true;
        }

        /// <summary>
        /// Picks one list the same way EditObject does, uploads the local WAV under a name obtained
        /// from the server, then points the list's voice name at that file. The upload comes first,
        /// so a failed upload returns false before any database change is made.
        /// </summary>
        protected override bool EditVoiceName(bool pOldestFirst)
        {
            //fetch oldest list
            string xQuery =
                "SELECT FIRST 1 ObjectId, Alias FROM vw_DistributionListSearch WHERE Alias LIKE 'AutoDirList_%' AND LocationObjectId=? ORDER BY Alias ";
            xQuery += pOldestFirst ? "ASC" : "DESC";
            DataTable xObjects;
            DbFetchResult xFetchResult =
                ConnectionTarget.ConnectionServer.DatabaseFunctions.FillDataTableBlocking(xQuery, out xObjects, false,
                    ConnectionTarget.ConnectionServer.PrimaryLocationObjectId);
            if (!xFetchResult.Successful)
            {
                if (System.Diagnostics.Debugger.IsAttached)
                    System.Diagnostics.Debugger.Break();
                Logger.Log("(error) fetching lists in EditVoiceName on TrafficEngineList:" + xFetchResult.ToString(),
                    true,
                    true, false, false, false, false, false);
                return false;
            }

            if (xObjects.Rows.Count < 1)
            {
                Logger.Log("(warning) no lists found in EditVoiceName on TrafficEngineList.cs", true, true, false, false,
                    false, false, false);
                return false;
            }

            DataRow xObject = xObjects.Rows[0];

            //Now edit the list's voice name
            Logger.Log(String.Format("Editing voice name for list Alias={0}", xObject["Alias"]), true, true, false,
                false, false, false, false);

            // The same remote name is used for the upload and for pVoiceName, so the file sent and
            // the file the list refers to match.
            string xRemoteFileName = ConnectionTarget.ConnectionServer.DatabaseFunctions.GetRemoteFileName();
            // Server name, login, password and proxy credentials all come from the target server
            // object; the local path was verified in the constructor.
            if (
                !ConnectionWAVFiles.UploadWavFile(ConnectionTarget.ConnectionServer.DatabaseServerName,
                    ConnectionTarget.ConnectionServer.DatabaseLoginName,
                    ConnectionTarget.ConnectionServer.DatabaseLoginPassword, _pathToLocalWavFile,
                    xRemoteFileName, ConnectionTarget.ConnectionServer.HttpProxyLoginName,
                    ConnectionTarget.ConnectionServer.HttpProxyPassword))
            {
                Logger.Log("(error) uploading WAV file to Connection in EditVoiceName on TrafficEngineList.cs:", true,
                    true, false, false, false, false, false);
                return false;
            }

            if (ConnectionTarget.ConnectionServer.DatabaseFunctions.StartNewCommand("csp_distributionlistmodify") == false)
                return false;
            ConnectionTarget.ConnectionServer.DatabaseFunctions.AddCommandParam(
                "pObjectId", IfxType.Char, xObject["ObjectId"].ToString(), false);
            ConnectionTarget.ConnectionServer.DatabaseFunctions.AddCommandParam(
                "pVoiceName", IfxType.VarChar, xRemoteFileName, false);
            xFetchResult = ConnectionTarget.ConnectionServer.DatabaseFunctions.ExecuteProc();
            if (!xFetchResult.Successful)
            {
                if (System.Diagnostics.Debugger.IsAttached)
                    System.Diagnostics.Debugger.Break();
                Logger.Log(
                    String.Format("(error) editing list against server={0}, results={1}", ConnectionTarget,
                        xFetchResult), true, true, false, false, false, false, false);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Deletes the list with the given ObjectId. Only on success does the cached count drop and
        /// the change counter rise, so the cache reflects deletes that went through.
        /// </summary>
        protected override bool DeleteObject(string pObjectId)
        {
            Logger.Log(
                String.Format("Deleting list ObjectId={0}, on server={1}, traffic engine name={2}", pObjectId,
                    ConnectionTarget.ConnectionServer, Name), true,
                true, false, false, false, false, false);

            if (ConnectionTarget.ConnectionServer.DatabaseFunctions.StartNewCommand("csp_DistributionListDelete") == false)
                return false;
            ConnectionTarget.ConnectionServer.DatabaseFunctions.AddCommandParam(
                "pObjectId", IfxType.Char, pObjectId, false);
            DbFetchResult xFetchResult = ConnectionTarget.ConnectionServer.DatabaseFunctions.ExecuteProc();
            if (!xFetchResult.Successful)
            {
                if (System.Diagnostics.Debugger.IsAttached)
                    System.Diagnostics.Debugger.Break();
                Logger.Log(
                    String.Format("(error) deleting list against server={0}, results={1}", ConnectionTarget,
                        xFetchResult), true, true, false, false, false, false, false);
                return false;
            }

            _currentObjectCount--;
            _changesSinceLastObjectCountCheck++;
            return true;
        }

        /// <summary>
        /// Returns up to pObjectsToDelete list ObjectIds, ordered by alias ascending when
        /// pOldestFirst is true, otherwise descending. A count below one logs a warning and a
        /// failed query logs an error; both return an empty list, as does having no matching lists,
        /// so the result alone does not tell these cases apart.
        /// </summary>
        protected override List<string> GetListOfObjectsToDelete(int pObjectsToDelete, bool pOldestFirst = true)
        {
            List<string> xObjectsToReturn = new List<string>();
            if (pObjectsToDelete < 1)
            {
                Logger.Log(
                    "(warning) invalid pObjectsToDelete passed to GetListOfObjectsToDelete in TrafficEngineList.cs",
                    true, true, false, false, false, false, false);
                return xObjectsToReturn;
            }
            //fetch oldest lists
            string xQuery = String.Format(
                    "SELECT FIRST {0} ObjectId, Alias FROM vw_DistributionList WHERE Alias LIKE 'AutoDirList_%' AND LocationObjectId=? ORDER BY Alias ",
                    pObjectsToDelete);
            // pObjectsToDelete is an int already checked to be at least one, so the formatted
            // clause is a plain number such as FIRST 5.
            xQuery += pOldestFirst ? "ASC" : "DESC";
            DataTable xObjects;
            DbFetchResult xFetchResult =
                ConnectionTarget.ConnectionServer.DatabaseFunctions.FillDataTableBlocking(xQuery, out xObjects, false,
                    ConnectionTarget.ConnectionServer.PrimaryLocationObjectId);
            if (!xFetchResult.Successful)
            {
                if (System.Diagnostics.Debugger.IsAttached)
                    System.Diagnostics.Debugger.Break();
                Logger.Log("(error) fetching list of DLs in GetListOfObjectsToDelete on TrafficEngineList:" +
                           xFetchResult.ToString(),
                    true,
                    true, false, false, false, false, false);
                return xObjectsToReturn;
            }

            // Each row contributes its ObjectId as a string, in the query's order.
            foreach (DataRow xObject in xObjects.Rows)
                xObjectsToReturn.Add(xObject["ObjectId"].ToString());
            return xObjectsToReturn;
        }

        /// <summary>
        /// Builds the same alias CreateNewObject would build for pExtension and returns true only
        /// when the count of lists with that alias at the primary location is zero.
        /// </summary>
        protected override bool IsExtensionAvailableForUse(long pExtension)
        {
            //NOTE: always check to see that the distribution list name doesn't already exist since DLs are searchable by name and can't have duplicates
            string xAlias = String.Format("AutoDirList_{0}_{1}",
                ConnectionTarget.ServerIpAddress, pExtension);
            return ConnectionTarget.ConnectionServer.DatabaseFunctions.GetCount(
                "SELECT COUNT(*) FROM vw_DistributionList WHERE LocationObjectId=? AND Alias=?",
                ConnectionTarget.ConnectionServer.PrimaryLocationObjectId, xAlias) == 0;
        }

        /// <summary>
        /// Returns NextExtensionToBeUsed while it is at least MinExtension; only below that does it
        /// look up the highest alias and continue after it. A failed query, or anything but one
        /// row, falls back to MinExtension. Example: highest alias AutoDirList_X_1042 gives 1043.
        /// If the tail is not numeric or parsing throws, NextExtensionToBeUsed keeps its old value
        /// and that value is returned.
        /// </summary>
        protected override string GetNextAvailableExtensionForUse()
        {
            if (NextExtensionToBeUsed >= MinExtension)
                return (NextExtensionToBeUsed).ToString();

            //get highest numbered list
            DataTable xObjects;
            string xQuery =
                "SELECT FIRST 1 Alias FROM vw_DistributionList WHERE Alias LIKE 'AutoDirList_%' AND LocationObjectId=? ORDER BY Alias DESC";
            DbFetchResult xFetchResult =
                ConnectionTarget.ConnectionServer.DatabaseFunctions.FillDataTableBlocking(xQuery, out xObjects, false,
                    ConnectionTarget.ConnectionServer.PrimaryLocationObjectId);
            if (!xFetchResult.Successful)
            {
                if (System.Diagnostics.Debugger.IsAttached)
                    System.Diagnostics.Debugger.Break();
                Logger.Log(
                    "(error) fetching list of DLs in GetNextAvailableExtensionForUse on TrafficEngineList on TrafficEngineList.cs:" +
                    xFetchResult.ToString(),
                    true,
                    true, false, false, false, false, false);
                NextExtensionToBeUsed = MinExtension;
                return (MinExtension).ToString();
            }
            // FIRST 1 yields at most one row; zero rows means no list exists yet, so numbering
            // starts at MinExtension.
            if (xObjects == null || xObjects.Rows.Count != 1)
            {
                NextExtensionToBeUsed = MinExtension;
                return (MinExtension).ToString();
            }
            try
            {
                // Only the text after the last underscore is parsed, so the prefix and server IP
                // segment are skipped.
                string xAlias = xObjects.Rows[0][0].ToString();
                int xLastUnderscore = xAlias.LastIndexOf('_');
                string xNoServerIpOnThisAlias = xAlias.Substring(xLastUnderscore + 1);
                long xLastExtension;
                if (long.TryParse(xNoServerIpOnThisAlias, out xLastExtension))
                    NextExtensionToBeUsed = xLastExtension + 1;
                else
                    Logger.Log(
                        "(erorr) could not convert extension to long in GetNextAvailableExtensionForUse on TrafficEngineList.cs:" + xObjects.Rows[0][0], true, true,
                        false, false, false, false, false);
            }
            catch (Exception ex)
            {
                if (System.Diagnostics.Debugger.IsAttached)
                    System.Diagnostics.Debugger.Break();
                Logger.Log(
                    "(error) parsing out alias for extension in GetNextAvailableExtensionForUse on TrafficEngineList.cs:" + ex, true, true,
                    false, false, false, false, false);
            }
            return (NextExtensionToBeUsed).ToString();
        }
    }
}
