/*
 * Creates, edits, re-voices and deletes VPIM contacts on a Connection server, each through a
 * stored procedure or a parameterized query on
 * ConnectionTarget.ConnectionServer.DatabaseFunctions. The constructor requires the local
 * voicename.wav file and finds or creates a VPIM delivery location; its object id goes into every
 * new contact and filters every later query. Every contact gets the alias
 * "AutoDirVpimContact_<server IP>_<extension>", and the extension is read back from the text after
 * the last underscore. Successful creates and deletes adjust local counters that
 * MaxObjectCountReached replaces with a database count once the limit or enough changes are
 * reached. Each stored-procedure call follows the same order: StartNewCommand, then
 * AddCommandParam for each parameter, then ExecuteProc.
 */
using System;
using System.Collections.Generic;
using System.Data;
using Calranex.Unity.Connection;
using Calranex.Utility;
using IBM.Data.Informix;

namespace ConnectionNetworkingTrafficGenerator
{
    // traffic target engine used to generate traffic for VPIM contacts
    class TrafficEngineVpimContacts : TrafficEngine
    {
        /// <summary>
        /// Number of counted creates and deletes after which MaxObjectCountReached queries the
        /// database again instead of trusting _currentObjectCount.
        /// </summary>
        private const int FetchNewCountAfterChanges = 30;
        /// <summary>
        /// Local WAV file that EditVoiceName uploads as every contact's voice name; the constructor
        /// checks that it exists.
        /// </summary>
        private string _pathToLocalWavFile;
        /// <summary>
        /// Successful creates and deletes since the last database count; MaxObjectCountReached
        /// resets it to 0 when it queries.
        /// </summary>
        private int _changesSinceLastObjectCountCheck;
        /// <summary>
        /// Object id of the VPIM location. Only FindOrCreateVpimLocation sets it, so it is still
        /// null when the constructor checks it and the lookup always runs during construction.
        /// </summary>
        private string _vpimLocationObjectId;
        /// <summary>
        /// Starting at int.MaxValue makes the first MaxObjectCountReached call see the limit as
        /// reached (for any MaxCount up to int.MaxValue) and so fetch the real count from the
        /// database.
        /// </summary>
        private int _currentObjectCount = int.MaxValue;

        // constructor
        public TrafficEngineVpimContacts(NetworkNode pTargetNode, TrafficProfile pTrafficProfile,
                                         TrafficProfile pOffPeakTrafficProfile, Action<NetworkNode> pOperationResultCallback,
                                         string pEngineName, string pJobId) :
            base(pTargetNode, pTrafficProfile, pOffPeakTrafficProfile, pOperationResultCallback, pEngineName, pJobId)
        {
            // BaseDirectory is the application's install folder, so the file is expected under
            // WAVFiles there.
            _pathToLocalWavFile = AppDomain.CurrentDomain.BaseDirectory + @"WAVFiles\voicename.wav";

            // check if we have the voicename.wav file
            if (System.IO.File.Exists(_pathToLocalWavFile) == false)
            {
                // Logging and then throwing makes construction fail, so no engine exists that
                // could reach EditVoiceName without its WAV file.
                Logger.Log("(error) could not find voicename.wav file under WAVFiles in the install folder.", true, true, false, false, true);
                throw new Exception("(error) could not find voicename.wav file under WAVFiles in the install folder.");
            }

            // check if we need to create the VPIM location
            if (string.IsNullOrEmpty(_vpimLocationObjectId))
            {
                // Without the location id, contacts could not be given a delivery location and
                // every query filtered on it would match nothing, so failure here also aborts
                // construction.
                if (FindOrCreateVpimLocation() == false)
                {
                    Logger.Log("(error) could not find or create the VPIM location in CreateNewObject on TrafficEngineVpimContacts.cs", true, true);
                    throw new Exception(
                        "(error) could not find or create the VPIM location in CreateNewObject on TrafficEngineVpimContacts.cs");
                }
            }
        }

