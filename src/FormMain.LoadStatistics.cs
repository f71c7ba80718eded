/*
 * Keeps a server grid's backing DataTable and a set of detail text boxes in step with the load
 * engines hanging off each NetworkNode. AddOrUpdateServerInGrid looks up a node's row by its
 * location object id: a match is refreshed through UpdateStatesForRowInGrid, which fans out to
 * per-engine row updaters, and a miss appends a new row with placeholder states and zero counters.
 * Each row updater pulls state, counters and a start-time suffix through an overloaded
 * GetStatsFromEngine, which turns a missing engine into a stopped, zero-count result. The
 * Update...Stats methods fill the detail panel for _currentlySelectedNode, one engine per method,
 * and derive running time and operations per hour only while that engine is Running.
 */
#region Using Directives

using System;
using System.Data;
using System.Diagnostics;
using System.Windows.Forms;
using Calranex.Utility;

#endregion

namespace ConnectionNetworkingTrafficGenerator
{
    public partial class FormMain : Form
    {
        /// <summary>
        /// Refreshes the node's row if one exists, otherwise appends it, then redraws the grid and
        /// recolours the row. Lookup is a linear scan of _serverTableData, so the cost grows with
        /// the number of servers. The refresh branch returns before UpdateGridDisplay and
        /// ColorRowByLocationObjectId at the bottom run, so colouring happens here only for newly
        /// added rows. UpdateStatesForRowInGrid calls UpdateGridDisplay itself. A new row is not
        /// passed through the engine updaters, so it shows the placeholder values until the next
        /// call for the same node finds it.
        /// </summary>
        private void AddOrUpdateServerInGrid( NetworkNode pNode )
        {
            // The first row whose id matches wins. If two rows ever shared an id, only the earlier
            // one would be refreshed.
            foreach( DataRow lRow in _serverTableData.Rows )
            {
                // The cell is converted with ToString and compared with string.Equals, which is
                // ordinal and case-sensitive. A DBNull cell becomes an empty string. If
                // LocationObjectId is null, Equals(null) is false, so no row matches and a new row
                // is added.
                if( lRow[ "LocationObjectID" ].ToString().Equals( pNode.LocationObjectId ) )
                {
                    // Overwrites the engine columns, login state and version in place. Name,
                    // address, login and password cells keep the values they were created with.
                    UpdateStatesForRowInGrid( lRow, pNode );
                    return;
                }
            }

            // Not found, create new
            try
            {
                // The values are positional and must follow the table's column order exactly. The
                // order is id, server name, IP address, login, password and version, then the
                // login state as text and as the enum, two "Stopped" text/enum pairs, and six zero
                // counters. Adding or reordering a column in the table definition means updating
                // this list to match, or values land in the wrong cells or the add throws.
                _serverTableData.Rows.Add(
                    pNode.LocationObjectId,
                    pNode.ServerName,
                    pNode.ServerIpAddress,
                    pNode.LoginName,
                    pNode.Password,
                    pNode.ConnectionVersion,
                    pNode.ConnectionServer.DatabaseConnectionStatus.ToString(),
                    pNode.ConnectionServer.DatabaseConnectionStatus,
                    "Stopped",
                    NodeTestingStatus.Stopped,
                    "Stopped",
                    NodeTestingStatus.Stopped,
                    0,
                    0,
                    0,
                    0,
                    0,
                    0
                    );
            }
            catch( Exception lE )
            {
                // The break only fires when a debugger is attached. Outside a debugger, the
                // failure is logged and execution simply continues.
                if( Debugger.IsAttached )
                {
                    Debugger.Break();
                }
                // The exception is logged and swallowed. The grid is still redrawn and the
                // colouring is still attempted, even though the row may not exist.
                Logger.Log( "Error populating server data rows in AddOrUpdateServerInGrid:" + lE, true );
            }

            // Redraws the grid so the new row becomes visible before it is coloured.
            UpdateGridDisplay();

            // Colouring is keyed by id rather than by row reference, so it relies on the row just
            // added carrying pNode.LocationObjectId.
            ColorRowByLocationObjectId( pNode.LocationObjectId );
        }

        /// <summary>
        /// Rewrites every engine column group, then the login state and version, on an existing
        /// row. The seven engine updaters each touch only their own five columns, so their order
        /// among themselves does not matter. The grid is redrawn once at the end rather than after
        /// each group.
        /// </summary>
        private void UpdateStatesForRowInGrid( DataRow pRow, NetworkNode pNode )
        {
            UpdateDirectoryUserStatsForRowInGrid( pRow, pNode );
            UpdateDirectoryListTrafficStateForRowInGrid( pRow, pNode );
            UpdateDirectoryContactTrafficStateForRowInGrid( pRow, pNode );
            UpdateDirectoryVpimContactTrafficStateForRowInGrid( pRow, pNode );
            UpdateDirectoryPartitionTrafficStateForRowInGrid( pRow, pNode );
            UpdateDirectorySearchSpaceTrafficStateForRowInGrid( pRow, pNode );
            UpdateMessageTrafficStateForRowInGrid( pRow, pNode );

            // The connection status is stored twice: as the enum value in the Id column and as its
            // name in the display column. Both must be written together, or they drift apart.
            pRow[ FormMain.TableColumnNames.LoginStateId.ToString() ] = pNode.ConnectionServer.DatabaseConnectionStatus;
            pRow[ FormMain.TableColumnNames.LoginState.ToString() ] = pNode.ConnectionServer.DatabaseConnectionStatus.ToString();
            // Version is re-read on each refresh because it may only become known after the node
            // connects.
            pRow[ FormMain.TableColumnNames.Version.ToString() ] = pNode.ConnectionVersion;

            UpdateGridDisplay();
        }

