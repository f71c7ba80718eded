/*
 * Drives the main form's load-test controls. It logs node databases in, starts and stops traffic
 * load on every network node, and lets the user add, edit and delete traffic profiles kept through
 * SqliteDatabaseFunctions. Starting a test turns each peak and off-peak combo selection into a
 * profile object held in shared fields. It then records a load job and sets CurrentJobId before
 * LaunchAllTrafficProfilesForAllNodes reads those fields on a background task behind a modal
 * splash screen. Stopping stops every node and updates the same job. The combo handlers enable
 * Edit and Delete only when a real profile name is shown, and the add and edit dialogs refresh the
 * combos through FillProfileLists after saving.
 */
using Calranex.Unity.Connection;
using Calranex.Utility;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;

namespace ConnectionNetworkingTrafficGenerator
{
    public partial class FormMain
    {
        #region Peak Schedule Profiles
        /// <summary>
        /// Turns the off-peak schedule controls on or off together. It then reruns every off-peak
        /// combo handler so the Edit and Delete buttons are recomputed from the text each combo
        /// currently shows. The handlers can switch Edit and Delete back on for a combo that still
        /// names a profile, so when disabling, the block after the early return must come after
        /// these calls to force those buttons off. For example, with pEnabled false and the
        /// off-peak user combo showing a profile name, the user handler enables Edit and Delete,
        /// and the later assignments disable them again.
        /// </summary>
        private void ChangePeakScheduleProfilesEnabledStatus( bool pEnabled )
        {
            timeOffPeakEnd.Enabled = pEnabled;
            timeOffPeakStart.Enabled = pEnabled;
            comboOffPeakContactProfile.Enabled = pEnabled;
            comboOffPeakListProfile.Enabled = pEnabled;
            comboOffPeakMessageProfile.Enabled = pEnabled;
            comboOffPeakSearchSpaceProfile.Enabled = pEnabled;
            comboOffPeakUserProfile.Enabled = pEnabled;
            comboOffPeakVpimContactProfile.Enabled = pEnabled;
            comboOffPeakPartitionProfile.Enabled = pEnabled;
            buttonAddNewContactOffPeakProfile.Enabled = pEnabled;
            buttonAddNewListOffPeakProfile.Enabled = pEnabled;
            buttonAddNewMessageOffPeakProfile.Enabled = pEnabled;
            buttonAddNewPartitionOffPeakProfile.Enabled = pEnabled;
            buttonAddNewSearchSpaceOffPeakProfile.Enabled = pEnabled;
            buttonAddNewUserOffPeakProfile.Enabled = pEnabled;
            buttonAddNewVpimContactOffPeakProfile.Enabled = pEnabled;
            // The handlers ignore sender and the event arguments, so calling them directly with
            // this and an empty EventArgs is enough to re-evaluate each combo.
            comboOffPeakUserProfile_SelectedIndexChanged( this, new EventArgs() );
            comboOffPeakListProfile_SelectedIndexChanged( this, new EventArgs() );
            comboOffPeakContactProfile_SelectedIndexChanged( this, new EventArgs() );
            comboOffPeakVpimContactProfile_SelectedIndexChanged( this, new EventArgs() );
            comboOffPeakPartitionProfile_SelectedIndexChanged( this, new EventArgs() );
            comboOffPeakSearchSpaceProfile_SelectedIndexChanged( this, new EventArgs() );
            comboOffPeakMessageProfile_SelectedIndexChanged( this, new EventArgs() );

            // When enabling, the Edit and Delete states already set by the handlers are kept as
            // they are.
            if( pEnabled == true )
            {
                return;
            }

            // Reached only when disabling; this overrides whatever the handlers above set for the
            // fourteen off-peak Edit and Delete buttons.
            buttonDeleteContactOffPeakProfile.Enabled = false;
            buttonDeleteListOffPeakProfile.Enabled = false;
            buttonDeleteMessageOffPeakProfile.Enabled = false;
            buttonDeletePartitionOffPeakProfile.Enabled = false;
            buttonDeleteSearchSpaceOffPeakProfile.Enabled = false;
            buttonDeleteUserOffPeakProfile.Enabled = false;
            buttonDeleteVpimContactOffPeakProfile.Enabled = false;
            buttonEditContactOffPeakProfile.Enabled = false;
            buttonEditListOffPeakProfile.Enabled = false;
            buttonEditMessageOffPeakProfile.Enabled = false;
            buttonEditPartitionOffPeakProfile.Enabled = false;
            buttonEditSearchSpaceOffPeakProfile.Enabled = false;
            buttonEditUserOffPeakProfile.Enabled = false;
            buttonEditVpimContactOffPeakProfile.Enabled = false;
        }
        #endregion