        /// <summary>
        /// Looks up a location whose display name starts with "AutoDirVPIMLocation_&lt;server
        /// IP&gt;_", stores its ObjectId and returns true; if none is found it creates one with
        /// csp_locationvpimcreate, and it returns false only when the command cannot be started or
        /// the creation fails.
        /// </summary>
        private bool FindOrCreateVpimLocation()
        {
            // check if VPIM location exists
            string vQuery =
                string.Format(
                              "SELECT ObjectId FROM vw_Location WHERE displayname LIKE 'AutoDirVPIMLocation_{0}_%'",
                              ConnectionTarget.ServerIpAddress);
            // A null or empty result is treated below as no matching location.
            string vObjectId =
                ConnectionTarget.ConnectionServer.DatabaseFunctions.GetSingleValueFromQuery(vQuery, true, "",
                                                                                            ConnectionTarget.
                                                                                                LocationObjectId);
            if (string.IsNullOrEmpty(vObjectId) == false)
            {
                _vpimLocationObjectId = vObjectId;
                return true;
            }

            // no VPIM location found, create one
            ConnectionAdoNetDatabaseFunctions vFunctions = ConnectionTarget.ConnectionServer.DatabaseFunctions;
            // StartNewCommand must succeed before any parameter is added; a false return here
            // makes the constructor throw.
            if (vFunctions.StartNewCommand("csp_locationvpimcreate", true) == false)
                return false;
            string vDtmfSuffix = "90" + ConnectionTarget.ServerIpAddress.Replace(".", "");
            string vDisplayName = string.Format("AutoDirVPIMLocation_{0}_{1}", ConnectionTarget.ServerIpAddress, vDtmfSuffix);
            vFunctions.AddCommandParam("pDisplayName", IfxType.VarChar, vDisplayName, false);
            vFunctions.AddCommandParam("pDtmfAccessId", IfxType.VarChar, vDtmfSuffix, false);
            vFunctions.AddCommandParam("pIpAddress", IfxType.VarChar, "10.20.30.40", false);
            vFunctions.AddCommandParam("pLocationObjectId", IfxType.Char, ConnectionTarget.LocationObjectId, false);
            vFunctions.AddCommandParam("pSmtpDomain", IfxType.LVarChar, string.Format("VPIM{0}.org", vDtmfSuffix), false);

            // ExecuteProc hands back the new location's object id through vObjectId; both a
            // successful result and a non-empty id are needed before it is stored.
            DbFetchResult vResult = vFunctions.ExecuteProc(out vObjectId);
            if (vResult.Successful == false || string.IsNullOrEmpty(vObjectId))
            {
                Logger.Log("(error) creating VPIM location in FindOrCreateVpimLocation on TrafficEngineVpimContacts:" + vResult, true);
                return false;
            }

            _vpimLocationObjectId = vObjectId;
            return true;
        }

        /// <summary>
        /// Adds one contact whose alias carries the given extension and whose first and last names
        /// are random, attached to the VPIM location; returns false without touching any counter
        /// when the command cannot be started or fails.
        /// </summary>
        protected override bool CreateNewObject(string pExtension)
        {
            string vObjectId;
            string vAlias = string.Format("AutoDirVpimContact_{0}_{1}", ConnectionTarget.ServerIpAddress, pExtension);
            string vFirstName, vLastName;
            GlobalItems.GeneratePersonName(out vFirstName, out vLastName);
            Logger.Log(string.Format("Adding contact, alias={0}, on server={1}, traffic engine name={2}",
                       vAlias, ConnectionTarget.ConnectionServer, Name), true);

            // start setting up the call to add the contact
            if (ConnectionTarget.ConnectionServer.DatabaseFunctions.StartNewCommand("csp_ContactCreate", true) == false)
                return false;

            // set the parameters
            ConnectionTarget.ConnectionServer.DatabaseFunctions.AddCommandParam("pAlias", IfxType.VarChar, vAlias, false);
            // Display name is the first and last name joined by one space.
            ConnectionTarget.ConnectionServer.DatabaseFunctions.AddCommandParam("pDisplayName", IfxType.VarChar, vFirstName + " " + vLastName, false);
            ConnectionTarget.ConnectionServer.DatabaseFunctions.AddCommandParam("pFirstName", IfxType.VarChar, vFirstName, false);
            ConnectionTarget.ConnectionServer.DatabaseFunctions.AddCommandParam("pLastName", IfxType.VarChar, vLastName, false);
            ConnectionTarget.ConnectionServer.DatabaseFunctions.AddCommandParam("pTemplateAlias", IfxType.VarChar, "systemcontacttemplate", false);
            // Setting the delivery location ties the contact to the VPIM location, which every
            // count and selection query in this class filters on.
            ConnectionTarget.ConnectionServer.DatabaseFunctions.AddCommandParam("pDeliveryLocationObjectId", IfxType.Char, _vpimLocationObjectId, false);

            // execute the query
            DbFetchResult vResult = ConnectionTarget.ConnectionServer.DatabaseFunctions.ExecuteProc(out vObjectId);
            // The debugger break happens only when a debugger is attached; otherwise the failure
            // is just logged and reported as false.
            if (vResult.Successful == false)
            {
                if (System.Diagnostics.Debugger.IsAttached)
                    System.Diagnostics.Debugger.Break();

                Logger.Log(string.Format("(error) adding contact against server={0}, results={1}", ConnectionTarget, vResult), true);
                return false;
            }

            // The counters and the next extension move forward only after the procedure
            // succeeds, so a failed create uses up no extension and counts as no change.
            _changesSinceLastObjectCountCheck++;
            _currentObjectCount++;
            // After a create with extension 5000, NextExtensionToBeUsed becomes 5001, which
            // GetNextAvailableExtensionForUse returns without a query once the value is at least
            // MinExtension.
            NextExtensionToBeUsed += 1;
            return true;
        }