        /// <summary>
        /// Each row updater follows the same shape: fetch five values for one engine, then write
        /// them into that engine's Id, display state, executed, pending and error columns.
        /// </summary>
        private void UpdateDirectoryUserStatsForRowInGrid( DataRow pRow, NetworkNode pNode )
        {
            int lState;
            long lOpsPerformed, lOpsPending, lErrors;
            string lLoadStartTime;
            // A null UserTrafficEngine is handled inside GetStatsFromEngine, so this method never
            // needs its own null check.
            GetStatsFromEngine( pNode.UserTrafficEngine, out lState, out lOpsPerformed, out lOpsPending, out lErrors, out lLoadStartTime );

            // The Id column holds the state as an int, while the next column holds readable text
            // built from the same value.
            pRow[ FormMain.TableColumnNames.DirectoryUserLoadStateId.ToString() ] = lState;
            // Casts the int back to NodeTestingStatus for its name and appends the start-time
            // suffix. A running engine gives something like "Running [<start time>]", and a
            // missing engine gives just "Stopped", because the suffix is empty.
            pRow[ FormMain.TableColumnNames.DirectoryUserLoadState.ToString() ] = ( (NodeTestingStatus) lState ).ToString() + lLoadStartTime;
            pRow[ FormMain.TableColumnNames.DirectoryUserOperationsExecuted.ToString() ] = lOpsPerformed;
            pRow[ FormMain.TableColumnNames.DirectoryUserOperationsPending.ToString() ] = lOpsPending;
            pRow[ FormMain.TableColumnNames.DirectoryUserOperationErrors.ToString() ] = lErrors;
        }

        /// <summary>
        /// Same column pattern as the user updater, fed from ListTrafficEngine into the
        /// DirectoryList columns.
        /// </summary>
        private void UpdateDirectoryListTrafficStateForRowInGrid( DataRow pRow, NetworkNode pNode )
        {
            int lState;
            long lOpsPerformed, lOpsPending, lErrors;
            string lLoadStartTime;
            GetStatsFromEngine( pNode.ListTrafficEngine, out lState, out lOpsPerformed, out lOpsPending, out lErrors, out lLoadStartTime );

            pRow[ FormMain.TableColumnNames.DirectoryListLoadStateId.ToString() ] = lState;
            pRow[ FormMain.TableColumnNames.DirectoryListLoadState.ToString() ] = ( (NodeTestingStatus) lState ).ToString() + lLoadStartTime;
            pRow[ FormMain.TableColumnNames.DirectoryListOperationsExecuted.ToString() ] = lOpsPerformed;
            pRow[ FormMain.TableColumnNames.DirectoryListOperationsPending.ToString() ] = lOpsPending;
            pRow[ FormMain.TableColumnNames.DirectoryListOperationErrors.ToString() ] = lErrors;
        }

        /// <summary>
        /// Same pattern, fed from ContactTrafficEngine into the DirectoryContact columns.
        /// </summary>
        private void UpdateDirectoryContactTrafficStateForRowInGrid( DataRow pRow, NetworkNode pNode )
        {
            int lState;
            long lOpsPerformed, lOpsPending, lErrors;
            string lLoadStartTime;
            GetStatsFromEngine( pNode.ContactTrafficEngine, out lState, out lOpsPerformed, out lOpsPending, out lErrors, out lLoadStartTime );

            pRow[ FormMain.TableColumnNames.DirectoryContactLoadStateId.ToString() ] = lState;
            pRow[ FormMain.TableColumnNames.DirectoryContactLoadState.ToString() ] = ( (NodeTestingStatus) lState ).ToString() + lLoadStartTime;
            pRow[ FormMain.TableColumnNames.DirectoryContactOperationsExecuted.ToString() ] = lOpsPerformed;
            pRow[ FormMain.TableColumnNames.DirectoryContactOperationsPending.ToString() ] = lOpsPending;
            pRow[ FormMain.TableColumnNames.DirectoryContactOperationErrors.ToString() ] = lErrors;
        }

        /// <summary>
        /// Same pattern, fed from ContactVpimTrafficEngine into the DirectoryVpimContact columns.
        /// </summary>
        private void UpdateDirectoryVpimContactTrafficStateForRowInGrid( DataRow pRow, NetworkNode pNode )
        {
            int lState;
            long lOpsPerformed, lOpsPending, lErrors;
            string lLoadStartTime;
            GetStatsFromEngine( pNode.ContactVpimTrafficEngine, out lState, out lOpsPerformed, out lOpsPending, out lErrors, out lLoadStartTime );

            pRow[ FormMain.TableColumnNames.DirectoryVpimContactLoadStateId.ToString() ] = lState;
            pRow[ FormMain.TableColumnNames.DirectoryVpimContactLoadState.ToString() ] = ( (NodeTestingStatus) lState ).ToString() + lLoadStartTime;
            pRow[ FormMain.TableColumnNames.DirectoryVpimContactOperationsExecuted.ToString() ] = lOpsPerformed;
            pRow[ FormMain.TableColumnNames.DirectoryVpimContactOperationsPending.ToString() ] = lOpsPending;
            pRow[ FormMain.TableColumnNames.DirectoryVpimContactOperationErrors.ToString() ] = lErrors;
        }