        /// <summary>
        /// Starts a database login for each node whose status is Disconnected or ConnectionFailed.
        /// Nodes in any other status, such as Connected, are skipped, so clicking again does not
        /// log connected nodes in twice. The login name and password come from
        /// GlobalItems.CurrentConnectionServer and are shared by all nodes, while the server name
        /// and IP address come from each node.
        /// </summary>
        private void ButtonStartLoginProcess_Click( object sender, EventArgs e )
        {
            foreach( KeyValuePair<string, NetworkNode> nodePair in NetworkNodes )
            {
                if( nodePair.Value.ConnectionServer.DatabaseConnectionStatus == ConnectionStatus.Disconnected ||
                    nodePair.Value.ConnectionServer.DatabaseConnectionStatus == ConnectionStatus.ConnectionFailed )
                {
                    nodePair.Value.ConnectionServer.LoginDatabaseBackground( GlobalItems.CurrentConnectionServer.DatabaseLoginName,
                        GlobalItems.CurrentConnectionServer.DatabaseLoginPassword, nodePair.Value.ServerName, "", "", nodePair.Value.ServerIpAddress );
                }
            }
        }

        /// <summary>
        /// Resolves the profiles chosen in every combo and refuses to start if no peak profile is
        /// chosen. It then records a new load job and switches the UI into test mode. Finally it
        /// launches load on all nodes from a background task while a modal splash screen keeps the
        /// form responsive.
        /// </summary>
        private void ButtonStartAllTests_Click( object sender, EventArgs e )
        {
            // Each peak combo's text is looked up and written into the shared _activeProfile
            // fields that the launcher reads later. The null checks below treat a null result as
            // no profile for that type, which is how the NoProfileString placeholder is expected
            // to end up.
            SqliteDatabaseFunctions.GetDirectoryProfile( comboUserProfile.Text, out _activeProfileUserDirectory, NoProfileString );
            SqliteDatabaseFunctions.GetDirectoryProfile( comboListProfile.Text, out _activeProfileListDirectory, NoProfileString );
            SqliteDatabaseFunctions.GetDirectoryProfile( comboContactProfile.Text, out _activeProfileContactDirectory, NoProfileString );
            SqliteDatabaseFunctions.GetDirectoryProfile( comboVpimContactProfile.Text, out _activeProfileVpimContactDirectory, NoProfileString );
            SqliteDatabaseFunctions.GetDirectoryProfile( comboPartitionProfile.Text, out _activeProfilePartitionDirectory, NoProfileString );
            SqliteDatabaseFunctions.GetDirectoryProfile( comboSearchSpaceProfile.Text, out _activeProfileSearchSpaceDirectory, NoProfileString );
            SqliteDatabaseFunctions.GetMessageProfile( comboMessageProfile.Text, out _activeProfileMessages, NoProfileString );

            // Off-peak selections are resolved the same way into the _activeOffPeakProfile fields.
            // These are only ever passed alongside their peak counterparts, so an off-peak profile
            // has no effect when the matching peak profile is null.
            SqliteDatabaseFunctions.GetDirectoryProfile( comboOffPeakUserProfile.Text, out _activeOffPeakProfileUserDirectory, NoProfileString );
            SqliteDatabaseFunctions.GetDirectoryProfile( comboOffPeakListProfile.Text, out _activeOffPeakProfileListDirectory, NoProfileString );
            SqliteDatabaseFunctions.GetDirectoryProfile( comboOffPeakContactProfile.Text, out _activeOffPeakProfileContactDirectory, NoProfileString );
            SqliteDatabaseFunctions.GetDirectoryProfile( comboOffPeakVpimContactProfile.Text, out _activeOffPeakProfileVpimContactDirectory, NoProfileString );
            SqliteDatabaseFunctions.GetDirectoryProfile( comboOffPeakPartitionProfile.Text, out _activeOffPeakProfilePartitionDirectory, NoProfileString );
            SqliteDatabaseFunctions.GetDirectoryProfile( comboOffPeakSearchSpaceProfile.Text, out _activeOffPeakProfileSearchSpaceDirectory, NoProfileString );
            SqliteDatabaseFunctions.GetMessageProfile( comboOffPeakMessageProfile.Text, out _activeOffPeakProfileMessages, NoProfileString );

            // Only the peak fields are checked, so choosing off-peak profiles alone still produces
            // this message. The non-short-circuit & evaluates all seven comparisons, and the whole
            // condition is true only when every one of them is null.
            if( _activeProfileUserDirectory == null &
                _activeProfileListDirectory == null &
                _activeProfileContactDirectory == null &
                _activeProfileMessages == null &
                _activeProfilePartitionDirectory == null &
                _activeProfileSearchSpaceDirectory == null &
                _activeProfileVpimContactDirectory == null
                )
            {
                // Returning here happens before any job is created or any UI state is changed.
                MessageBox.Show( "No profiles selected for any type." );
                return;
            }

            // Runs the large-database-operations timer handler once, synchronously, before the job
            // row is added.
            TimerLargeDbOperations_Tick( this, new EventArgs() );
            string LoadJobId;
            // The job is recorded with the peak combo texts, which may be the placeholder string
            // for unused types. No off-peak names are passed. On failure the method breaks into an
            // attached debugger, logs, and returns before UpdateUiForTestStatus, so the form stays
            // in its idle state.
            if( !SqliteDatabaseFunctions.AddNewLoadJob( out LoadJobId, comboMessageProfile.Text, comboUserProfile.Text, comboListProfile.Text,
                comboContactProfile.Text, comboPartitionProfile.Text, comboSearchSpaceProfile.Text, comboVpimContactProfile.Text ) )
            {
                if ( System.Diagnostics.Debugger.IsAttached ) System.Diagnostics.Debugger.Break();
                Logger.Log( "(error) getting new JobId in ButtonStartAllTests_Click" );
                return;
            }
            // CurrentJobId must be set before the launch task starts, because
            // LaunchAllTrafficProfilesForAllNodes hands it to every node and the stop handler
            // later updates this job. The snapshot counter restarts at 0 for each new job.
            CurrentJobId = LoadJobId;
            _currentSnapshotId = 0;

            UpdateUiForTestStatus( true );

            // ShowDialog blocks this handler until the splash closes. The Shown handler starts the
            // launcher on a thread-pool task and waits for it in 100 ms slices, calling
            // Application.DoEvents between waits so the splash keeps painting. It closes the
            // splash only after the task has finished. As a result, the wait cursor is cleared
            // only after every node has been configured and started.
            _splashScreen = new FrmSplashScreen();
            _splashScreen.SplashLabelText = "Launching Tasks";
            UseWaitCursor = true;
            _splashScreen.Shown += ( s1, e1 ) =>
                {
                    System.Threading.Tasks.Task launchAllExerciseThreadsTask = System.Threading.Tasks.Task.Factory.StartNew( LaunchAllTrafficProfilesForAllNodes );
                    while( !launchAllExerciseThreadsTask.Wait( 100 ) )
                    {
                        Application.DoEvents();
                    }
                    _splashScreen.Close();
                };
            _splashScreen.ShowDialog( this );
            UseWaitCursor = false;
        }

