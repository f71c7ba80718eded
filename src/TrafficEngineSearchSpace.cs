/*
 * Drives generated traffic against search space records on an Informix-backed server by overriding
 * the base engine's create, edit, delete and lookup hooks. Objects are named
 * AutoDirSearchSpace_<server ip>_<extension>, and every SELECT filters on that name and on
 * PrimaryLocationObjectId, so only engine-named search spaces at that location are counted, edited
 * or listed. Each write follows the call order StartNewCommand, AddCommandParam for each input,
 * then ExecuteProc. An in-memory count, moved by create and delete, spares MaxObjectCountReached a
 * database count until thirty changes pass or MaxCount is reached. GetNextAvailableExtensionForUse
 * seeds NextExtensionToBeUsed from the greatest stored name, and CreateNewObject advances it after
 * each success.
 */
using Calranex.Unity.Connection;
using Calranex.Utility;
using IBM.Data.Informix;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace ConnectionNetworkingTrafficGenerator
{
    /// <summary>
    /// Both counters start so the first MaxObjectCountReached call cannot take its cached path: the
    /// int.MaxValue start is not below any int MaxCount, so a real count is fetched first.
    /// </summary>
    class TrafficEngineSearchSpace : TrafficEngine
    {
        //# of changes before a new count is fetched
        private const int FetchNewCountAfterChanges = 30;

        //*how many changes have been made since last getting the object count from the DB                        
        private int _changesSinceLastObjectCountCheck = 0;

        //*memory only value of current object count - to reduce system hits (call server to get count)                
        private int _currentObjectCount = int.MaxValue;

        /************************************************************************************************/
        // public methods
        /************************************************************************************************/
        public TrafficEngineSearchSpace(NetworkNode pTargetNode, TrafficProfile pTrafficProfile,
            TrafficProfile pOffPeakTrafficProfile, Action<NetworkNode> pOperationResultCallback
            , string pEngineName, string pJobId)
            : base(pTargetNode, pTrafficProfile, pOffPeakTrafficProfile, pOperationResultCallback
                    , pEngineName, pJobId)
        {
        }

        /************************************************************************************************/
        // override methods
        /************************************************************************************************/
        protected override bool CreateNewObject(string pExtension)
        {
            //schema is AutoDirObjectType_ServerIp_Extension (AutoDirLocation_10.15.16.15_1234)
            string _NewObjectsObjectId;

            //create the new object name
            string _NewObjectName = string.Format("AutoDirSearchSpace_{0}_{1}"
                                            , ConnectionTarget.ServerIpAddress
                                            , pExtension);

            // The add is logged before the database is touched, so a logged add can still fail; a
            // failed StartNewCommand returns false without another log line.
            Logger.Log(string.Format("Adding search space, name={0}, on server={1}, traffic engine name={2}"
            , _NewObjectName
            , ConnectionTarget.ConnectionServer
            , this.Name)
            , true);

            //create the new object on the given server
            if (!ConnectionTarget.ConnectionServer.DatabaseFunctions.StartNewCommand("csp_searchspacecreate", true))
            {
                return false;
            }

            //set method input parameters   
            ConnectionTarget.ConnectionServer.DatabaseFunctions.AddCommandParam("pName", IfxType.LVarChar, _NewObjectName);
            // The name doubles as the description, which stays that way until EditObject rewrites
            // it.
            ConnectionTarget.ConnectionServer.DatabaseFunctions.AddCommandParam("pDescription", IfxType.LVarChar, _NewObjectName);

            // ExecuteProc runs the procedure opened by StartNewCommand with the parameters added
            // above; this overload also returns the new object's id.
            DbFetchResult _Results = ConnectionTarget.ConnectionServer.DatabaseFunctions.ExecuteProc(out _NewObjectsObjectId);

            if (!_Results.Successful)
            {
                Logger.Log(string.Format("(error) adding search space against server={0}, results={1}"
                            , ConnectionTarget
                            , _Results.ToString())
                        , true);
                return false;
            }

            // Counters change only after the procedure succeeds: the cached count grows toward
            // MaxCount, the tally nears the forced recount, and the advanced NextExtensionToBeUsed
            // is what the next extension lookup returns without a query, e.g. 1234 used gives 1235
            // next.
            _changesSinceLastObjectCountCheck++;
            _currentObjectCount++;

            //increment the next extension value
            NextExtensionToBeUsed += 1;

            return true;
        }

        /// <summary>
        /// Returns whether creation should stop. It answers false from memory only while the cached
        /// count is under MaxCount and fewer than FetchNewCountAfterChanges changes have passed;
        /// otherwise it recounts, so at or above MaxCount every call hits the database.
        /// </summary>
        protected override bool MaxObjectCountReached()
        {
            // Example: count 40, MaxCount 50, 10 changes gives false with no query; count 50
            // forces a recount even with 0 changes.
            if (_currentObjectCount < ActiveTrafficProfile.MaxCount
                    & _changesSinceLastObjectCountCheck < FetchNewCountAfterChanges) return false;

            //reset value
            _changesSinceLastObjectCountCheck = 0;

            // The recount overwrites the cached value with the stored number of matching search
            // spaces at the primary location, so changes not made through this instance are picked
            // up.
            _currentObjectCount = ConnectionTarget.ConnectionServer.DatabaseFunctions
                .GetCount("SELECT COUNT(*) FROM vw_SearchSpace WHERE LocationObjectId=? AND Name LIKE 'AutoDirSearchSpace_%'"
                            , ConnectionTarget.ConnectionServer.PrimaryLocationObjectId);

            // After a recount this returns true once the count reaches MaxCount.
            return _currentObjectCount >= ActiveTrafficProfile.MaxCount;
        }

        /// <summary>
        /// Rewrites the description of one engine-named search space chosen by name order. It
        /// returns false on a failed fetch, no rows, a failed command start or a failed procedure,
        /// and true only when the modify procedure succeeds.
        /// </summary>
        protected override bool EditObject(bool pOldestFirst)
        {
            string _Query = "SELECT FIRST 1 ObjectId, Name FROM vw_SearchSpace WHERE Name LIKE 'AutoDirSearchSpace_%' AND LocationObjectId=? ORDER BY Name ";
            // Name order is text order, so ascending puts ..._10 before ..._9; pOldestFirst takes
            // the first name in that order, false takes the last.
            _Query += pOldestFirst ? "ASC" : "DESC";

            //fetch the results
            DataTable _TempTable;
            // PrimaryLocationObjectId is bound to the one ? placeholder in the query.
            DbFetchResult _Results = ConnectionTarget.ConnectionServer.DatabaseFunctions.FillDataTableBlocking(_Query, out _TempTable, false
                                        , ConnectionTarget.ConnectionServer.PrimaryLocationObjectId);

            if (!_Results.Successful)
            {
                // Breaks only when a debugger is attached; otherwise the failure is logged and
                // false is returned.
                if (System.Diagnostics.Debugger.IsAttached) System.Diagnostics.Debugger.Break();
                Logger.Log(string.Format("(error) fetching search spaces in EditObject on TrafficEngineSearchSpace.cs:{0}"
                                    , _Results.ToString()));
                return false;
            }

            // With no engine-named search space there is nothing to edit, so this is a warning and
            // false.
            if (_TempTable.Rows.Count < 1)
            {
                Logger.Log("(warning) no search spaces found in EditObject on TrafficEngineSearchSpace.cs");
                return false;
            }

            //get the first object
            DataRow _ObjectToEdit = _TempTable.Rows[0];

            // "Edited_" is followed by a 12-hour time whose format starts with an underscore, e.g.
            // 11:05:42 gives Edited__11_05_42; two edits in one second write the same text.
            string _NewDescription = string.Format("Edited_{0}", DateTime.Now.ToString("_hh_mm_ss"));
            Logger.Log(string.Format("Editing search space name={0}, new description={1} on server={2}, traffic engine name={3}"
                                        , _ObjectToEdit["Name"]
                                        , _NewDescription
                                        , this.ConnectionTarget.ConnectionServer
                                        , this.Name)
                , true);

            //start the modify command on the given server
            if (!ConnectionTarget.ConnectionServer.DatabaseFunctions.StartNewCommand("csp_SearchSpaceModify", true))
            {
                return false;
            }

            //set method input parameters                
            ConnectionTarget.ConnectionServer.DatabaseFunctions.AddCommandParam("pObjectId", IfxType.VarChar, _ObjectToEdit["ObjectId"].ToString());
            // Only the description is sent; ObjectId is the id from the fetched row as text for
            // the VarChar parameter.
            ConnectionTarget.ConnectionServer.DatabaseFunctions.AddCommandParam("pDescription", IfxType.LVarChar, _NewDescription);

            //commit, but no output results
            _Results = ConnectionTarget.ConnectionServer.DatabaseFunctions.ExecuteProc();

            if (!_Results.Successful)
            {
                if (System.Diagnostics.Debugger.IsAttached) System.Diagnostics.Debugger.Break();
                Logger.Log(string.Format("(error) editing search space against server={0}, results={1}"
                            , this.ConnectionTarget
                            , _Results.ToString()));
                return false;
            }

            return true;
        }

        /// <summary>
        /// Reports that search spaces carry no voice name.
        /// </summary>
        protected override bool VoiceNameSupported()
        {
            // SearchSpace can not have a TUI name
            return false;
        }

        /// <summary>
        /// Reports success without doing anything, so a voice-name edit never fails for this object
        /// type.
        /// </summary>
        protected override bool EditVoiceName(bool pOldestFirst)
        {
            // SearchSpace can not have a TUI name
            return true;
        }

        /// <summary>
        /// Deletes one search space by ObjectId, returning false if the command cannot start or the
        /// procedure fails; the cached counters move only on success.
        /// </summary>
        protected override bool DeleteObject(string pObjectId)
        {
            Logger.Log(string.Format("Deleting search space ObjectId={0}, on server={1}, traffic engine name={2}"
                , pObjectId
                , this.ConnectionTarget.ConnectionServer
                , this.Name)
            , true);

            //start the delete command on the given server
            if (!ConnectionTarget.ConnectionServer.DatabaseFunctions.StartNewCommand("csp_SearchSpaceDelete", true))
            {
                return false;
            }

            //set method input parameters                                
            ConnectionTarget.ConnectionServer.DatabaseFunctions.AddCommandParam("pObjectId", IfxType.VarChar, pObjectId);

            //commit, but no output results
            DbFetchResult _Results = ConnectionTarget.ConnectionServer.DatabaseFunctions.ExecuteProc();

            if (!_Results.Successful)
            {
                if (System.Diagnostics.Debugger.IsAttached) System.Diagnostics.Debugger.Break();
                Logger.Log(string.Format("(error) deleting search space against server={0}, results={1}"
                            , this.ConnectionTarget
                            , _Results.ToString())
                        , true);
                return false;
            }

            // A successful delete drops the cached count by one and counts toward the changes that
            // force the next recount.
            _currentObjectCount--;
            _changesSinceLastObjectCountCheck++;
            return true;
        }

        /// <summary>
        /// Returns up to pObjectsToDelete ObjectIds of engine-named search spaces in name order.
        /// Both a count below one and a failed fetch yield an empty list, so the caller cannot tell
        /// them apart from the result.
        /// </summary>
        protected override List<string> GetListOfObjectsToDelete(int pObjectsToDelete, bool pOldestFirst = true)
        {
            //setup default result
            List<string> _Results = new List<string>();
            if (pObjectsToDelete < 1)
            {
                Logger.Log("(warning) invalid pObjectsToDelete passed to GetListOfObjectsToDelete in TrafficEngineSearchSpace.cs");
                return _Results;
            }

            // The requested count is written into the SQL text for FIRST, so 3 becomes SELECT
            // FIRST 3; fewer ids return when fewer rows match.
            string _Query = string.Format("SELECT FIRST {0} ObjectId, Name FROM vw_SearchSpace WHERE Name LIKE 'AutoDirSearchSpace_%' AND LocationObjectId=? ORDER BY Name "
                                        , pObjectsToDelete);
            _Query += pOldestFirst ? "ASC" : "DESC";

            //fetch the results
            DataTable _TempTable;
            DbFetchResult _fetch = ConnectionTarget.ConnectionServer.DatabaseFunctions.FillDataTableBlocking(_Query, out _TempTable, false
                                        , ConnectionTarget.ConnectionServer.PrimaryLocationObjectId);

            if (!_fetch.Successful)
            {
                if (System.Diagnostics.Debugger.IsAttached) System.Diagnostics.Debugger.Break();
                Logger.Log(string.Format("(error) fetching list of search spaces in GetListOfObjectsToDelete on TrafficEngineSearchSpace:{0}"
                                    , _fetch.ToString())
                        , true);
                return _Results;
            }

            // Ids are added in the query's row order, so the list follows the chosen name order.
            foreach (DataRow _DataRow in _TempTable.Rows)
            {
                _Results.Add(_DataRow["ObjectId"].ToString());
            }

            return _Results;
        }

        /// <summary>
        /// Free means no search space at the primary location already has exactly the name creation
        /// would build, so the count for that name must be zero; extension 77 is checked as
        /// AutoDirSearchSpace_&lt;server ip&gt;_77.
        /// </summary>
        protected override bool IsExtensionAvailableForUse(long pExtension)
        {
            string _Query;
            _Query = "SELECT COUNT(*) FROM vw_SearchSpace WHERE LocationObjectId=? AND Name=?";

            // The name is built as creation builds it.
            return (ConnectionTarget.ConnectionServer.DatabaseFunctions.GetCount(_Query
                                            , ConnectionTarget.ConnectionServer.PrimaryLocationObjectId
                                            , string.Format("AutoDirSearchSpace_{0}_{1}"
                                                , ConnectionTarget.ServerIpAddress
                                                , pExtension)) == 0);
        }

        /// <summary>
        /// Returns NextExtensionToBeUsed as text and queries only while it is below MinExtension. A
        /// failed fetch or no matching name falls back to MinExtension; otherwise the numeric tail
        /// of the greatest name plus one is used.
        /// </summary>
        protected override string GetNextAvailableExtensionForUse()
        {
            //check cases FIRST!!
            //extension already set, return it            
            if (NextExtensionToBeUsed >= MinExtension) return NextExtensionToBeUsed.ToString();

            string _Query;
            // Descending text order puts the greatest name first; the server ip comes before the
            // extension in the name, and ..._99 sorts ahead of ..._100.
            _Query = "SELECT FIRST 1 Name FROM vw_SearchSpace WHERE Name LIKE 'AutoDirSearchSpace_%' AND LocationObjectId=? ORDER BY Name DESC";

            DataTable _objects;
            DbFetchResult _Results = ConnectionTarget.ConnectionServer.DatabaseFunctions.FillDataTableBlocking(_Query, out _objects, false
                                        , ConnectionTarget.ConnectionServer.PrimaryLocationObjectId);

            if (!_Results.Successful)
            {
                if (System.Diagnostics.Debugger.IsAttached) System.Diagnostics.Debugger.Break();
                Logger.Log(string.Format("(error) fetching list of search spaces in GetNextAvailableExtensionForUse on TrafficEngineSearchSpace:{0}"
                                    , _Results.ToString())
                        , true);

                //default to min on error
                NextExtensionToBeUsed = MinExtension;
                return NextExtensionToBeUsed.ToString();
            }

            // FIRST 1 yields at most one row, so this case means no match or no table, and
            // numbering starts at MinExtension.
            if (_objects == null || _objects.Rows.Count != 1)
            {
                //we should have gotten back one row, if not, just return the min value
                NextExtensionToBeUsed = MinExtension;
                return NextExtensionToBeUsed.ToString();
            }
            
            //try to parse the extension off the end of the name                      
            try
            {
                string _NameOfQueryResult = _objects.Rows[0][0].ToString();
                                                
                int _LastSeperator = _NameOfQueryResult.LastIndexOf('_'); //This should start at the end of the string and go backwards, finding the last instance of the char
                // The part after the last underscore is the extension text, e.g. a name ending
                // _500 gives "500" and then NextExtensionToBeUsed 501.
                string _ExtensionStringFromQuery = _NameOfQueryResult.Substring(_LastSeperator + 1);

                //convert the extension to a long                
                long _ExtensionFromQuery;

                if (long.TryParse(_ExtensionStringFromQuery, out _ExtensionFromQuery))
                {
                    NextExtensionToBeUsed = _ExtensionFromQuery + 1; //after parsing extension, set the next one to be used                    
                }
                else
                {
                    // A non-numeric tail leaves NextExtensionToBeUsed at its entry value, which is
                    // returned below.
                    Logger.Log("(erorr) could not convert extension to long in GetNextAvailableExtensionForUse on TrafficEngineSearchSpace.cs:" + _objects.Rows[0][0]);
                }
            }
            catch (Exception _Ex)
            {
                // Any exception while reading the row or slicing the name is logged and swallowed,
                // leaving NextExtensionToBeUsed unchanged.
                if (System.Diagnostics.Debugger.IsAttached) System.Diagnostics.Debugger.Break();
                Logger.Log("(error) parsing out alias for extension in GetNextAvailableExtensionForUse on TrafficEngineSearchSpace.cs:" + _Ex);
            }

            // After a good parse this is the tail plus one; after a parse failure it is the entry
            // value, which is below MinExtension since the early return was skipped.
            return NextExtensionToBeUsed.ToString();
        }
    }
}