        /// <summary>
        /// Same pattern, fed from PartitionTrafficEngine into the DirectoryPartition columns.
        /// </summary>
        private void UpdateDirectoryPartitionTrafficStateForRowInGrid( DataRow pRow, NetworkNode pNode )
        {
            int lState;
            long lOpsPerformed, lOpsPending, lErrors;
            string lLoadStartTime;
            GetStatsFromEngine( pNode.PartitionTrafficEngine, out lState, out lOpsPerformed, out lOpsPending, out lErrors, out lLoadStartTime );

            pRow[ FormMain.TableColumnNames.DirectoryPartitionLoadStateId.ToString() ] = lState;
            pRow[ FormMain.TableColumnNames.DirectoryPartitionLoadState.ToString() ] = ( (NodeTestingStatus) lState ).ToString() + lLoadStartTime;
            pRow[ FormMain.TableColumnNames.DirectoryPartitionOperationsExecuted.ToString() ] = lOpsPerformed;
            pRow[ FormMain.TableColumnNames.DirectoryPartitionOperationsPending.ToString() ] = lOpsPending;
            pRow[ FormMain.TableColumnNames.DirectoryPartitionOperationErrors.ToString() ] = lErrors;
        }

        /// <summary>
        /// Same pattern, fed from SearchSpaceTrafficEngine into the DirectorySearchSpace columns.
        /// </summary>
        private void UpdateDirectorySearchSpaceTrafficStateForRowInGrid( DataRow pRow, NetworkNode pNode )
        {
            int lState;
            long lOpsPerformed, lOpsPending, lErrors;
            string lLoadStartTime;
            GetStatsFromEngine( pNode.SearchSpaceTrafficEngine, out lState, out lOpsPerformed, out lOpsPending, out lErrors, out lLoadStartTime );

            pRow[ FormMain.TableColumnNames.DirectorySearchSpaceLoadStateId.ToString() ] = lState;
            pRow[ FormMain.TableColumnNames.DirectorySearchSpaceLoadState.ToString() ] = ( (NodeTestingStatus) lState ).ToString() + lLoadStartTime;
            pRow[ FormMain.TableColumnNames.DirectorySearchSpaceOperationsExecuted.ToString() ] = lOpsPerformed;
            pRow[ FormMain.TableColumnNames.DirectorySearchSpaceOperationsPending.ToString() ] = lOpsPending;
            pRow[ FormMain.TableColumnNames.DirectorySearchSpaceOperationErrors.ToString() ] = lErrors;
        }

        /// <summary>
        /// Flattens a TrafficEngine into plain values for the grid. Each output checks for null
        /// separately, so a null engine yields Stopped, three zero counters and an empty suffix
        /// instead of throwing. For a live engine, the suffix is a leading space plus LoadStartTime
        /// in brackets, formatted with the current culture by DateTime.ToString.
        /// </summary>
        private void GetStatsFromEngine( TrafficEngine pTrafficEngine, out int pEngineState, out long pOperationsExecuted, out long pOperationsPending, out long pOperationErrors, out string pLoadTime )
        {
            pEngineState = ( pTrafficEngine == null ) ? (int) NodeTestingStatus.Stopped : (int) pTrafficEngine.TestingStatus;
            pOperationsExecuted = ( pTrafficEngine == null ) ? 0L : pTrafficEngine.OperationsPerformed;
            pOperationsPending = ( pTrafficEngine == null ) ? 0L : pTrafficEngine.OperationsPending;
            pOperationErrors = ( pTrafficEngine == null ) ? 0L : pTrafficEngine.ErrorsEncountered;
            pLoadTime = ( pTrafficEngine == null ) ? "" : " [" + pTrafficEngine.LoadStartTime.ToString() + "]";
        }

        /// <summary>
        /// Mirror of the TrafficEngine overload for MessageEngine. Its outputs match in shape and
        /// meaning, so UpdateMessageTrafficStateForRowInGrid can write its columns exactly like the
        /// directory updaters. A change to one overload's defaults should be made in both.
        /// </summary>
        private void GetStatsFromEngine( MessageEngine pMessageEngine, out int pEngineState, out long pOperationsExecuted, out long pOperationsPending, out long pOperationErrors, out string pLoadTime )
        {
            pEngineState = ( pMessageEngine == null ) ? (int) NodeTestingStatus.Stopped : (int) pMessageEngine.TestingStatus;
            pOperationsExecuted = ( pMessageEngine == null ) ? 0L : pMessageEngine.OperationsPerformed;
            pOperationsPending = ( pMessageEngine == null ) ? 0L : pMessageEngine.OperationsPending;
            pOperationErrors = ( pMessageEngine == null ) ? 0L : pMessageEngine.ErrorsEncountered;
            pLoadTime = ( pMessageEngine == null ) ? "" : " [" + pMessageEngine.LoadStartTime.ToString() + "]";
        }