        /// <summary>
        /// Runs on a background task started by ButtonStartAllTests_Click and reads the profile
        /// fields and CurrentJobId set there beforehand. Every node has its traffic engines
        /// cleared, but only nodes whose database status is Connected are configured and started.
        /// Each non-null peak profile is installed together with its off-peak counterpart, which
        /// may be null, plus a null third argument and the job id.
        /// </summary>
        private void LaunchAllTrafficProfilesForAllNodes()
        {
            Logger.Log( "Entering LaunchAllTrafficProfilesForAllNodes" );
            foreach( KeyValuePair<string, NetworkNode> nodeKvp in NetworkNodes )
            {
                nodeKvp.Value.ClearAllTrafficEngines();
                if( nodeKvp.Value.ConnectionServer.DatabaseConnectionStatus == ConnectionStatus.Connected )
                {
                    if( _activeProfileUserDirectory != null )
                    {
                        Logger.Log( string.Format( "*** Starting user directory load on server={0} with profile={1} ***",
                            nodeKvp.Value.ConnectionServer.DatabaseServerName, _activeProfileUserDirectory.Name ) );
                        nodeKvp.Value.SetDirectoryTrafficUserProfile(
                            _activeProfileUserDirectory, _activeOffPeakProfileUserDirectory, null, CurrentJobId );
                    }
                    if( _activeProfileListDirectory != null )
                    {
                        Logger.Log( string.Format( "*** Starting list directory load on server={0} with profile={1} ***",
                            nodeKvp.Value.ConnectionServer.DatabaseServerName, _activeProfileListDirectory.Name ) );
                        nodeKvp.Value.SetDirectoryTrafficListProfile(
                            _activeProfileListDirectory, _activeOffPeakProfileListDirectory, null, CurrentJobId );
                    }
                    if( _activeProfileContactDirectory != null )
                    {
                        Logger.Log( string.Format( "*** Starting contact directory load on server={0} with profile={1} ***",
                            nodeKvp.Value.ConnectionServer.DatabaseServerName, _activeProfileContactDirectory.Name ) );
                        nodeKvp.Value.SetDirectoryTrafficContactProfile(
                            _activeProfileContactDirectory, _activeOffPeakProfileContactDirectory, null, CurrentJobId );
                    }
                    if( _activeProfileVpimContactDirectory != null )
                    {
                        Logger.Log( string.Format( "*** Starting VPIM contact directory load on server={0} with profile={1} ***",
                            nodeKvp.Value.ConnectionServer.DatabaseServerName, _activeProfileVpimContactDirectory.Name ) );
                        nodeKvp.Value.SetDirectoryTrafficVpimContactProfile(
                            _activeProfileVpimContactDirectory, _activeOffPeakProfileVpimContactDirectory, null, CurrentJobId );
                    }
                    if( _activeProfilePartitionDirectory != null )
                    {
                        Logger.Log( string.Format( "*** Starting partition directory load on server={0} with profile={1} ***",
                            nodeKvp.Value.ConnectionServer.DatabaseServerName, _activeProfilePartitionDirectory.Name ) );
                        nodeKvp.Value.SetDirectoryTrafficPartitionProfile(
                            _activeProfilePartitionDirectory, _activeOffPeakProfilePartitionDirectory, null, CurrentJobId );
                    }
                    if( _activeProfileSearchSpaceDirectory != null )
                    {
                        Logger.Log( string.Format( "*** Starting search space directory load on server={0} with profile={1} ***",
                            nodeKvp.Value.ConnectionServer.DatabaseServerName, _activeProfileSearchSpaceDirectory.Name ) );
                        nodeKvp.Value.SetDirectoryTrafficSearchSpaceProfile(
                            _activeProfileSearchSpaceDirectory, _activeOffPeakProfileSearchSpaceDirectory, null, CurrentJobId );
                    }
                    // The message profile setter receives a list of all nodes, built fresh for
                    // each node, in the position where the directory setters receive an off-peak
                    // profile.
                    if( _activeProfileMessages != null )
                    {
                        Logger.Log( string.Format( "*** Starting message load on server={0} with profile={1} ***",
                            nodeKvp.Value.ConnectionServer.DatabaseServerName, _activeProfileMessages.Name ) );
                        nodeKvp.Value.SetMessageTrafficProfile( _activeProfileMessages, null, NetworkNodes.Values.ToList(), CurrentJobId );
                    }
                    // StartLoad is called on every connected node even when none of the profile
                    // fields was set for it.
                    nodeKvp.Value.StartLoad( true, true, true, true, true, true, true );
                }
            }
        }

