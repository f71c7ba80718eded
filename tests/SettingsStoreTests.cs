/*
 * Saves profiles, selected profile names, the off-peak switch and the off-peak times through
 * SqliteDatabaseFunctions, then reads each one back and compares. The constructor only makes sure
 * the shared settings database has been prepared before any test touches it.
 */
using System;
using Xunit;

namespace ConnectionNetworkingTrafficGenerator.Tests
{
    /// <summary>
    /// Profiles, selections and the off-peak schedule go through SqliteDatabaseFunctions into the
    /// settings database and come back unchanged.
    /// </summary>
    public class SettingsStoreTests
    {
        public SettingsStoreTests()
        {
            // Calling any static member of StandInEnvironment runs its static constructor first,
            // and that constructor sets up the settings database.
            StandInEnvironment.Ready();
        }

        [Fact]
        public void DirectoryAndMessageProfilesReadBackWithTheirFlags()
        {
            // ObjectsToDeleteWhenMaxReached is negative here, and that value must survive the
            // round trip; it is checked on its own below.
            var directoryProfile = new TrafficProfile
            {
                Name = "Store directory", CreatesPerHour = 720, EditsPerHour = 360, VoiceNameEditsPerHour = 180,
                DeletesPerHour = 90, MaxCount = 10, ObjectsToDeleteWhenMaxReached = -1, RunForMinutes = 30,
                DeleteOldestObjectsFirst = true, EditOldestObjectsFirst = false
            };
            Assert.True(SqliteDatabaseFunctions.AddDirectoryProfile(directoryProfile));
            TrafficProfile readDirectory;
            Assert.True(SqliteDatabaseFunctions.GetDirectoryProfile("Store directory", out readDirectory, FormMain.NoProfileString));
            // The ToString comparison covers whatever ToString renders. The two flags and the
            // negative count are also checked directly.
            Assert.Equal(directoryProfile.ToString(), readDirectory.ToString());
            Assert.True(readDirectory.DeleteOldestObjectsFirst);
            Assert.False(readDirectory.EditOldestObjectsFirst);
            Assert.Equal(-1, readDirectory.ObjectsToDeleteWhenMaxReached);

            var messageProfile = new MessageProfile
            {
                Name = "Store message", SmallSendsToUserPerHour = 360, LargeSendsToUserPerHour = 180,
                SmallSendsToListPerHour = 2, LargeSendsToListPerHour = 1, MaxMessageCount = 5,
                LocalTargetUsersToCreate = 3, LocalTargetListsToCreate = 1,
                ClearUnaddressedMessagesMailbxAtStartup = false, ClearLocalMailboxesAtStartup = true, RunForMinutes = 15
            };
            Assert.True(SqliteDatabaseFunctions.AddMessageProfile(messageProfile));
            MessageProfile readMessage;
            Assert.True(SqliteDatabaseFunctions.GetMessageProfile("Store message", out readMessage, FormMain.NoProfileString));
            // The message profile is compared the same way, including its two clear-at-startup
            // flags.
            Assert.Equal(messageProfile.ToString(), readMessage.ToString());
        }

        [Fact]
        public void SelectionsAndOffPeakScheduleReadBack()
        {
            // Each Set call reports success. Two directory profile types and the two message
            // selections are stored under separate keys.
            Assert.True(SqliteDatabaseFunctions.SetSelectedDirectoryProfileName(SqliteDatabaseFunctions.DirectoryProfileType.SearchSpaceOffPeak, "night spaces"));
            Assert.True(SqliteDatabaseFunctions.SetSelectedDirectoryProfileName(SqliteDatabaseFunctions.DirectoryProfileType.User, "day users"));
            Assert.True(SqliteDatabaseFunctions.SetSelectedMessageProfileName("day messages"));
            Assert.True(SqliteDatabaseFunctions.SetSelectedMessageOffPeakProfileName("night messages"));
            // Each read returns its own value, so setting one selection did not overwrite another.
            Assert.Equal("night spaces", SqliteDatabaseFunctions.GetSelectedDirectoryProfileName(SqliteDatabaseFunctions.DirectoryProfileType.SearchSpaceOffPeak));
            Assert.Equal("day users", SqliteDatabaseFunctions.GetSelectedDirectoryProfileName(SqliteDatabaseFunctions.DirectoryProfileType.User));
            Assert.Equal("day messages", SqliteDatabaseFunctions.GetSelectedMessageProfileName());
            Assert.Equal("night messages", SqliteDatabaseFunctions.GetSelectedMessageOffPeakProfileName());

            // Set true, then false, so a value that never changes fails one of the two checks.
            SqliteDatabaseFunctions.SetUseOffPeakProfiles(true);
            Assert.True(SqliteDatabaseFunctions.GetUseOffPeakProfiles());
            SqliteDatabaseFunctions.SetUseOffPeakProfiles(false);
            Assert.False(SqliteDatabaseFunctions.GetUseOffPeakProfiles());

            // The end time is on the following day and earlier in the clock; only the time of day
            // of each value is compared.
            SqliteDatabaseFunctions.SetOffPeakStartAndStopTimes(new DateTime(2026, 1, 1, 22, 30, 0), new DateTime(2026, 1, 2, 6, 15, 0));
            DateTime start, end;
            Assert.True(SqliteDatabaseFunctions.GetOffPeakStartAndStopTimes(out start, out end));
            Assert.Equal(new TimeSpan(22, 30, 0), start.TimeOfDay);
            Assert.Equal(new TimeSpan(6, 15, 0), end.TimeOfDay);
        }
    }
}