        /// <summary>
        /// Message engine row updater. It resolves to the MessageEngine overload of
        /// GetStatsFromEngine and fills the Message column group.
        /// </summary>
        private void UpdateMessageTrafficStateForRowInGrid( DataRow pRow, NetworkNode pNode )
        {
            int lState;
            long lOpsPerformed, lOpsPending, lErrors;
            string lLoadStartTime;
            GetStatsFromEngine( pNode.MessageTrafficEngine, out lState, out lOpsPerformed, out lOpsPending, out lErrors, out lLoadStartTime );

            pRow[ FormMain.TableColumnNames.MessageLoadStateId.ToString() ] = lState;
            pRow[ FormMain.TableColumnNames.MessageLoadState.ToString() ] = ( (NodeTestingStatus) lState ).ToString() + lLoadStartTime;
            pRow[ FormMain.TableColumnNames.MessageOperationsExecuted.ToString() ] = lOpsPerformed;
            pRow[ FormMain.TableColumnNames.MessageOperationsPending.ToString() ] = lOpsPending;
            pRow[ FormMain.TableColumnNames.MessageOperationErrors.ToString() ] = lErrors;
        }

        /// <summary>
        /// Fills the message-load detail panel for _currentlySelectedNode, which must be non-null
        /// because it is dereferenced at once. With no engine, the counters are blanked and the
        /// status reads "Stopped". With an engine, the counters are copied and, while Running, the
        /// running time and operations per hour are derived from LoadStartTime and the current
        /// clock.
        /// </summary>
        private void UpdateMessageLoadStats()
        {
            if( _currentlySelectedNode.MessageTrafficEngine == null )
            {
                textMessageLoadErrors.Text = "";
                textMessageLoadStatus.Text = "Stopped";
                textMessageLoadListLargeSent.Text = "";
                textMessageLoadListSmallSent.Text = "";
                textMessageLoadOperationsPerHour.Text = "";
                textMessageLoadProfileName.Text = "";
                textMessageLoadQueueSize.Text = "";
                textMessageLoadStartTime.Text = "";
                textMessageLoadUserLargeSent.Text = "";
                textMessageLoadUserSmallSent.Text = "";
                return;
            }

            // All counters are shown with their default ToString format, without grouping
            // separators.
            textMessageLoadErrors.Text = _currentlySelectedNode.MessageTrafficEngine.ErrorsEncountered.ToString();
            textMessageLoadStatus.Text = _currentlySelectedNode.MessageTrafficEngine.TestingStatus.ToString();
            textMessageLoadListLargeSent.Text = _currentlySelectedNode.MessageTrafficEngine.LargeMessagesSentToList.ToString();
            textMessageLoadListSmallSent.Text = _currentlySelectedNode.MessageTrafficEngine.SmallMessagesSentToList.ToString();
            // Unlike the other panels, this one takes the profile from MessageProfile rather than
            // ActiveTrafficProfile. That profile must be non-null whenever the engine exists.
            textMessageLoadProfileName.Text = _currentlySelectedNode.MessageTrafficEngine.MessageProfile.Name;
            // The queue-size box shows OperationsPending, the same counter the grid's pending
            // column uses.
            textMessageLoadQueueSize.Text = _currentlySelectedNode.MessageTrafficEngine.OperationsPending.ToString();
            textMessageLoadStartTime.Text = _currentlySelectedNode.MessageTrafficEngine.LoadStartTime.ToString();
            textMessageLoadUserLargeSent.Text = _currentlySelectedNode.MessageTrafficEngine.LargeMessagesSentToUser.ToString();
            textMessageLoadUserSmallSent.Text = _currentlySelectedNode.MessageTrafficEngine.SmallMessagesSentToUser.ToString();

            // When the engine is not running, the running-time and operations-per-hour boxes are
            // left untouched and keep whatever they last showed.
            if( _currentlySelectedNode.MessageTrafficEngine.TestingStatus != NodeTestingStatus.Running )
            {
                return;
            }

            // Elapsed time is measured from the engine's LoadStartTime to the local clock, so both
            // must be in the same time basis.
            TimeSpan lTimeElapsed = DateTime.Now - _currentlySelectedNode.MessageTrafficEngine.LoadStartTime;
            // Shows the Hours, Minutes and Seconds components of the TimeSpan, each zero-padded to
            // two digits. For example, 1 h 2 min 3 s is shown as "01:02:03".
            textMessageLoadRunningTime.Text = String.Format( "{0:d2}:{1:d2}:{2:d2}", lTimeElapsed.Hours, lTimeElapsed.Minutes, lTimeElapsed.Seconds );

            // With no operations yet, the rate is shown as "0" directly and the division below is
            // skipped.
            if( _currentlySelectedNode.MessageTrafficEngine.OperationsPerformed == 0 )
            {
                textMessageLoadOperationsPerHour.Text = "0";
                return;
            }

            // The clock is read again here, so this elapsed time is a few ticks later than the one
            // used for the running-time display.
            double lMsecElapsed = ( DateTime.Now - _currentlySelectedNode.MessageTrafficEngine.LoadStartTime ).TotalMilliseconds;
            // Divides by 3,600,000 milliseconds per hour. For example, 40 minutes is 2,400,000 ms,
            // which gives 0.6667 hours.
            double lHoursElapsed = ( lMsecElapsed / 3600000 );
            // The rate is operations divided by fractional hours, with the fraction dropped by
            // Math.Truncate. For example, 100 operations in 40 minutes gives 100 / 0.6667 = 150,
            // and 7 operations in 45 minutes gives 9.33, shown as "9".
            textMessageLoadOperationsPerHour.Text = Math.Truncate( _currentlySelectedNode.MessageTrafficEngine.OperationsPerformed / lHoursElapsed ).ToString();
        }