        /// <summary>
        /// Stops load on every node regardless of its connection status. It then updates the
        /// current job record and returns the UI to its idle state. Nodes are stopped before the
        /// job is updated.
        /// </summary>
        private void ButtonStopAllTests_Click( object sender, EventArgs e )
        {
            foreach( KeyValuePair<string, NetworkNode> nodeKvp in NetworkNodes )
            {
                nodeKvp.Value.StopLoad();
            }
            SqliteDatabaseFunctions.UpdateLoadJob( CurrentJobId );
            UpdateUiForTestStatus( false );
        }

        private void ButtonExit_Click( object sender, EventArgs e )
        {
            Close();
        }
        
        /// <summary>
        /// Looks up the node for the entered row by the LocationObjectId cell, addressed by the
        /// enum value's name as the column name. TryGetValue leaves _currentlySelectedNode at its
        /// default when no node has that id. The details timer handler then runs at once, so the
        /// details view follows the new selection without waiting for the next tick.
        /// </summary>
        private void GridNodes_RowEnter( object sender, DataGridViewCellEventArgs e )
        {
            DataGridViewRow gridRow = gridNodes.Rows[e.RowIndex];
            string locationId = gridRow.Cells[TableColumnNames.LocationObjectId.ToString()].Value.ToString();
            NetworkNodes.TryGetValue( locationId, out _currentlySelectedNode );
            TimerDetailsUpdate_Tick( this, new EventArgs() );
        }

        /// <summary>
        /// Passing null opens the dialog for a new profile. Cancel returns with nothing saved.
        /// Otherwise the profile is stored, recorded as the selected User profile, and the combos
        /// are refilled through FillProfileLists. The other Add handlers differ only in the
        /// DirectoryProfileType they record.
        /// </summary>
        private void ButtonAddNewUserProfile_Click( object sender, EventArgs e )
        {
            using( ProfileManagement.FrmEditDirectoryProfile form = new ProfileManagement.FrmEditDirectoryProfile( null ) )
            {
                if( form.ShowDialog() == DialogResult.Cancel )
                {
                    return;
                }
                SqliteDatabaseFunctions.AddDirectoryProfile( form.TrafficProfile );
                SqliteDatabaseFunctions.SetSelectedDirectoryProfileName( SqliteDatabaseFunctions.DirectoryProfileType.User, form.TrafficProfile.Name );
                FillProfileLists();
            }
        }

        /// <summary>
        /// Same flow as the user add handler, recording the new name as the selected List profile.
        /// </summary>
        private void ButtonAddNewListProfile_Click( object sender, EventArgs e )
        {
            using( ProfileManagement.FrmEditDirectoryProfile form = new ProfileManagement.FrmEditDirectoryProfile( null ) )
            {
                if( form.ShowDialog() == DialogResult.Cancel )
                {
                    return;
                }
                SqliteDatabaseFunctions.AddDirectoryProfile( form.TrafficProfile );
                SqliteDatabaseFunctions.SetSelectedDirectoryProfileName( SqliteDatabaseFunctions.DirectoryProfileType.List, form.TrafficProfile.Name );
                FillProfileLists();
            }
        }

        /// <summary>
        /// Same flow, recording the new name as the selected Contact profile.
        /// </summary>
        private void ButtonAddNewContactProfile_Click( object sender, EventArgs e )
        {
            using( ProfileManagement.FrmEditDirectoryProfile form = new ProfileManagement.FrmEditDirectoryProfile( null ) )
            {
                if( form.ShowDialog() == DialogResult.Cancel )
                {
                    return;
                }
                SqliteDatabaseFunctions.AddDirectoryProfile( form.TrafficProfile );
                SqliteDatabaseFunctions.SetSelectedDirectoryProfileName( SqliteDatabaseFunctions.DirectoryProfileType.Contact, form.TrafficProfile.Name );
                FillProfileLists();
            }
        }

