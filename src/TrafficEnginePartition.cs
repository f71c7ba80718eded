/*
 * Drives generated traffic against partition records on an Informix-backed server by overriding
 * the base engine's create, edit, delete and lookup hooks. Each object is named
 * AutoDirPartition_<server ip>_<extension>, and every SELECT here filters on that name and on the
 * server's PrimaryLocationObjectId, so only engine-named partitions at that location are counted,
 * edited or listed. Creating, editing and deleting each use the same call order on
 * DatabaseFunctions: StartNewCommand, then AddCommandParam for each input, then ExecuteProc. A
 * cached object count, moved in memory by create and delete, lets MaxObjectCountReached skip the
 * database until thirty changes pass or the cache reaches MaxCount.
 * GetNextAvailableExtensionForUse seeds NextExtensionToBeUsed from the greatest stored name, and
 * CreateNewObject advances it after each success.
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
    /// The counter fields start so that the first MaxObjectCountReached call fails its cached test,
    /// because the int.MaxValue start is not below any int MaxCount, and so a real count is fetched
    /// before the cache is trusted.
    /// </summary>
    class TrafficEnginePartition : TrafficEngine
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
        public TrafficEnginePartition(NetworkNode pTargetNode, TrafficProfile pTrafficProfile,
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
            string _NewObjectName = string.Format("AutoDirPartition_{0}_{1}"
                                            , ConnectionTarget.ServerIpAddress
                                            , pExtension);

            // The add is logged before any database call, so a logged add may still fail; a failed
            // StartNewCommand returns false with no further log here.
            Logger.Log(string.Format("Adding partition, name={0}, on server={1}, traffic engine name={2}"
            , _NewObjectName
            , ConnectionTarget.ConnectionServer
            , this.Name)
            , true);

            //create the new object on the given server
            if (!ConnectionTarget.ConnectionServer.DatabaseFunctions.StartNewCommand("csp_partitioncreate", true))
            {
                return false;
            }

            //set method input parameters   
            ConnectionTarget.ConnectionServer.DatabaseFunctions.AddCommandParam("pName", IfxType.LVarChar, _NewObjectName);
            // The new name is passed as both name and description, so a fresh partition's
            // description matches its name until EditObject replaces it.
            ConnectionTarget.ConnectionServer.DatabaseFunctions.AddCommandParam("pDescription", IfxType.LVarChar, _NewObjectName);

            // ExecuteProc runs the procedure prepared by StartNewCommand with the two parameters
            // added above; this overload also hands back the created object's id.
            DbFetchResult _Results = ConnectionTarget.ConnectionServer.DatabaseFunctions.ExecuteProc(out _NewObjectsObjectId);

            if (!_Results.Successful)
            {
                Logger.Log(string.Format("(error) adding partition against server={0}, results={1}"
                            , ConnectionTarget
                            , _Results.ToString())
                        , true);
                return false;
            }

            // Counters move only after a successful create: the cached count rises toward
            // MaxCount, the change tally moves toward the forced recount, and advancing
            // NextExtensionToBeUsed lets the next extension lookup return without a query, e.g.
            // 1234 used here makes 1235 next.
            _changesSinceLastObjectCountCheck++;
            _currentObjectCount++;

            //increment the next extension value
            NextExtensionToBeUsed += 1;

            return true;
        }

        /// <summary>
        /// Returns whether creation should stop. It answers false without a database hit only while
        /// the cached count is below MaxCount and fewer than FetchNewCountAfterChanges changes have
        /// passed; otherwise it recounts, so once the count sits at or above MaxCount every call
        /// queries the database.
        /// </summary>
        protected override bool MaxObjectCountReached()
        {
            // Example: count 12, MaxCount 50 and 29 changes give false with no query; at the
            // thirtieth change the tally is reset and the count is refetched.
            if (_currentObjectCount < ActiveTrafficProfile.MaxCount
                    & _changesSinceLastObjectCountCheck < FetchNewCountAfterChanges) return false;

            //reset value
            _changesSinceLastObjectCountCheck = 0;

            // The recount replaces the cached value with the stored number of matching partitions
            // at the primary location, so any change not made through this instance is folded in
            // here.
            _currentObjectCount = ConnectionTarget.ConnectionServer.DatabaseFunctions
                .GetCount("SELECT COUNT(*) FROM vw_Partition WHERE LocationObjectId=? AND Name LIKE 'AutoDirPartition_%'"
                            , ConnectionTarget.ConnectionServer.PrimaryLocationObjectId);

            // After a recount this returns true once the count reaches MaxCount, as the cached
            // check above does.
            return _currentObjectCount >= ActiveTrafficProfile.MaxCount;
        }

        /// <summary>
        /// Changes the description of one engine-named partition, picked by name order. It returns
        /// false on a failed fetch, an empty result, a failed command start or a failed procedure,
        /// and true only after the modify procedure succeeds.
        /// </summary>
        protected override bool EditObject(bool pOldestFirst)
        {
            string _Query = "SELECT FIRST 1 ObjectId, Name FROM vw_Partition WHERE Name LIKE 'AutoDirPartition_%' AND LocationObjectId=? ORDER BY Name ";
            // Ordering is by name text, not number, so in ascending order ..._10 comes before
            // ..._9; pOldestFirst picks the first name in that text order, otherwise the last.
            _Query += pOldestFirst ? "ASC" : "DESC";

            //fetch the results
            DataTable _TempTable;
            // The blocking fill binds PrimaryLocationObjectId to the single ? placeholder in the
            // query.
            DbFetchResult _Results = ConnectionTarget.ConnectionServer.DatabaseFunctions.FillDataTableBlocking(_Query, out _TempTable, false
                                        , ConnectionTarget.ConnectionServer.PrimaryLocationObjectId);

            if (!_Results.Successful)
            {
                // The break fires only with a debugger attached; in normal runs the failure is
                // logged and the method returns false.
                if (System.Diagnostics.Debugger.IsAttached) System.Diagnostics.Debugger.Break();
                Logger.Log(string.Format("(error) fetching partitions in EditObject on TrafficEnginePartition.cs:{0}"
                                    , _Results.ToString()));
                return false;
            }

            // No matching partition means nothing to edit, which is logged as a warning and
            // reported as false.
            if (_TempTable.Rows.Count < 1)
            {
                Logger.Log("(warning) no Partitions found in EditObject on TrafficEnginePartition.cs");
                return false;
            }

            //get the first object
            DataRow _ObjectToEdit = _TempTable.Rows[0];

            // The description is "Edited_" plus a 12-hour time that has its own leading
            // underscore, e.g. 3:07:09 pm gives Edited__03_07_09, so edits within the same second
            // write equal text.
            string _NewDescription = string.Format("Edited_{0}", DateTime.Now.ToString("_hh_mm_ss"));
            Logger.Log(string.Format("Editing partition name={0}, new description={1} on server={2}, traffic engine name={3}"
                                        , _ObjectToEdit["Name"]
                                        , _NewDescription
                                        , this.ConnectionTarget.ConnectionServer
                                        , this.Name)
                , true);

            //start the modify command on the given server
            if (!ConnectionTarget.ConnectionServer.DatabaseFunctions.StartNewCommand("csp_PartitionModify", true))
            {
                return false;
            }

            //set method input parameters                
            ConnectionTarget.ConnectionServer.DatabaseFunctions.AddCommandParam("pObjectId", IfxType.VarChar, _ObjectToEdit["ObjectId"].ToString());
            // Only the description changes; ObjectId comes from the row fetched above, turned to
            // text for the VarChar parameter.
            ConnectionTarget.ConnectionServer.DatabaseFunctions.AddCommandParam("pDescription", IfxType.LVarChar, _NewDescription);

            //commit, but no output results
            _Results = ConnectionTarget.ConnectionServer.DatabaseFunctions.ExecuteProc();

            if (!_Results.Successful)
            {
                if (System.Diagnostics.Debugger.IsAttached) System.Diagnostics.Debugger.Break();
                Logger.Log(string.Format("(error) editing partition against server={0}, results={1}"
                            , this.ConnectionTarget
                            , _Results.ToString()));
                return false;
            }

            return true;
        }

        /// <summary>
        /// Reports that partitions carry no voice name.
        /// </summary>
        protected override bool VoiceNameSupported()
        {
            // Partition can not have a TUI name
            return false;
        }

        /// <summary>
        /// Does nothing and reports success, so a voice-name edit on a partition never fails.
        /// </summary>
        protected override bool EditVoiceName(bool pOldestFirst)
        {
            // Partition can not have a TUI name
            return true;
        }

        /// <summary>
        /// Deletes one partition by ObjectId. It returns false if the command cannot start or the
        /// procedure fails, and the cached counters change only on success.
        /// </summary>
        protected override bool DeleteObject(string pObjectId)
        {
            Logger.Log(string.Format("Deleting partition ObjectId={0}, on server={1}, traffic engine name={2}"
                , pObjectId
                , this.ConnectionTarget.ConnectionServer
                , this.Name)
            , true);

            //start the delete command on the given server
            if (!ConnectionTarget.ConnectionServer.DatabaseFunctions.StartNewCommand("csp_PartitionDelete", true))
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
                Logger.Log(string.Format("(error) deleting partition against server={0}, results={1}"
                            , this.ConnectionTarget
                            , _Results.ToString())
                        , true);
                return false;
            }

            // A successful delete lowers the cached count and, like a create, counts toward the
            // changes that force a recount.
            _currentObjectCount--;
            _changesSinceLastObjectCountCheck++;
            return true;
        }

        /// <summary>
        /// Returns up to pObjectsToDelete ObjectIds of engine-named partitions in name order. A
        /// count below one and a failed fetch both return an empty list, so an empty result does
        /// not say which happened.
        /// </summary>
        protected override List<string> GetListOfObjectsToDelete(int pObjectsToDelete, bool pOldestFirst = true)
        {
            //setup default result
            List<string> _Results = new List<string>();
            if (pObjectsToDelete < 1)
            {
                Logger.Log("(warning) invalid pObjectsToDelete passed to GetListOfObjectsToDelete in TrafficEnginePartition.cs");
                return _Results;
            }

            // The count is formatted straight into the SQL text for FIRST, so asking for 5 sends
            // SELECT FIRST 5; fewer ids come back when fewer partitions match.
            string _Query = string.Format("SELECT FIRST {0} ObjectId, Name FROM vw_Partition WHERE Name LIKE 'AutoDirPartition_%' AND LocationObjectId=? ORDER BY Name "
                                        , pObjectsToDelete);
            _Query += pOldestFirst ? "ASC" : "DESC";

            //fetch the results
            DataTable _TempTable;
            DbFetchResult _fetch = ConnectionTarget.ConnectionServer.DatabaseFunctions.FillDataTableBlocking(_Query, out _TempTable, false
                                        , ConnectionTarget.ConnectionServer.PrimaryLocationObjectId);

            if (!_fetch.Successful)
            {
                if (System.Diagnostics.Debugger.IsAttached) System.Diagnostics.Debugger.Break();
                Logger.Log(string.Format("(error) fetching list of partitions in GetListOfObjectsToDelete on TrafficEnginePartition:{0}"
                                    , _fetch.ToString())
                        , true);
                return _Results;
            }

            // The list keeps the query's row order, so ascending text order puts the first names
            // first.
            foreach (DataRow _DataRow in _TempTable.Rows)
            {
                _Results.Add(_DataRow["ObjectId"].ToString());
            }

            return _Results;
        }

        /// <summary>
        /// An extension is free when no partition at the primary location has exactly the name
        /// CreateNewObject would give it, i.e. the count for that name is zero; extension 1234 is
        /// checked as AutoDirPartition_&lt;server ip&gt;_1234.
        /// </summary>
        protected override bool IsExtensionAvailableForUse(long pExtension)
        {
            string _Query;
            _Query = "SELECT COUNT(*) FROM vw_Partition WHERE LocationObjectId=? AND Name=?";

            // The name is built as CreateNewObject builds it.
            return (ConnectionTarget.ConnectionServer.DatabaseFunctions.GetCount(_Query
                                            , ConnectionTarget.ConnectionServer.PrimaryLocationObjectId
                                            , string.Format("AutoDirPartition_{0}_{1}"
                                                , ConnectionTarget.ServerIpAddress
                                                , pExtension)) == 0);
        }

        /// <summary>
        /// Returns NextExtensionToBeUsed as text, querying the database only while it is below
        /// MinExtension. A failed fetch or no matching partition falls back to MinExtension;
        /// otherwise the numeric tail of the greatest name plus one is used.
        /// </summary>
        protected override string GetNextAvailableExtensionForUse()
        {
            //check cases FIRST!!
            //extension already set, return it            
            if (NextExtensionToBeUsed >= MinExtension) return NextExtensionToBeUsed.ToString();

            string _Query;
            // Descending text order puts the greatest name first; the server ip sits before the
            // extension in each name, and ..._999 sorts ahead of ..._1000.
            _Query = "SELECT FIRST 1 Name FROM vw_Partition WHERE Name LIKE 'AutoDirPartition_%' AND LocationObjectId=? ORDER BY Name DESC";

            DataTable _objects;
            DbFetchResult _Results = ConnectionTarget.ConnectionServer.DatabaseFunctions.FillDataTableBlocking(_Query, out _objects, false
                                        , ConnectionTarget.ConnectionServer.PrimaryLocationObjectId);

            if (!_Results.Successful)
            {
                if (System.Diagnostics.Debugger.IsAttached) System.Diagnostics.Debugger.Break();
                Logger.Log(string.Format("(error) fetching list of partitions in GetNextAvailableExtensionForUse on TrafficEnginePartition:{0}"
                                    , _Results.ToString())
                        , true);

                //default to min on error
                NextExtensionToBeUsed = MinExtension;
                return NextExtensionToBeUsed.ToString();
            }

            // FIRST 1 returns at most one row, so this branch means none matched or the table is
            // missing, and numbering starts at MinExtension.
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
                // The text after the last underscore is taken as the extension, e.g. a name ending
                // _1234 gives "1234" and then NextExtensionToBeUsed 1235.
                string _ExtensionStringFromQuery = _NameOfQueryResult.Substring(_LastSeperator + 1);

                //convert the extension to a long                
                long _ExtensionFromQuery;

                if (long.TryParse(_ExtensionStringFromQuery, out _ExtensionFromQuery))
                {
                    NextExtensionToBeUsed = _ExtensionFromQuery + 1; //after parsing extension, set the next one to be used                    
                }
                else
                {
                    // When the tail is not a number, NextExtensionToBeUsed keeps its entry value
                    // and is returned unchanged below.
                    Logger.Log("(erorr) could not convert extension to long in GetNextAvailableExtensionForUse on TrafficEnginePartition.cs:" + _objects.Rows[0][0]);
                }
            }
            catch (Exception _Ex)
            {
                // Any exception while reading the row or cutting the name is logged and swallowed,
                // leaving NextExtensionToBeUsed as it was.
                if (System.Diagnostics.Debugger.IsAttached) System.Diagnostics.Debugger.Break();
                Logger.Log("(error) parsing out alias for extension in GetNextAvailableExtensionForUse on TrafficEnginePartition.cs:" + _Ex);
            }

            // On success this is the parsed value plus one; after a parse failure it is the entry
            // value, which is below MinExtension since the early return did not fire.
            return NextExtensionToBeUsed.ToString();
        }
    }
}