        /// <summary>
        /// Fills the directory-user detail panel from UserTrafficEngine. It follows the message
        /// panel's flow but also shows create, delete, edit and voice-name-update counts. The null
        /// branch blanks the running-time box as well.
        /// </summary>
        private void UpdateDirectoryUserStats()
        {
            if( _currentlySelectedNode.UserTrafficEngine == null )
            {
                textDirectoryUserCreates.Text = "";
                textDirectoryUserDeletes.Text = "";
                textDirectoryUserUpdates.Text = "";
                textDirectoryUserStartTime.Text = "";
                textDirectoryUserRunningTime.Text = "";
                textDirectoryUserStatus.Text = "Stopped";
                textDirectoryUserErrors.Text = "";
                textDirectoryUserQueueSize.Text = "";
                textDirectoryUserOperationsPerHour.Text = "";
                textDirectoryUserProfileName.Text = "";
                textDirectoryUserVoiceNameUpdates.Text = "";
                return;
            }

            // The "Updates" box shows EditsPerformed, while voice-name updates are counted and
            // shown separately.
            textDirectoryUserCreates.Text = _currentlySelectedNode.UserTrafficEngine.CreatesPerformed.ToString();
            textDirectoryUserDeletes.Text = _currentlySelectedNode.UserTrafficEngine.DeletesPerformed.ToString();
            textDirectoryUserUpdates.Text = _currentlySelectedNode.UserTrafficEngine.EditsPerformed.ToString();
            textDirectoryUserVoiceNameUpdates.Text = _currentlySelectedNode.UserTrafficEngine.VoiceNameUpdates.ToString();
            textDirectoryUserStartTime.Text = _currentlySelectedNode.UserTrafficEngine.LoadStartTime.ToString();
            textDirectoryUserStatus.Text = _currentlySelectedNode.UserTrafficEngine.TestingStatus.ToString();
            textDirectoryUserErrors.Text = _currentlySelectedNode.UserTrafficEngine.ErrorsEncountered.ToString();
            textDirectoryUserQueueSize.Text = _currentlySelectedNode.UserTrafficEngine.OperationsPending.ToString();
            // ActiveTrafficProfile must be set whenever the engine exists, or this line throws.
            textDirectoryUserProfileName.Text = _currentlySelectedNode.UserTrafficEngine.ActiveTrafficProfile.Name;

            // Running time and rate are only refreshed for a Running engine. Other states leave
            // the last values displayed.
            if( _currentlySelectedNode.UserTrafficEngine.TestingStatus != NodeTestingStatus.Running )
            {
                return;
            }

            // Same hh:mm:ss build as the message panel, using the TimeSpan components.
            TimeSpan lTimeElapsed = DateTime.Now - _currentlySelectedNode.UserTrafficEngine.LoadStartTime;
            textDirectoryUserRunningTime.Text = String.Format( "{0:d2}:{1:d2}:{2:d2}", lTimeElapsed.Hours, lTimeElapsed.Minutes, lTimeElapsed.Seconds );

            // Skips the rate math and shows "0" until the first operation completes.
            if( _currentlySelectedNode.UserTrafficEngine.OperationsPerformed == 0 )
            {
                textDirectoryUserOperationsPerHour.Text = "0";
                return;
            }

            // For example, 4,500 operations over 90 minutes is 5,400,000 ms, or 1.5 hours, which
            // gives 3000 per hour.
            double lMsecElapsed = ( DateTime.Now - _currentlySelectedNode.UserTrafficEngine.LoadStartTime ).TotalMilliseconds;
            double lHoursElapsed = ( lMsecElapsed / 3600000 );
            textDirectoryUserOperationsPerHour.Text = Math.Truncate( _currentlySelectedNode.UserTrafficEngine.OperationsPerformed / lHoursElapsed ).ToString();
        }