        /// <summary>
        /// Same flow, recording the new name as the selected VpimContact profile.
        /// </summary>
        private void ButtonAddNewVpimContactProfile_Click( object sender, EventArgs e )
        {
            using( ProfileManagement.FrmEditDirectoryProfile form = new ProfileManagement.FrmEditDirectoryProfile( null ) )
            {
                if( form.ShowDialog() == DialogResult.Cancel )
                {
                    return;
                }
                SqliteDatabaseFunctions.AddDirectoryProfile( form.TrafficProfile );
                SqliteDatabaseFunctions.SetSelectedDirectoryProfileName( SqliteDatabaseFunctions.DirectoryProfileType.VpimContact, form.TrafficProfile.Name );
                FillProfileLists();
            }
        }

        /// <summary>
        /// Same flow, recording the new name as the selected Partition profile.
        /// </summary>
        private void ButtonAddNewPartitionProfile_Click( object sender, EventArgs e )
        {
            using( ProfileManagement.FrmEditDirectoryProfile form = new ProfileManagement.FrmEditDirectoryProfile( null ) )
            {
                if( form.ShowDialog() == DialogResult.Cancel )
                {
                    return;
                }
                SqliteDatabaseFunctions.AddDirectoryProfile( form.TrafficProfile );
                SqliteDatabaseFunctions.SetSelectedDirectoryProfileName( SqliteDatabaseFunctions.DirectoryProfileType.Partition, form.TrafficProfile.Name );
                FillProfileLists();
            }
        }

        /// <summary>
        /// Same flow, recording the new name as the selected SearchSpace profile.
        /// </summary>
        private void ButtonAddNewSearchSpaceProfile_Click( object sender, EventArgs e )
        {
            using( ProfileManagement.FrmEditDirectoryProfile form = new ProfileManagement.FrmEditDirectoryProfile( null ) )
            {
                if( form.ShowDialog() == DialogResult.Cancel )
                {
                    return;
                }
                SqliteDatabaseFunctions.AddDirectoryProfile( form.TrafficProfile );
                SqliteDatabaseFunctions.SetSelectedDirectoryProfileName( SqliteDatabaseFunctions.DirectoryProfileType.SearchSpace, form.TrafficProfile.Name );
                FillProfileLists();
            }
        }
        /// <summary>
        /// Delete handlers pass the combo's current text to DeleteSelectedProfile, with true for
        /// directory profiles and false for message profiles. They rely on the combo handlers
        /// keeping Delete disabled while the placeholder is shown.
        /// </summary>
        private void ButtonDeleteUserProfile_Click( object sender, EventArgs e )
        {
            DeleteSelectedProfile( comboUserProfile.Text, true );
        }

        private void ButtonDeleteListProfile_Click( object sender, EventArgs e )
        {
            DeleteSelectedProfile( comboListProfile.Text, true );
        }

        private void ButtonDeleteContactProfile_Click( object sender, EventArgs e )
        {
            DeleteSelectedProfile( comboContactProfile.Text, true );
        }

        private void ButtonDeleteVpimContactProfile_Click( object sender, EventArgs e )
        {
            DeleteSelectedProfile( comboVpimContactProfile.Text, true );
        }

        private void ButtonDeletePartitionProfile_Click( object sender, EventArgs e )
        {
            DeleteSelectedProfile( comboPartitionProfile.Text, true );
        }

        private void ButtonDeleteSearchSpaceProfile_Click( object sender, EventArgs e )
        {
            DeleteSelectedProfile( comboSearchSpaceProfile.Text, true );
        }

        private void ButtonDeleteMessageProfile_Click( object sender, EventArgs e )
        {
            // The only peak delete handler that passes false, because this combo holds message
            // profiles.
            DeleteSelectedProfile( comboMessageProfile.Text, false );
        }
        
        /// <summary>
        /// Edit is enabled only when the combo text differs from NoProfileString, using an exact,
        /// case-sensitive comparison. Delete always mirrors Edit, so the two buttons never
        /// disagree.
        /// </summary>
        private void ComboUserProfile_SelectedIndexChanged( object sender, EventArgs e )
        {
            buttonEditUserProfile.Enabled = !comboUserProfile.Text.Equals( NoProfileString );
            buttonDeleteUserProfile.Enabled = buttonEditUserProfile.Enabled;
        }

        /// <summary>
        /// Same rule for the List combo.
        /// </summary>
        private void ComboListProfile_SelectedIndexChanged( object sender, EventArgs e )
        {
            buttonEditListProfile.Enabled = !comboListProfile.Text.Equals( NoProfileString );
            buttonDeleteListProfile.Enabled = buttonEditListProfile.Enabled;
        }

        /// <summary>
        /// Same rule for the Contact combo.
        /// </summary>
        private void ComboContactProfile_SelectedIndexChanged( object sender, EventArgs e )
        {
            buttonEditContactProfile.Enabled = !comboContactProfile.Text.Equals( NoProfileString );
            buttonDeleteContactProfile.Enabled = buttonEditContactProfile.Enabled;
        }