        /// <summary>
        /// Returns true once the count reaches MaxCount; the database is queried
        /// again when the local count reaches MaxCount or after enough changes.
        /// </summary>
        protected override bool MaxObjectCountReached()
        {
            // check if we haven't fetched the count of objects after a certain amount of changes
            if (_currentObjectCount >= ActiveTrafficProfile.MaxCount | _changesSinceLastObjectCountCheck >= FetchNewCountAfterChanges)
            {
                // get the count of objects that we have created from this engine
                _changesSinceLastObjectCountCheck = 0;

                // make the query to get the count of objects that the engine we created
                _currentObjectCount =
                    ConnectionTarget.ConnectionServer.DatabaseFunctions.GetCount(
                                                                                 "SELECT COUNT(*) FROM vw_contactsearch WHERE LocationObjectId=? AND DeliveryLocationObjectId = ? AND Alias LIKE 'AutoDirVpimContact_%'",
                                                                                 ConnectionTarget.ConnectionServer.
                                                                                     PrimaryLocationObjectId,
                                                                                 _vpimLocationObjectId);
            }
            // Equal to MaxCount is the limit, so creating stops there.
            return _currentObjectCount >= ActiveTrafficProfile.MaxCount;
        }

        /// <summary>
        /// Renames the first contact of this engine found by alias order, ascending when
        /// pOldestFirst is true and descending otherwise, to a new random first and last name;
        /// returns false when the selection fails, finds nothing, or the modify procedure fails.
        /// </summary>
        protected override bool EditObject(bool pOldestFirst)
        {
            // query gets an alias of the oldest or newest created contact
            string vQuery = "SELECT FIRST 1 ObjectId, Alias FROM vw_ContactSearch WHERE Alias LIKE 'AutoDirVpimContact_%' AND LocationObjectId=? AND DeliveryLocationObjectId=? ORDER BY Alias ";
            // The query text already ends in a space, so appending ASC or DESC completes the ORDER
            // BY clause.
            vQuery += (pOldestFirst) ? "ASC" : "DESC";

            // run the query
            DataTable vDataTable;
            // The two ? placeholders are bound in order: the server's primary location id, then
            // the VPIM location id.
            DbFetchResult vResult = ConnectionTarget.ConnectionServer.DatabaseFunctions.FillDataTableBlocking(vQuery, out vDataTable, false,
                                          ConnectionTarget.ConnectionServer.PrimaryLocationObjectId, _vpimLocationObjectId);
            if (vResult.Successful == false)
            {
                if (System.Diagnostics.Debugger.IsAttached)
                    System.Diagnostics.Debugger.Break();
                Logger.Log("(error) fetching contacts in EditContact on TrafficEngineVpimContact:" + vResult, true);
                return false;
            }
            // With no contacts from this engine yet, nothing is edited and the call reports false
            // with a warning.
            if (vDataTable.Rows.Count < 1)
            {
                Logger.Log("(warning) no contacts found in EditContact on TrafficEngineVpimContact.cs", true);
                return false;
            }

            // pick the first row, this is the one we want
            DataRow vDataRow = vDataTable.Rows[0];

            // get a new name
            string vFirstName, vLastName;
            GlobalItems.GeneratePersonName(out vFirstName, out vLastName);
            string vNewDisplayName = vFirstName + " " + vLastName;

            // do the operation
            Logger.Log(string.Format("Editing contact alias={0}, new name={1} on server={2}, traffic engine name={3}",
                vDataRow["Alias"], vNewDisplayName, ConnectionTarget.ConnectionServer, Name), true);
            // Only object id and the three name fields are passed to csp_ContactModify.
            if (ConnectionTarget.ConnectionServer.DatabaseFunctions.StartNewCommand("csp_ContactModify", true) == false)
                return false;
            ConnectionTarget.ConnectionServer.DatabaseFunctions.AddCommandParam("pObjectId", IfxType.Char, vDataRow["ObjectId"].ToString(), false);
            ConnectionTarget.ConnectionServer.DatabaseFunctions.AddCommandParam("pDisplayName", IfxType.Char, vNewDisplayName, false);
            ConnectionTarget.ConnectionServer.DatabaseFunctions.AddCommandParam("pFirstName", IfxType.Char, vFirstName, false);
            ConnectionTarget.ConnectionServer.DatabaseFunctions.AddCommandParam("pLastName", IfxType.Char, vLastName, false);

            // execute the query
            vResult = ConnectionTarget.ConnectionServer.DatabaseFunctions.ExecuteProc();
            if (vResult.Successful == false)
            {
                if (System.Diagnostics.Debugger.IsAttached)
                    System.Diagnostics.Debugger.Break();

                Logger.Log(string.Format("(error) editing contact against server={0}, results={1}", ConnectionTarget, vResult), true);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Always true, since the constructor already refuses to build an engine without the WAV
        /// file.
        /// </summary>
        protected override bool VoiceNameSupported()
        {
            return true;
        }

        /// <summary>
        /// Picks a contact the same way as EditObject, uploads the local WAV file under a remote
        /// name from GetRemoteFileName, then sets that name as the contact's voice name with
        /// csp_contactmodify.
        /// </summary>
        protected override bool EditVoiceName(bool pOldestFirst)
        {
            // query gets an alias of the oldest or newest created contact
            string vQuery = "SELECT FIRST 1 ObjectId, Alias FROM vw_ContactSearch WHERE Alias LIKE 'AutoDirVpimContact_%' AND LocationObjectId=? AND DeliveryLocationObjectId=? ORDER BY Alias ";
            vQuery += (pOldestFirst) ? "ASC" : "DESC";

            // run the query
            DataTable vDataTable;
            DbFetchResult vResult = ConnectionTarget.ConnectionServer.DatabaseFunctions.FillDataTableBlocking(vQuery, out vDataTable, false,
                                          ConnectionTarget.ConnectionServer.PrimaryLocationObjectId, _vpimLocationObjectId);
            if (vResult.Successful == false)
            {
                if (System.Diagnostics.Debugger.IsAttached)
                    System.Diagnostics.Debugger.Break();
                Logger.Log("(error) fetching contacts in EditVoiceName on TrafficEngineVpimContact:" + vResult, true);
                return false;
            }
            if (vDataTable.Rows.Count < 1)
            {
                Logger.Log("(warning) no contacts found in EditVoiceName on TrafficEngineVpimContact.cs", true);
                return false;
            }

            // pick the first row, this is the one we want
            DataRow vDataRow = vDataTable.Rows[0];
            Logger.Log("Editing voice name for contact Alias=" + vDataRow["Alias"], true);

            // upload the WAV file to the server
            string vRemoteWavFileName = ConnectionTarget.ConnectionServer.DatabaseFunctions.GetRemoteFileName();
            // The upload comes before the modify so the procedure points at a file already on the
            // server; if the upload fails, the contact is left unchanged.
            if (ConnectionWAVFiles.UploadWavFile(ConnectionTarget.ConnectionServer.DatabaseServerName,
                ConnectionTarget.ConnectionServer.DatabaseLoginName,
                ConnectionTarget.ConnectionServer.DatabaseLoginPassword,
                _pathToLocalWavFile, vRemoteWavFileName, ConnectionTarget.ConnectionServer.HttpProxyLoginName,
                ConnectionTarget.ConnectionServer.HttpProxyPassword) == false)
            {
                Logger.Log("(error) uploading WAV file to Connection in EditVoiceName on TrafficEngineVpimContact.cs:", true);
                return false;
            }

            // start setting up the call to edit the contact
            if (ConnectionTarget.ConnectionServer.DatabaseFunctions.StartNewCommand("csp_contactmodify", true) == false)
                return false;

            // set the parameters
            ConnectionTarget.ConnectionServer.DatabaseFunctions.AddCommandParam("pObjectId", IfxType.Char, vDataRow["ObjectId"].ToString(), false);
            // The voice name parameter is the remote file name just uploaded, not the local path.
            ConnectionTarget.ConnectionServer.DatabaseFunctions.AddCommandParam("pVoiceName", IfxType.VarChar, vRemoteWavFileName, false);

            // execute the query
            vResult = ConnectionTarget.ConnectionServer.DatabaseFunctions.ExecuteProc();
            if (vResult.Successful == false)
            {
                if (System.Diagnostics.Debugger.IsAttached)
                    System.Diagnostics.Debugger.Break();

                Logger.Log(string.Format("(error) editing contact against server={0}, results={1}", ConnectionTarget, vResult), true);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Deletes the contact with the given object id, such as one returned by
        /// GetListOfObjectsToDelete; counters change only after the procedure succeeds.
        /// </summary>
        protected override bool DeleteObject(string pObjectId)
        {
            Logger.Log(string.Format("Deleting contact ObjectId={0}, on server={1}, traffic engine name={2}",
                    pObjectId, ConnectionTarget.ConnectionServer, Name), true);

            // start setting up the call to delete the contact
            if (ConnectionTarget.ConnectionServer.DatabaseFunctions.StartNewCommand("csp_ContactDelete", true) == false)
                return false;

            // set the parameters
            ConnectionTarget.ConnectionServer.DatabaseFunctions.AddCommandParam("pObjectId", IfxType.Char, pObjectId, false);

            // execute the query
            DbFetchResult vResult = ConnectionTarget.ConnectionServer.DatabaseFunctions.ExecuteProc();
            if (vResult.Successful == false)
            {
                if (System.Diagnostics.Debugger.IsAttached)
                    System.Diagnostics.Debugger.Break();

                Logger.Log(string.Format("(error) deleting contact against server={0}, results={1}", ConnectionTarget, vResult), true);
                return false;
            }

            // Lowering the local count and counting a change keep MaxObjectCountReached close to
            // the database between its recounts.
            _currentObjectCount--;
            _changesSinceLastObjectCountCheck++;
            return true;
        }

        // method gets a list of oldest or newest objects for deletion
        protected override List<string> GetListOfObjectsToDelete(int pObjectsToDelete, bool pOldestFirst = true)
        {
            // The list is returned in every case, never null; it stays empty on a count below 1 or
            // a failed query.
            List<string> vListOfObjectIds = new List<string>();

            // get a list of contacts to delete
            if (pObjectsToDelete < 1)
            {
                // Zero or a negative count is rejected before any query runs.
                Logger.Log("(warning) invalid contacts to delete passed to GetListOfObjectsToDelete in TrafficEngineVpimContact.cs", true);
                return vListOfObjectIds;
            }

            // query gets the oldest or newest created contacts
            string vQuery = string.Format("SELECT FIRST {0} ObjectId, Alias FROM vw_ContactSearch WHERE Alias LIKE 'AutoDirVpimContact_%' AND LocationObjectId=? AND DeliveryLocationObjectId=? ORDER BY Alias ", pObjectsToDelete);
            // The FIRST n in the query limits the rows to pObjectsToDelete, taken from the start
            // of the alias order chosen here.
            vQuery += (pOldestFirst) ? "ASC" : "DESC";

            // run the query
            DataTable vDataTable;
            DbFetchResult vResult = ConnectionTarget.ConnectionServer.DatabaseFunctions.FillDataTableBlocking(vQuery, out vDataTable, false,
                                          ConnectionTarget.ConnectionServer.PrimaryLocationObjectId, _vpimLocationObjectId);
            if (vResult.Successful == false)
            {
                if (System.Diagnostics.Debugger.IsAttached)
                    System.Diagnostics.Debugger.Break();
                Logger.Log("(error) fetching list of contacts in GetListOfObjectsToDelete on TrafficEngineVpimContact:" + vResult,
                                 true);
                return vListOfObjectIds;
            }

            // Only ObjectId is collected; the aliases fetched alongside are not used.
            foreach (DataRow vDataRow in vDataTable.Rows)
            {
                vListOfObjectIds.Add(vDataRow["ObjectId"].ToString());
            }

            return vListOfObjectIds;
        }

        // method returns true if a phone extension is available for use
        protected override bool IsExtensionAvailableForUse(long pExtension)
        {
            // query to see if this extension exists
            string vQuery = "SELECT COUNT(*) FROM vw_ContactSearch WHERE LocationObjectId=? AND DeliveryLocationObjectID=? AND Alias=?";
            // The alias is built as CreateNewObject builds it.
            string vAlias = string.Format("AutoDirVpimContact_{0}_{1}",
                                          ConnectionTarget.ServerIpAddress, pExtension);

            // if the count = 0 the extension is available to use
            return ((ConnectionTarget.ConnectionServer.DatabaseFunctions.GetCount(vQuery,
                                          ConnectionTarget.ConnectionServer.PrimaryLocationObjectId, _vpimLocationObjectId, vAlias)) == 0);
        }

        // method gets the next available contact extension for use
        protected override string GetNextAvailableExtensionForUse()
        {
            // we don't need to query the database to find the extension
            if (NextExtensionToBeUsed >= MinExtension)
                return NextExtensionToBeUsed.ToString();

            // we need to get the last added contact
            string vQuery = "SELECT FIRST 1 Alias FROM vw_ContactSearch WHERE Alias LIKE 'AutoDirVpimContact_%' AND LocationObjectId=? AND DeliveryLocationObjectId=? ORDER BY Alias DESC";

            // run the query
            DataTable vDataTable;
            // Selects the alias that sorts last by text among this engine's contacts, with the
            // same two location ids bound to the placeholders.
            DbFetchResult vResult = ConnectionTarget.ConnectionServer.DatabaseFunctions.FillDataTableBlocking(vQuery, out vDataTable, false,
                                          ConnectionTarget.ConnectionServer.PrimaryLocationObjectId, _vpimLocationObjectId);
            if (vResult.Successful == false)
            {
                if (System.Diagnostics.Debugger.IsAttached)
                    System.Diagnostics.Debugger.Break();
                Logger.Log("(error) fetching list of users in GetNextAvailableExtensionForUse on TrafficEngineVpimContact:" + vResult,
                                 true);
                // On a failed query the engine restarts from MinExtension and stores it, so the
                // next call takes the early return.
                NextExtensionToBeUsed = MinExtension;
                return MinExtension.ToString();
            }
            // No contacts (or an unexpected row count) also means starting at MinExtension.
            if (vDataTable == null || vDataTable.Rows.Count != 1)
            {
                NextExtensionToBeUsed = MinExtension;
                return MinExtension.ToString();
            }

            try
            {
                // get the contact extension
                string vAlias = vDataTable.Rows[0][0].ToString();
                int vUnderScoreLocation = vAlias.LastIndexOf('_');
                string vLastUsedExtension = vAlias.Substring(vUnderScoreLocation + 1);
                long vLastUsedExtensionInt;
                // If the text is not a number, NextExtensionToBeUsed is left unchanged and that
                // value is returned below.
                if (long.TryParse(vLastUsedExtension, out vLastUsedExtensionInt))
                {
                    NextExtensionToBeUsed = vLastUsedExtensionInt + 1;
                }
                else
                {
                    Logger.Log("(erorr) could not convert extension to long in GetNextAvailableExtensionForUse:" + vDataTable.Rows[0][0],
                                           true);
                }
            }
            catch (Exception vEx)
            {
                if (System.Diagnostics.Debugger.IsAttached)
                    System.Diagnostics.Debugger.Break();
                Logger.Log("(error) parsing out alias for extension in GetNextAvailableExtensionForUse on TrafficEngineVpimContact:" +
                                  vEx, true);
            }

            // The value is not advanced here; CreateNewObject advances it only after a successful
            // create.
            return NextExtensionToBeUsed.ToString();
        }
    }
}