        /// <summary>
        /// Fills the directory-list detail panel from ListTrafficEngine, with the same counters,
        /// running-time and per-hour logic as the user panel.
        /// </summary>
        private void UpdateDirectoryListStats()
        {
            if( _currentlySelectedNode.ListTrafficEngine == null )
            {
                textDirectoryListCreates.Text = "";
                textDirectoryListDeletes.Text = "";
                textDirectoryListUpdates.Text = "";
                textDirectoryListStartTime.Text = "";
                textDirectoryListStatus.Text = "Stopped";
                textDirectoryListErrors.Text = "";
                textDirectoryListQueueSize.Text = "";
                textDirectoryListOperationsPerHour.Text = "";
                textDirectoryListProfileName.Text = "";
                textDirectoryListVoiceNameUpdates.Text = "";
                return;
            }

            textDirectoryListCreates.Text = _currentlySelectedNode.ListTrafficEngine.CreatesPerformed.ToString();
            textDirectoryListDeletes.Text = _currentlySelectedNode.ListTrafficEngine.DeletesPerformed.ToString();
            textDirectoryListUpdates.Text = _currentlySelectedNode.ListTrafficEngine.EditsPerformed.ToString();
            textDirectoryListVoiceNameUpdates.Text = _currentlySelectedNode.ListTrafficEngine.VoiceNameUpdates.ToString();
            textDirectoryListStartTime.Text = _currentlySelectedNode.ListTrafficEngine.LoadStartTime.ToString();
            textDirectoryListStatus.Text = _currentlySelectedNode.ListTrafficEngine.TestingStatus.ToString();
            textDirectoryListErrors.Text = _currentlySelectedNode.ListTrafficEngine.ErrorsEncountered.ToString();
            textDirectoryListQueueSize.Text = _currentlySelectedNode.ListTrafficEngine.OperationsPending.ToString();
            // The profile name comes from ActiveTrafficProfile, which must be non-null for a live
            // engine.
            textDirectoryListProfileName.Text = _currentlySelectedNode.ListTrafficEngine.ActiveTrafficProfile.Name;

            // Non-running engines keep their previous running time and rate on screen.
            if( _currentlySelectedNode.ListTrafficEngine.TestingStatus != NodeTestingStatus.Running )
            {
                return;
            }

            TimeSpan lTimeElapsed = DateTime.Now - _currentlySelectedNode.ListTrafficEngine.LoadStartTime;
            textDirectoryListRunningTime.Text = String.Format( "{0:d2}:{1:d2}:{2:d2}", lTimeElapsed.Hours, lTimeElapsed.Minutes, lTimeElapsed.Seconds );

            if( _currentlySelectedNode.ListTrafficEngine.OperationsPerformed == 0 )
            {
                textDirectoryListOperationsPerHour.Text = "0";
                return;
            }

            // Rate is operations per elapsed hour, truncated toward zero, with the elapsed time
            // taken from a fresh clock reading.
            double lMsecElapsed = ( DateTime.Now - _currentlySelectedNode.ListTrafficEngine.LoadStartTime ).TotalMilliseconds;
            double lHoursElapsed = ( lMsecElapsed / 3600000 );
            textDirectoryListOperationsPerHour.Text = Math.Truncate( _currentlySelectedNode.ListTrafficEngine.OperationsPerformed / lHoursElapsed ).ToString();
        }

        /// <summary>
        /// Fills the directory-contact detail panel from ContactTrafficEngine, using the same flow
        /// as the other directory panels.
        /// </summary>
        private void UpdateDirectoryContactStats()
        {
            if( _currentlySelectedNode.ContactTrafficEngine == null )
            {
                textDirectoryContactCreates.Text = "";
                textDirectoryContactDeletes.Text = "";
                textDirectoryContactUpdates.Text = "";
                textDirectoryContactStartTime.Text = "";
                textDirectoryContactStatus.Text = "Stopped";
                textDirectoryContactErrors.Text = "";
                textDirectoryContactQueueSize.Text = "";
                textDirectoryContactOperationsPerHour.Text = "";
                textDirectoryContactProfileName.Text = "";
                textDirectoryContactVoiceNameUpdates.Text = "";
                return;
            }

            textDirectoryContactCreates.Text = _currentlySelectedNode.ContactTrafficEngine.CreatesPerformed.ToString();
            textDirectoryContactDeletes.Text = _currentlySelectedNode.ContactTrafficEngine.DeletesPerformed.ToString();
            textDirectoryContactUpdates.Text = _currentlySelectedNode.ContactTrafficEngine.EditsPerformed.ToString();
            textDirectoryContactVoiceNameUpdates.Text = _currentlySelectedNode.ContactTrafficEngine.VoiceNameUpdates.ToString();
            textDirectoryContactStartTime.Text = _currentlySelectedNode.ContactTrafficEngine.LoadStartTime.ToString();
            textDirectoryContactStatus.Text = _currentlySelectedNode.ContactTrafficEngine.TestingStatus.ToString();
            textDirectoryContactErrors.Text = _currentlySelectedNode.ContactTrafficEngine.ErrorsEncountered.ToString();
            textDirectoryContactQueueSize.Text = _currentlySelectedNode.ContactTrafficEngine.OperationsPending.ToString();
            textDirectoryContactProfileName.Text = _currentlySelectedNode.ContactTrafficEngine.ActiveTrafficProfile.Name;

            if( _currentlySelectedNode.ContactTrafficEngine.TestingStatus != NodeTestingStatus.Running )
            {
                return;
            }

            TimeSpan lTimeElapsed = DateTime.Now - _currentlySelectedNode.ContactTrafficEngine.LoadStartTime;
            // This panel's running-time box is named textDirectoryContactsRunningTime, with a
            // plural, unlike its sibling boxes.
            textDirectoryContactsRunningTime.Text = String.Format( "{0:d2}:{1:d2}:{2:d2}", lTimeElapsed.Hours, lTimeElapsed.Minutes, lTimeElapsed.Seconds );

            if( _currentlySelectedNode.ContactTrafficEngine.OperationsPerformed == 0 )
            {
                textDirectoryContactOperationsPerHour.Text = "0";
                return;
            }

            // Same milliseconds-to-hours conversion: 30 minutes gives 0.5 h, so 250 operations
            // show as 500.
            double lMsecElapsed = ( DateTime.Now - _currentlySelectedNode.ContactTrafficEngine.LoadStartTime ).TotalMilliseconds;
            double lHoursElapsed = ( lMsecElapsed / 3600000 );
            textDirectoryContactOperationsPerHour.Text = Math.Truncate( _currentlySelectedNode.ContactTrafficEngine.OperationsPerformed / lHoursElapsed ).ToString();
        }