        /// <summary>
        /// Same rule for the VpimContact combo.
        /// </summary>
        private void ComboVpimContactProfile_SelectedIndexChanged( object sender, EventArgs e )
        {
            buttonEditVpimContactProfile.Enabled = !comboVpimContactProfile.Text.Equals( NoProfileString );
            buttonDeleteVpimContactProfile.Enabled = buttonEditVpimContactProfile.Enabled;
        }

        /// <summary>
        /// Same rule for the Message combo.
        /// </summary>
        private void ComboMessageProfile_SelectedIndexChanged( object sender, EventArgs e )
        {
            buttonEditMessageProfile.Enabled = !comboMessageProfile.Text.Equals( NoProfileString );
            buttonDeleteMessageProfile.Enabled = buttonEditMessageProfile.Enabled;
        }

        /// <summary>
        /// Same rule for the Partition combo.
        /// </summary>
        private void ComboPartitionProfile_SelectedIndexChanged( object sender, EventArgs e )
        {
            buttonEditPartitionProfile.Enabled = !comboPartitionProfile.Text.Equals( NoProfileString );
            buttonDeletePartitionProfile.Enabled = buttonEditPartitionProfile.Enabled;
        }

        /// <summary>
        /// Same rule for the SearchSpace combo.
        /// </summary>
        private void ComboSearchSpaceProfile_SelectedIndexChanged( object sender, EventArgs e )
        {
            buttonEditSearchSpaceProfile.Enabled = !comboSearchSpaceProfile.Text.Equals( NoProfileString );
            buttonDeleteSearchSpaceProfile.Enabled = buttonEditSearchSpaceProfile.Enabled;
        }

        /// <summary>
        /// Off-peak handlers apply the same placeholder rule. They are also called directly by
        /// ChangePeakScheduleProfilesEnabledStatus, which may then override their result when the
        /// schedule is disabled.
        /// </summary>
        private void comboOffPeakUserProfile_SelectedIndexChanged( object sender, EventArgs e )
        {
            buttonEditUserOffPeakProfile.Enabled = !comboOffPeakUserProfile.Text.Equals( NoProfileString );
            buttonDeleteUserOffPeakProfile.Enabled = buttonEditUserOffPeakProfile.Enabled;
        }

        /// <summary>
        /// Same rule for the off-peak List combo.
        /// </summary>
        private void comboOffPeakListProfile_SelectedIndexChanged( object sender, EventArgs e )
        {
            buttonEditListOffPeakProfile.Enabled = !comboOffPeakListProfile.Text.Equals( NoProfileString );
            buttonDeleteListOffPeakProfile.Enabled = buttonEditListOffPeakProfile.Enabled;
        }

        /// <summary>
        /// Same rule for the off-peak Contact combo.
        /// </summary>
        private void comboOffPeakContactProfile_SelectedIndexChanged( object sender, EventArgs e )
        {
            buttonEditContactOffPeakProfile.Enabled = !comboOffPeakContactProfile.Text.Equals( NoProfileString );
            buttonDeleteContactOffPeakProfile.Enabled = buttonEditContactOffPeakProfile.Enabled;
        }

        /// <summary>
        /// Same rule for the off-peak VpimContact combo.
        /// </summary>
        private void comboOffPeakVpimContactProfile_SelectedIndexChanged( object sender, EventArgs e )
        {
            buttonEditVpimContactOffPeakProfile.Enabled = !comboOffPeakVpimContactProfile.Text.Equals( NoProfileString );
            buttonDeleteVpimContactOffPeakProfile.Enabled = buttonEditVpimContactOffPeakProfile.Enabled;
        }

        /// <summary>
        /// Same rule for the off-peak Partition combo.
        /// </summary>
        private void comboOffPeakPartitionProfile_SelectedIndexChanged( object sender, EventArgs e )
        {
            buttonEditPartitionOffPeakProfile.Enabled = !comboOffPeakPartitionProfile.Text.Equals( NoProfileString );
            buttonDeletePartitionOffPeakProfile.Enabled = buttonEditPartitionOffPeakProfile.Enabled;
        }

        /// <summary>
        /// Same rule for the off-peak SearchSpace combo.
        /// </summary>
        private void comboOffPeakSearchSpaceProfile_SelectedIndexChanged( object sender, EventArgs e )
        {
            buttonEditSearchSpaceOffPeakProfile.Enabled = !comboOffPeakSearchSpaceProfile.Text.Equals( NoProfileString );
            buttonDeleteSearchSpaceOffPeakProfile.Enabled = buttonEditSearchSpaceOffPeakProfile.Enabled;
        }

        /// <summary>
        /// Same rule for the off-peak Message combo.
        /// </summary>
        private void comboOffPeakMessageProfile_SelectedIndexChanged( object sender, EventArgs e )
        {
            buttonEditMessageOffPeakProfile.Enabled = !comboOffPeakMessageProfile.Text.Equals( NoProfileString );
            buttonDeleteMessageOffPeakProfile.Enabled = buttonEditMessageOffPeakProfile.Enabled;
        }
        
