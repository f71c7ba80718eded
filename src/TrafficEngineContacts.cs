/*
 * Creates, renames, re-voices and deletes directory contacts on a Connection server by calling
 * stored procedures through the server's database functions. Each contact gets an alias of the
 * form AutoDirContact_<server ip>_<extension>, and the queries find these contacts by that prefix
 * at the primary location. Every write follows the same order: StartNewCommand, then
 * AddCommandParam calls, then ExecuteProc. Creates and deletes update a cached object count and a
 * change counter, which MaxObjectCountReached uses to decide when to query the real count. The
 * inherited NextExtensionToBeUsed is seeded by GetNextAvailableExtensionForUse and is advanced
 * after each successful create.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;

namespace ConnectionNetworkingTrafficGenerator {
    public class TrafficEngineContacts : TrafficEngine {
        /// <summary>
        /// After this many successful creates and deletes, MaxObjectCountReached queries the
        /// database again even when the cached count is still under the limit.
        /// </summary>
        private const int FetchNewCountAfterChanges = 30;

        /// <summary>
        /// Set once in the constructor; EditVoiceName uploads this file for every voice name
        /// change.
        /// </summary>
        private string _pathToLocalWavFile;
        private int _changesSinceLastObjectCountCheck;
        /// <summary>
        /// Starts at int.MaxValue so that the first MaxObjectCountReached call fails the cached
        /// test and runs the database count.
        /// </summary>
        private int _currentObjectCount = int.MaxValue;

        public TrafficEngineContacts(NetworkNode pTargetNode, TrafficProfile pTrafficProfile, TrafficProfile pOffPeakTrafficProfile, Action<NetworkNode> pOperationResultCallback, string pEngineName, string pJobId)
            : base(pTargetNode, pTrafficProfile, pOffPeakTrafficProfile, pOperationResultCallback, pEngineName, pJobId) {
            // The constructor throws if the WAV file is missing, so an engine object always has a
            // local file for EditVoiceName to upload.
            _pathToLocalWavFile = AppDomain.CurrentDomain.BaseDirectory + @"WAVFiles\voicename.wav";
            if (!System.IO.File.Exists(_pathToLocalWavFile)) {
                Calranex.Utility.Logger.Log("(error) could not find voicename.wav file under WAVFiles in the install folder.", true, true, false, false, true, false, false);
                throw new Exception("(error) could not find voicename.wav file under WAVFiles in the install folder.");
            }
        }

        /// <summary>
        /// The alias ends with the extension after its last underscore, so extension "1005" gives
        /// an alias ending "_1005". GetNextAvailableExtensionForUse parses that suffix back, and
        /// IsExtensionAvailableForUse rebuilds the same alias, so all three formats must stay in
        /// step. The counters and the extension change only after the procedure succeeds; a failed
        /// call leaves them as they were.
        /// </summary>
        protected override bool CreateNewObject(string pExtension) {
            string errorMessage;
            string alias = String.Format("AutoDirContact_{0}_{1}", ConnectionTarget.ServerIpAddress, pExtension);
            string firstName;
            string lastName;
            GlobalItems.GeneratePersonName(out firstName, out lastName);

            Calranex.Utility.Logger.Log(String.Format("Adding contact, alias={0}, on server={1}, traffic engine name={2}", alias, ConnectionTarget.ConnectionServer, Name));
            // A false return here ends the attempt before any parameters are added.
            if (!ConnectionTarget.ConnectionServer.DatabaseFunctions.StartNewCommand("csp_ContactCreate", true)) { return false; }
            ConnectionTarget.ConnectionServer.DatabaseFunctions.AddCommandParam("pAlias", IBM.Data.Informix.IfxType.VarChar, alias);
            ConnectionTarget.ConnectionServer.DatabaseFunctions.AddCommandParam("pFirstName", IBM.Data.Informix.IfxType.VarChar, firstName);
            ConnectionTarget.ConnectionServer.DatabaseFunctions.AddCommandParam("pLastName", IBM.Data.Informix.IfxType.VarChar, lastName);
            ConnectionTarget.ConnectionServer.DatabaseFunctions.AddCommandParam("pDisplayName", IBM.Data.Informix.IfxType.VarChar, firstName + " " + lastName);
            ConnectionTarget.ConnectionServer.DatabaseFunctions.AddCommandParam("pTemplateAlias", IBM.Data.Informix.IfxType.VarChar, "systemcontacttemplate");

            Calranex.Unity.Connection.DbFetchResult fetchResult = ConnectionTarget.ConnectionServer.DatabaseFunctions.ExecuteProc(out errorMessage);
            if (!fetchResult.Successful) {
                if (Debugger.IsAttached) { Debugger.Break(); }
                Calranex.Utility.Logger.Log(String.Format("(error) adding contact against server={0}, results={1}", ConnectionTarget, fetchResult.ToString()));
                return false;
            }
            // These two updates let MaxObjectCountReached follow the count without a query. The
            // extension increment moves the next create on to the following number.
            _changesSinceLastObjectCountCheck++;
            _currentObjectCount++;
            NextExtensionToBeUsed++;
            return true;
        }

        /// <summary>
        /// This check uses the cached count until it reaches MaxCount or 30 changes have built up.
        /// For example, with MaxCount 100, a count of 50 and 10 changes, it returns false with no
        /// query. When either limit is hit, it resets the change counter and replaces the cache
        /// with a database count. That count covers every AutoDirContact_ alias at the primary
        /// location, including those for other server addresses.
        /// </summary>
        protected override bool MaxObjectCountReached() {
            if (_currentObjectCount < ActiveTrafficProfile.MaxCount && _changesSinceLastObjectCountCheck < FetchNewCountAfterChanges) { return false; }
            _changesSinceLastObjectCountCheck = 0;
            _currentObjectCount = ConnectionTarget.ConnectionServer.DatabaseFunctions.GetCount("SELECT COUNT(*) FROM vw_contactsearch WHERE LocationObjectId=? AND Alias LIKE 'AutoDirContact_%'", ConnectionTarget.ConnectionServer.PrimaryLocationObjectId);
            // Returns true once the count reaches MaxCount.
            return _currentObjectCount >= ActiveTrafficProfile.MaxCount;
        }

        /// <summary>
        /// The sort compares alias text, so ascending picks the alphabetically lowest alias and
        /// descending picks the highest. Only the first and last names and the display name are
        /// changed; the alias stays the same, so later selections still find the contact.
        /// </summary>
        protected override bool EditObject(bool pOldestFirst) {
            string sql = "SELECT FIRST 1 ObjectId, Alias FROM vw_ContactSearch WHERE Alias LIKE 'AutoDirContact_%' AND LocationObjectId=? ORDER BY Alias ";
            sql += pOldestFirst ? "ASC" : "DESC";
            DataTable localDataTable;
            // The single ? placeholder is bound to the primary location's object ID.
            Calranex.Unity.Connection.DbFetchResult fetchResult = ConnectionTarget.ConnectionServer.DatabaseFunctions.FillDataTableBlocking(sql, out localDataTable, false, ConnectionTarget.ConnectionServer.PrimaryLocationObjectId);
            if (!fetchResult.Successful) {
                if (Debugger.IsAttached) { Debugger.Break(); }
                Calranex.Utility.Logger.Log("(error) fetching contacts in EditContact on TrafficEngineContact:" + fetchResult.ToString());
                   return false;
            }
            // Having no matching contact is treated as a failed edit and is logged as a warning
            // rather than an error.
            if (localDataTable.Rows.Count < 1) {
                Calranex.Utility.Logger.Log("(warning) no contacts found in EditContact on TrafficEngineContacts.cs");
                return false;
            }

            // The query asked for FIRST 1, so only one row is used.
            DataRow localDataRow = localDataTable.Rows[0];
            string firstName;
            string lastName;
            GlobalItems.GeneratePersonName(out firstName, out lastName);
            string newFullName = firstName + " " + lastName;

            Calranex.Utility.Logger.Log(String.Format("Editing contact alias={0}, new name={1} on server={2}, traffic engine name={3}", localDataRow["Alias"], newFullName, ConnectionTarget.ConnectionServer, Name));
            if (!ConnectionTarget.ConnectionServer.DatabaseFunctions.StartNewCommand("csp_ContactModify", true)) { return false; }
            ConnectionTarget.ConnectionServer.DatabaseFunctions.AddCommandParam("pObjectId", IBM.Data.Informix.IfxType.Char, localDataRow["ObjectId"].ToString());
            ConnectionTarget.ConnectionServer.DatabaseFunctions.AddCommandParam("pDisplayName", IBM.Data.Informix.IfxType.Char, newFullName);
            ConnectionTarget.ConnectionServer.DatabaseFunctions.AddCommandParam("pFirstName", IBM.Data.Informix.IfxType.Char, firstName);
            ConnectionTarget.ConnectionServer.DatabaseFunctions.AddCommandParam("pLastName", IBM.Data.Informix.IfxType.Char, lastName);

            fetchResult = ConnectionTarget.ConnectionServer.DatabaseFunctions.ExecuteProc();
            if (!fetchResult.Successful) {
                if (Debugger.IsAttached) { Debugger.Break(); }
                Calranex.Utility.Logger.Log(String.Format("(error) editing contact against server={0}, results={1}", ConnectionTarget.ToString(), fetchResult.ToString()));
                return false;
            }
            return true;
        }

        /// <summary>
        /// Returning true here enables EditVoiceName for contacts.
        /// </summary>
        protected override bool VoiceNameSupported() {
            return true;
        }

        /// <summary>
        /// This method picks a contact the same way EditObject does. It gets a remote file name
        /// from the database functions, uploads the local WAV under that name, and then stores the
        /// name as the contact's voice name. The upload comes before the modify call, so if the
        /// upload fails the contact is left unchanged and false is returned.
        /// </summary>
        protected override bool EditVoiceName(bool pOldestFirst) {
            string sql = "SELECT FIRST 1 ObjectId, Alias FROM vw_ContactSearch WHERE Alias LIKE 'AutoDirContact_%' AND LocationObjectId=? ORDER BY Alias ";
            sql += pOldestFirst ? "ASC" : "DESC";
            DataTable localDataTable;
            Calranex.Unity.Connection.DbFetchResult fetchResult = ConnectionTarget.ConnectionServer.DatabaseFunctions.FillDataTableBlocking(sql, out localDataTable, false, ConnectionTarget.ConnectionServer.PrimaryLocationObjectId);
            if (!fetchResult.Successful) {
                if (Debugger.IsAttached) { Debugger.Break(); }
                Calranex.Utility.Logger.Log("(error) fetching contacts in EditVoiceName on TrafficEngineContact:" + fetchResult.ToString());
                return false;
            }
            if (localDataTable.Rows.Count < 1) {
                Calranex.Utility.Logger.Log("(warning) no contacts found in EditVoiceName on TrafficEngineContacts.cs");
                return false;
            }

            var localDataRow = localDataTable.Rows[0];
            Calranex.Utility.Logger.Log(String.Format("Editing voice name for contact Alias={0}", localDataRow["Alias"]));

            // The same name is used both as the upload target and as the pVoiceName parameter
            // below.
            string remoteFileName = ConnectionTarget.ConnectionServer.DatabaseFunctions.GetRemoteFileName();

            if (!Calranex.Utility.ConnectionWAVFiles.UploadWavFile(ConnectionTarget.ConnectionServer.DatabaseServerName, ConnectionTarget.ConnectionServer.DatabaseLoginName
                                                                              , ConnectionTarget.ConnectionServer.DatabaseLoginPassword, _pathToLocalWavFile, remoteFileName
                                                                              , ConnectionTarget.ConnectionServer.HttpProxyLoginName, ConnectionTarget.ConnectionServer.HttpProxyPassword)) {
                Calranex.Utility.Logger.Log("(error) uploading WAV file to Connection in EditVoiceName on TrafficEngineContacts.cs:");
                return false;
            }

            if (!ConnectionTarget.ConnectionServer.DatabaseFunctions.StartNewCommand("csp_contactmodify", true)) { return false; }
            ConnectionTarget.ConnectionServer.DatabaseFunctions.AddCommandParam("pObjectId", IBM.Data.Informix.IfxType.Char, localDataRow["ObjectId"].ToString());
            // Only pObjectId and pVoiceName are passed, so this call updates the voice name alone.
            ConnectionTarget.ConnectionServer.DatabaseFunctions.AddCommandParam("pVoiceName", IBM.Data.Informix.IfxType.VarChar, remoteFileName);

            fetchResult = ConnectionTarget.ConnectionServer.DatabaseFunctions.ExecuteProc();
            if (!fetchResult.Successful) {
                if (Debugger.IsAttached) { Debugger.Break(); }
                Calranex.Utility.Logger.Log(String.Format("(error) editing contact against server={0}, results={1}", ConnectionTarget, fetchResult.ToString()));
                return false;
            }
            return true;
        }

        /// <summary>
        /// A successful delete lowers the cached count and adds one change toward the next recount.
        /// A failed delete leaves both untouched.
        /// </summary>
        protected override bool DeleteObject(string pObjectId) {
            Calranex.Utility.Logger.Log(String.Format("Deleting contact ObjectId={0}, on server={1}, traffic engine name={2}", pObjectId, ConnectionTarget.ConnectionServer, Name));
            if (!ConnectionTarget.ConnectionServer.DatabaseFunctions.StartNewCommand("csp_ContactDelete", true)) { return false; }
            ConnectionTarget.ConnectionServer.DatabaseFunctions.AddCommandParam("pObjectId", IBM.Data.Informix.IfxType.Char, pObjectId);

            Calranex.Unity.Connection.DbFetchResult fetchResult = ConnectionTarget.ConnectionServer.DatabaseFunctions.ExecuteProc();
            if (!fetchResult.Successful) {
                if (Debugger.IsAttached) { Debugger.Break(); }
                Calranex.Utility.Logger.Log(String.Format("(error) deleting contact against server={0}, results={1}", ConnectionTarget, fetchResult.ToString()));
                return false;
            }
            _currentObjectCount--;
            _changesSinceLastObjectCountCheck++;
            return true;
        }

        /// <summary>
        /// This method returns up to pObjectsToDelete contact object IDs, taken from the start or
        /// end of the alias order. The list is empty when the requested count is below 1 or the
        /// query fails. It can be shorter than requested when fewer contacts exist.
        /// </summary>
        protected override List<string> GetListOfObjectsToDelete(int pObjectsToDelete, bool pOldestFirst = true) {
            var localList = new List<string>();
            if (pObjectsToDelete < 1) {
                Calranex.Utility.Logger.Log("(warning) invalid contacts to delete passed to GetListOfObjectsToDelete in TrafficEngineContact.cs");
                return localList;
            }

            // The count is an int formatted straight into the FIRST clause; the location is still
            // passed as a parameter.
            string sql = String.Format("SELECT FIRST {0} ObjectId, Alias FROM vw_ContactSearch WHERE Alias LIKE 'AutoDirContact_%' AND LocationObjectId=? ORDER BY Alias ", pObjectsToDelete);
            sql += pOldestFirst ? "ASC" : "DESC";
            DataTable localDataTable;
            Calranex.Unity.Connection.DbFetchResult fetchResult = ConnectionTarget.ConnectionServer.DatabaseFunctions.FillDataTableBlocking(sql, out localDataTable, false, ConnectionTarget.ConnectionServer.PrimaryLocationObjectId);
            if (!fetchResult.Successful) {
                if (Debugger.IsAttached) { Debugger.Break(); }
                Calranex.Utility.Logger.Log("(error) fetching list of contacts in GetListOfObjectsToDelete on TrafficEngineContact:" + fetchResult.ToString());
                return localList;
            }

            foreach (System.Data.DataRow localDataRow in localDataTable.Rows) {
                localList.Add(localDataRow["ObjectId"].ToString());
            }
            return localList;
        }
        
        /// <summary>
        /// This returns true only when no contact at the primary location has exactly the alias
        /// that CreateNewObject would build for this extension.
        /// </summary>
        protected override bool IsExtensionAvailableForUse(long pExtension) {
            string sql = "SELECT COUNT(*) FROM vw_ContactSearch WHERE LocationObjectId=? AND Alias=?";
            string alias = String.Format("AutoDirContact_{0}_{1}", ConnectionTarget.ServerIpAddress, pExtension);
            return ConnectionTarget.ConnectionServer.DatabaseFunctions.GetCount(sql, ConnectionTarget.ConnectionServer.PrimaryLocationObjectId, alias) == 0;
        }

        /// <summary>
        /// Once NextExtensionToBeUsed has been seeded at or above MinExtension, it is returned
        /// without a query. Otherwise the highest alias by text order is read and the digits after
        /// its last underscore are parsed, plus one. For example, an alias ending "_1005" sets the
        /// next extension to 1006.
        /// </summary>
        protected override string GetNextAvailableExtensionForUse() {
            if (NextExtensionToBeUsed >= MinExtension) { return NextExtensionToBeUsed.ToString(); }

            string sql = "SELECT FIRST 1 Alias FROM vw_ContactSearch WHERE Alias LIKE 'AutoDirContact_%' AND LocationObjectId=? ORDER BY Alias DESC";
            DataTable localDataTable;
            Calranex.Unity.Connection.DbFetchResult fetchResult = ConnectionTarget.ConnectionServer.DatabaseFunctions.FillDataTableBlocking(sql, out localDataTable, false, ConnectionTarget.ConnectionServer.PrimaryLocationObjectId);
            if (!fetchResult.Successful) {
                if (Debugger.IsAttached) { Debugger.Break(); }
                Calranex.Utility.Logger.Log("(error) fetching list of users in GetNextAvailableExtensionForUse on TrafficEngineContact:" + fetchResult.ToString());
                // If the query fails, the method falls back to MinExtension and stores it, so
                // later calls skip the query.
                NextExtensionToBeUsed = MinExtension;
                return MinExtension.ToString();
            }
            // No rows means no contacts exist yet, so numbering starts at MinExtension.
            if (localDataTable == null || localDataTable.Rows.Count != 1) {
                NextExtensionToBeUsed = MinExtension;
                return MinExtension.ToString();
            }

            try {
                string foundAlias = localDataTable.Rows[0][0].ToString();
                // The LIKE pattern guarantees an underscore, and the last one separates the
                // extension from the server address.
                int lastIndexOfUnderscore = foundAlias.LastIndexOf('_');
                string foundExtension = foundAlias.Substring(lastIndexOfUnderscore + 1);
                long foundExtensionAsLong;
                if (long.TryParse(foundExtension, out foundExtensionAsLong)) {
                    NextExtensionToBeUsed = foundExtensionAsLong + 1;
                } else {
                    // If parsing fails, NextExtensionToBeUsed keeps its earlier value and that
                    // value is returned. In that case the next call runs the query again.
                    Calranex.Utility.Logger.Log("(erorr) could not convert extension to long in GetNextAvailableExtensionForUse:" + localDataTable.Rows[0][0]);
                }
            }
            catch (Exception localException) {
                if (Debugger.IsAttached) { Debugger.Break(); }
                Calranex.Utility.Logger.Log("(error) parsing out alias for extension in GetNextAvailableExtensionForUse on TrafficEngineContact:" + localException);
            }
            return NextExtensionToBeUsed.ToString();
        }

    }
}