        /// <summary>
        /// Fills the VPIM-contact detail panel from ContactVpimTrafficEngine. The control names mix
        /// "VPIM" and "Vpim" casing, so they must be matched exactly when edited.
        /// </summary>
        private void UpdateDirectoryContactVpimStats()
        {
            if( _currentlySelectedNode.ContactVpimTrafficEngine == null )
            {
                textDirectoryVPIMContactCreates.Text = "";
                textDirectoryVPIMContactsDeletes.Text = "";
                textDirectoryVPIMContactUpdates.Text = "";
                textDirectoryVPIMContactStartTime.Text = "";
                textDirectoryVpimContactStatus.Text = "Stopped";
                textDirectoryVPIMContactErrors.Text = "";
                textDirectoryVPIMContactQueueSize.Text = "";
                textDirectoryVPIMContactOperationsPerHour.Text = "";
                textDirectoryVPIMContactProfileName.Text = "";
                textDirectoryVPIMContactVoiceNameUpdates.Text = "";
                return;
            }

            textDirectoryVPIMContactCreates.Text = _currentlySelectedNode.ContactVpimTrafficEngine.CreatesPerformed.ToString();
            textDirectoryVPIMContactsDeletes.Text = _currentlySelectedNode.ContactVpimTrafficEngine.DeletesPerformed.ToString();
            textDirectoryVPIMContactUpdates.Text = _currentlySelectedNode.ContactVpimTrafficEngine.EditsPerformed.ToString();
            textDirectoryVPIMContactVoiceNameUpdates.Text = _currentlySelectedNode.ContactVpimTrafficEngine.VoiceNameUpdates.ToString();
            textDirectoryVPIMContactStartTime.Text = _currentlySelectedNode.ContactVpimTrafficEngine.LoadStartTime.ToString();
            textDirectoryVpimContactStatus.Text = _currentlySelectedNode.ContactVpimTrafficEngine.TestingStatus.ToString();
            textDirectoryVPIMContactErrors.Text = _currentlySelectedNode.ContactVpimTrafficEngine.ErrorsEncountered.ToString();
            textDirectoryVPIMContactQueueSize.Text = _currentlySelectedNode.ContactVpimTrafficEngine.OperationsPending.ToString();
            textDirectoryVPIMContactProfileName.Text = _currentlySelectedNode.ContactVpimTrafficEngine.ActiveTrafficProfile.Name;

            if( _currentlySelectedNode.ContactVpimTrafficEngine.TestingStatus != NodeTestingStatus.Running )
            {
                return;
            }

            TimeSpan lTimeElapsed = DateTime.Now - _currentlySelectedNode.ContactVpimTrafficEngine.LoadStartTime;
            // Elapsed time is formatted from the TimeSpan components, two digits each.
            textDirectoryVPIMContactsRunningTime.Text = String.Format( "{0:d2}:{1:d2}:{2:d2}", lTimeElapsed.Hours, lTimeElapsed.Minutes, lTimeElapsed.Seconds );

            if( _currentlySelectedNode.ContactVpimTrafficEngine.OperationsPerformed == 0 )
            {
                textDirectoryVPIMContactOperationsPerHour.Text = "0";
                return;
            }

            // Operations per hour are derived from total milliseconds since LoadStartTime divided
            // by 3,600,000.
            double lMsecElapsed = ( DateTime.Now - _currentlySelectedNode.ContactVpimTrafficEngine.LoadStartTime ).TotalMilliseconds;
            double lHoursElapsed = ( lMsecElapsed / 3600000 );
            textDirectoryVPIMContactOperationsPerHour.Text = Math.Truncate( _currentlySelectedNode.ContactVpimTrafficEngine.OperationsPerformed / lHoursElapsed ).ToString();
        }

        /// <summary>
        /// Fills the directory-partition detail panel from PartitionTrafficEngine, following the
        /// same null, counters, running-time and rate sequence as the other directory panels.
        /// </summary>
        private void UpdateDirectoryPartitionStats()
        {
            if( _currentlySelectedNode.PartitionTrafficEngine == null )
            {
                textDirectoryPartitionCreates.Text = "";
                textDirectoryPartitionDeletes.Text = "";
                textDirectoryPartitionUpdates.Text = "";
                textDirectoryPartitionStartTime.Text = "";
                textDirectoryPartitionStatus.Text = "Stopped";
                textDirectoryPartitionErrors.Text = "";
                textDirectoryPartitionQueueSize.Text = "";
                textDirectoryPartitionOperationsPerHour.Text = "";
                textDirectoryPartitionProfileName.Text = "";
                textDirectoryPartitionVoiceNameUpdates.Text = "";
                return;
            }

            textDirectoryPartitionCreates.Text = _currentlySelectedNode.PartitionTrafficEngine.CreatesPerformed.ToString();
            textDirectoryPartitionDeletes.Text = _currentlySelectedNode.PartitionTrafficEngine.DeletesPerformed.ToString();
            textDirectoryPartitionUpdates.Text = _currentlySelectedNode.PartitionTrafficEngine.EditsPerformed.ToString();
            textDirectoryPartitionVoiceNameUpdates.Text = _currentlySelectedNode.PartitionTrafficEngine.VoiceNameUpdates.ToString();
            textDirectoryPartitionStartTime.Text = _currentlySelectedNode.PartitionTrafficEngine.LoadStartTime.ToString();
            textDirectoryPartitionStatus.Text = _currentlySelectedNode.PartitionTrafficEngine.TestingStatus.ToString();
            textDirectoryPartitionErrors.Text = _currentlySelectedNode.PartitionTrafficEngine.ErrorsEncountered.ToString();
            textDirectoryPartitionQueueSize.Text = _currentlySelectedNode.PartitionTrafficEngine.OperationsPending.ToString();
            textDirectoryPartitionProfileName.Text = _currentlySelectedNode.PartitionTrafficEngine.ActiveTrafficProfile.Name;

            if( _currentlySelectedNode.PartitionTrafficEngine.TestingStatus != NodeTestingStatus.Running )
            {
                return;
            }

            TimeSpan lTimeElapsed = DateTime.Now - _currentlySelectedNode.PartitionTrafficEngine.LoadStartTime;
            textDirectoryPartitionRunningTime.Text = String.Format( "{0:d2}:{1:d2}:{2:d2}", lTimeElapsed.Hours, lTimeElapsed.Minutes, lTimeElapsed.Seconds );

            // A zero operation count short-circuits to "0" before any division.
            if( _currentlySelectedNode.PartitionTrafficEngine.OperationsPerformed == 0 )
            {
                textDirectoryPartitionOperationsPerHour.Text = "0";
                return;
            }

            // For example, 1,200 operations over 2 hours (7,200,000 ms) show as 600 per hour.
            double lMsecElapsed = ( DateTime.Now - _currentlySelectedNode.PartitionTrafficEngine.LoadStartTime ).TotalMilliseconds;
            double lHoursElapsed = ( lMsecElapsed / 3600000 );
            textDirectoryPartitionOperationsPerHour.Text = Math.Truncate( _currentlySelectedNode.PartitionTrafficEngine.OperationsPerformed / lHoursElapsed ).ToString();
        }