        /// <summary>
        /// Nothing happens when GetDirectoryProfile returns false for the combo text. Otherwise the
        /// loaded profile is passed to the dialog for editing. On OK, the result is saved through
        /// the same AddDirectoryProfile call used for new profiles and the combos are refilled.
        /// Unlike the add handlers, the selected profile name is not updated here.
        /// </summary>
        private void ButtonEditUserProfile_Click( object sender, EventArgs e )
        {
            TrafficProfile currentProfile;
            if( SqliteDatabaseFunctions.GetDirectoryProfile( comboUserProfile.Text, out currentProfile, NoProfileString ) )
            {
                using( ProfileManagement.FrmEditDirectoryProfile form = new ProfileManagement.FrmEditDirectoryProfile( currentProfile ) )
                {
                    if( form.ShowDialog() == DialogResult.Cancel )
                    {
                        return;
                    }
                    SqliteDatabaseFunctions.AddDirectoryProfile( form.TrafficProfile );
                    FillProfileLists();
                }
            }
        }

        /// <summary>
        /// Same edit flow for the List combo.
        /// </summary>
        private void ButtonEditListProfile_Click( object sender, EventArgs e )
        {
            TrafficProfile currentProfile;
            if( SqliteDatabaseFunctions.GetDirectoryProfile( comboListProfile.Text, out currentProfile, NoProfileString ) )
            {
                using( ProfileManagement.FrmEditDirectoryProfile form = new ProfileManagement.FrmEditDirectoryProfile( currentProfile ) )
                {
                    if( form.ShowDialog() == DialogResult.Cancel )
                    {
                        return;
                    }
                    SqliteDatabaseFunctions.AddDirectoryProfile( form.TrafficProfile );
                    FillProfileLists();
                }
            }
        }

        /// <summary>
        /// Same edit flow for the Contact combo.
        /// </summary>
        private void ButtonEditContactProfile_Click( object sender, EventArgs e )
        {
            TrafficProfile currentProfile;
            if( SqliteDatabaseFunctions.GetDirectoryProfile( comboContactProfile.Text, out currentProfile, NoProfileString ) )
            {
                using( ProfileManagement.FrmEditDirectoryProfile form = new ProfileManagement.FrmEditDirectoryProfile( currentProfile ) )
                {
                    if( form.ShowDialog() == DialogResult.Cancel )
                    {
                        return;
                    }
                    SqliteDatabaseFunctions.AddDirectoryProfile( form.TrafficProfile );
                    FillProfileLists();
                }
            }
        }

        /// <summary>
        /// Same edit flow for the VpimContact combo.
        /// </summary>
        private void ButtonEditVpimContactProfile_Click( object sender, EventArgs e )
        {
            TrafficProfile currentProfile;
            if( SqliteDatabaseFunctions.GetDirectoryProfile( comboVpimContactProfile.Text, out currentProfile, NoProfileString ) )
            {
                using( ProfileManagement.FrmEditDirectoryProfile form = new ProfileManagement.FrmEditDirectoryProfile( currentProfile ) )
                {
                    if( form.ShowDialog() == DialogResult.Cancel )
                    {
                        return;
                    }
                    SqliteDatabaseFunctions.AddDirectoryProfile( form.TrafficProfile );
                    FillProfileLists();
                }
            }
        }

        /// <summary>
        /// Same edit flow for the Partition combo.
        /// </summary>
        private void ButtonEditPartitionProfile_Click( object sender, EventArgs e )
        {
            TrafficProfile currentProfile;
            if( SqliteDatabaseFunctions.GetDirectoryProfile( comboPartitionProfile.Text, out currentProfile, NoProfileString ) )
            {
                using( ProfileManagement.FrmEditDirectoryProfile form = new ProfileManagement.FrmEditDirectoryProfile( currentProfile ) )
                {
                    if( form.ShowDialog() == DialogResult.Cancel )
                    {
                        return;
                    }
                    SqliteDatabaseFunctions.AddDirectoryProfile( form.TrafficProfile );
                    FillProfileLists();
                }
            }
        }

        /// <summary>
        /// Same edit flow for the SearchSpace combo.
        /// </summary>
        private void ButtonEditSearchSpaceProfile_Click( object sender, EventArgs e )
        {
            TrafficProfile currentProfile;
            if( SqliteDatabaseFunctions.GetDirectoryProfile( comboSearchSpaceProfile.Text, out currentProfile, NoProfileString ) )
            {
                using( ProfileManagement.FrmEditDirectoryProfile form = new ProfileManagement.FrmEditDirectoryProfile( currentProfile ) )
                {
                    if( form.ShowDialog() == DialogResult.Cancel )
                    {
                        return;
                    }
                    SqliteDatabaseFunctions.AddDirectoryProfile( form.TrafficProfile );
                    FillProfileLists();
                }
            }
        }

        /// <summary>
        /// Message profiles use their own lookup, dialog and AddMessageProfile save. Apart from
        /// that, this follows the directory edit flow: nothing happens when the lookup fails, and
        /// Cancel leaves the stored profile unchanged.
        /// </summary>
        private void ButtonEditMessageProfile_Click( object sender, EventArgs e )
        {
            MessageProfile currentProfile;
            if( SqliteDatabaseFunctions.GetMessageProfile( comboMessageProfile.Text, out currentProfile, NoProfileString ) )
            {
                using( ProfileManagement.FrmEditMessageProfile form = new ProfileManagement.FrmEditMessageProfile( currentProfile ) )
                {
                    if( form.ShowDialog() == DialogResult.Cancel )
                    {
                        return;
                    }
                    SqliteDatabaseFunctions.AddMessageProfile( form.TrafficProfile );
                    FillProfileLists();
                }
            }
        }