        /// <summary>
        /// Fills the search-space detail panel from SearchSpaceTrafficEngine with the same
        /// sequence: blank on null, copy the counters, then show time and rate only while Running.
        /// </summary>
        private void UpdateDirectorySearchSpaceStats()
        {
            if( _currentlySelectedNode.SearchSpaceTrafficEngine == null )
            {
                textDirectorySearchSpaceCreates.Text = "";
                textDirectorySearchSpaceDeletes.Text = "";
                textDirectorySearchSpaceUpdates.Text = "";
                textDirectorySearchSpaceStartTime.Text = "";
                textDirectorySearchSpaceStatus.Text = "Stopped";
                textDirectorySearchSpaceErrors.Text = "";
                textDirectorySearchSpaceQueueSize.Text = "";
                textDirectorySearchSpaceOperationsPerHour.Text = "";
                textDirectorySearchSpaceProfileName.Text = "";
                textDirectorySearchSpaceVoiceNameUpdates.Text = "";
                return;
            }

            textDirectorySearchSpaceCreates.Text = _currentlySelectedNode.SearchSpaceTrafficEngine.CreatesPerformed.ToString();
            textDirectorySearchSpaceDeletes.Text = _currentlySelectedNode.SearchSpaceTrafficEngine.DeletesPerformed.ToString();
            textDirectorySearchSpaceUpdates.Text = _currentlySelectedNode.SearchSpaceTrafficEngine.EditsPerformed.ToString();
            textDirectorySearchSpaceVoiceNameUpdates.Text = _currentlySelectedNode.SearchSpaceTrafficEngine.VoiceNameUpdates.ToString();
            textDirectorySearchSpaceStartTime.Text = _currentlySelectedNode.SearchSpaceTrafficEngine.LoadStartTime.ToString();
            textDirectorySearchSpaceStatus.Text = _currentlySelectedNode.SearchSpaceTrafficEngine.TestingStatus.ToString();
            textDirectorySearchSpaceErrors.Text = _currentlySelectedNode.SearchSpaceTrafficEngine.ErrorsEncountered.ToString();
            textDirectorySearchSpaceQueueSize.Text = _currentlySelectedNode.SearchSpaceTrafficEngine.OperationsPending.ToString();
            // ActiveTrafficProfile is dereferenced unconditionally once the engine exists.
            textDirectorySearchSpaceProfileName.Text = _currentlySelectedNode.SearchSpaceTrafficEngine.ActiveTrafficProfile.Name;

            if( _currentlySelectedNode.SearchSpaceTrafficEngine.TestingStatus != NodeTestingStatus.Running )
            {
                return;
            }

            TimeSpan lTimeElapsed = DateTime.Now - _currentlySelectedNode.SearchSpaceTrafficEngine.LoadStartTime;
            // Running time is shown as hh:mm:ss from the TimeSpan's hour, minute and second
            // components.
            textDirectorySearchSpaceRunningTime.Text = String.Format( "{0:d2}:{1:d2}:{2:d2}", lTimeElapsed.Hours, lTimeElapsed.Minutes, lTimeElapsed.Seconds );

            if( _currentlySelectedNode.SearchSpaceTrafficEngine.OperationsPerformed == 0 )
            {
                textDirectorySearchSpaceOperationsPerHour.Text = "0";
                return;
            }

            double lMsecElapsed = ( DateTime.Now - _currentlySelectedNode.SearchSpaceTrafficEngine.LoadStartTime ).TotalMilliseconds;
            double lHoursElapsed = ( lMsecElapsed / 3600000 );
            // The truncated rate is shown with its default ToString format. For example, 10
            // operations in 7 minutes gives 85.71, shown as "85".
            textDirectorySearchSpaceOperationsPerHour.Text = Math.Truncate( _currentlySelectedNode.SearchSpaceTrafficEngine.OperationsPerformed / lHoursElapsed ).ToString();
        }
    }
}