        /// <summary>
        /// Opens the message dialog with null for a new profile. On OK it saves the profile and
        /// records it as the selected message profile before refilling the combos. The message
        /// selection setter takes no profile type.
        /// </summary>
        private void ButtonAddNewMessageProfile_Click( object sender, EventArgs e )
        {
            using( ProfileManagement.FrmEditMessageProfile form = new ProfileManagement.FrmEditMessageProfile( null ) )
            {
                if( form.ShowDialog() == DialogResult.Cancel )
                {
                    return;
                }
                SqliteDatabaseFunctions.AddMessageProfile( form.TrafficProfile );
                SqliteDatabaseFunctions.SetSelectedMessageProfileName( form.TrafficProfile.Name );
                FillProfileLists();
            }
        }

        /// <summary>
        /// Off-peak deletes use the same DeleteSelectedProfile call as the peak ones, with true for
        /// directory types.
        /// </summary>
        private void buttonDeleteUserOffPeakProfile_Click( object sender, EventArgs e )
        {
            DeleteSelectedProfile( comboOffPeakUserProfile.Text, true );
        }

        private void buttonDeleteListOffPeakProfile_Click( object sender, EventArgs e )
        {
            DeleteSelectedProfile( comboOffPeakListProfile.Text, true );
        }

        private void buttonDeleteContactOffPeakProfile_Click( object sender, EventArgs e )
        {
            DeleteSelectedProfile( comboOffPeakContactProfile.Text, true );
        }

        private void buttonDeleteVpimContactOffPeakProfile_Click( object sender, EventArgs e )
        {
            DeleteSelectedProfile( comboOffPeakVpimContactProfile.Text, true );
        }

        private void buttonDeletePartitionOffPeakProfile_Click( object sender, EventArgs e )
        {
            DeleteSelectedProfile( comboOffPeakPartitionProfile.Text, true );
        }

        private void buttonDeleteSearchSpaceOffPeakProfile_Click( object sender, EventArgs e )
        {
            DeleteSelectedProfile( comboOffPeakSearchSpaceProfile.Text, true );
        }

        /// <summary>
        /// False here because the off-peak message combo holds message profiles.
        /// </summary>
        private void buttonDeleteMessageOffPeakProfile_Click( object sender, EventArgs e )
        {
            DeleteSelectedProfile( comboOffPeakMessageProfile.Text, false );
        }

        /// <summary>
        /// Off-peak edits follow the peak edit flow exactly. Only the source combo differs; the
        /// profile is saved and listed the same way.
        /// </summary>
        private void buttonEditUserOffPeakProfile_Click( object sender, EventArgs e )
        {
            TrafficProfile currentProfile;
            if( SqliteDatabaseFunctions.GetDirectoryProfile( comboOffPeakUserProfile.Text, out currentProfile, NoProfileString ) )
            {
                using( ProfileManagement.FrmEditDirectoryProfile form = new ProfileManagement.FrmEditDirectoryProfile( currentProfile ) )
                {
                    if( form.ShowDialog() == DialogResult.Cancel )
                    {
                        return;
                    }
                    SqliteDatabaseFunctions.AddDirectoryProfile( form.TrafficProfile );
                    FillProfileLists();
                }
            }
        }

        /// <summary>
        /// Same edit flow for the off-peak List combo.
        /// </summary>
        private void buttonEditListOffPeakProfile_Click( object sender, EventArgs e )
        {
            TrafficProfile currentProfile;
            if( SqliteDatabaseFunctions.GetDirectoryProfile( comboOffPeakListProfile.Text, out currentProfile, NoProfileString ) )
            {
                using( ProfileManagement.FrmEditDirectoryProfile form = new ProfileManagement.FrmEditDirectoryProfile( currentProfile ) )
                {
                    if( form.ShowDialog() == DialogResult.Cancel )
                    {
                        return;
                    }
                    SqliteDatabaseFunctions.AddDirectoryProfile( form.TrafficProfile );
                    FillProfileLists();
                }
            }
        }

        /// <summary>
        /// Same edit flow for the off-peak Contact combo.
        /// </summary>
        private void buttonEditContactOffPeakProfile_Click( object sender, EventArgs e )
        {
            TrafficProfile currentProfile;
            if( SqliteDatabaseFunctions.GetDirectoryProfile( comboOffPeakContactProfile.Text, out currentProfile, NoProfileString ) )
            {
                using( ProfileManagement.FrmEditDirectoryProfile form = new ProfileManagement.FrmEditDirectoryProfile( currentProfile ) )
                {
                    if( form.ShowDialog() == DialogResult.Cancel )
                    {
                        return;
                    }
                    SqliteDatabaseFunctions.AddDirectoryProfile( form.TrafficProfile );
                    FillProfileLists();
                }
            }
        }
    }
}
