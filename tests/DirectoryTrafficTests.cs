/*
 * Drives each directory traffic engine through its NetworkNode and checks the results by counting
 * objects on the node's server and rows in the SQLite store. SetProfile hands a TrafficProfile to
 * the engine matching a type string and returns that engine. The tests poll that engine's counters
 * with StandInEnvironment.WaitFor between StartLoad and StopLoad. Counts come from per-kind COUNT
 * queries filtered by location, and most checks compare before and after totals, so objects left
 * by other tests don't upset them. The snapshot test relies on the order stop, dump, start, stop,
 * dump, so each JobPerformance row holds one interval's delta.
 */
using System;
using System.Data;
using System.Data.SQLite;
using Calranex.Utility;
using Xunit;

namespace ConnectionNetworkingTrafficGenerator.Tests
{
    /// <summary>
    /// The six directory engines, started and stopped through NetworkNode as Start and Stop All
    /// Tests do, against the stand-in network.
    /// </summary>
    public class DirectoryTrafficTests
    {
        /// <summary>
        /// 36000 an hour is one operation every 100 ms; edits and deletes start after ten creates.
        /// </summary>
        private static TrafficProfile Profile(uint pMaxCount, int pObjectsToDelete, uint pEditsPerHour = 36000, uint pDeletesPerHour = 7200)
        {
            // A new Guid in the name keeps every profile distinct. Creates always run at 36000 an
            // hour. Voice-name edits follow pEditsPerHour, so passing 0 for edits also turns off
            // voice-name updates.
            return new TrafficProfile
            {
                Name = "Test " + Guid.NewGuid(), CreatesPerHour = 36000, EditsPerHour = pEditsPerHour,
                VoiceNameEditsPerHour = pEditsPerHour, DeletesPerHour = pDeletesPerHour, MaxCount = pMaxCount,
                ObjectsToDeleteWhenMaxReached = pObjectsToDelete, DeleteOldestObjectsFirst = true, EditOldestObjectsFirst = true
            };
        }

        /// <summary>
        /// Hands the profile to the node's engine of the given type, as LaunchAllTrafficProfilesForAllNodes does.
        /// </summary>
        private static TrafficEngine SetProfile(NetworkNode pNode, string pType, TrafficProfile pProfile, string pJobId)
        {
            // Any string not matched by a case, including "SearchSpace", selects the search space
            // engine. The two nulls fill the parameters between the profile and the job id.
            switch (pType)
            {
                case "User":
                    pNode.SetDirectoryTrafficUserProfile(pProfile, null, null, pJobId);
                    return pNode.UserTrafficEngine;
                case "List":
                    pNode.SetDirectoryTrafficListProfile(pProfile, null, null, pJobId);
                    return pNode.ListTrafficEngine;
                case "Contact":
                    pNode.SetDirectoryTrafficContactProfile(pProfile, null, null, pJobId);
                    return pNode.ContactTrafficEngine;
                case "VpimContact":
                    pNode.SetDirectoryTrafficVpimContactProfile(pProfile, null, null, pJobId);
                    return pNode.ContactVpimTrafficEngine;
                case "Partition":
                    pNode.SetDirectoryTrafficPartitionProfile(pProfile, null, null, pJobId);
                    return pNode.PartitionTrafficEngine;
                default:
                    pNode.SetDirectoryTrafficSearchSpaceProfile(pProfile, null, null, pJobId);
                    return pNode.SearchSpaceTrafficEngine;
            }
        }

        /// <summary>
        /// Objects of the engine's own kind that the stand-in holds at the node's location.
        /// </summary>
        private static long CountOnServer(NetworkNode pNode, string pCountQuery)
        {
            // The query's one ? placeholder is bound to the node's LocationObjectId, so only
            // objects at this node's location are counted.
            return pNode.ConnectionServer.DatabaseFunctions.GetCount(pCountQuery, pNode.LocationObjectId);
        }

        /// <summary>
        /// Each row pairs an engine type with a COUNT query on that engine's name prefix.
        /// pVoiceNames is false for partitions and search spaces, so voice-name updates are awaited
        /// only for users, lists and contacts.
        /// </summary>
        [Theory]
        [InlineData("User", "SELECT COUNT(*) FROM vw_Subscriber WHERE LocationObjectId=? AND Alias LIKE 'AutoDirUser_%'", true)]
        [InlineData("List", "SELECT COUNT(*) FROM vw_DistributionList WHERE LocationObjectId=? AND Alias LIKE 'AutoDirList_%'", true)]
        [InlineData("Contact", "SELECT COUNT(*) FROM vw_ContactSearch WHERE LocationObjectId=? AND Alias LIKE 'AutoDirContact_%'", true)]
        [InlineData("VpimContact", "SELECT COUNT(*) FROM vw_ContactSearch WHERE LocationObjectId=? AND Alias LIKE 'AutoDirVpimContact_%'", true)]
        [InlineData("Partition", "SELECT COUNT(*) FROM vw_Partition WHERE LocationObjectId=? AND Name LIKE 'AutoDirPartition_%'", false)]
        [InlineData("SearchSpace", "SELECT COUNT(*) FROM vw_SearchSpace WHERE LocationObjectId=? AND Name LIKE 'AutoDirSearchSpace_%'", false)]
        public void EngineCreatesEditsVoicesAndDeletesOnItsServer(string pType, string pCountQuery, bool pVoiceNames)
        {
            // A second node is counted as well, to show that the engine changes only its own
            // server.
            NetworkNode node = StandInEnvironment.Node("127.0.0.2");
            NetworkNode otherNode = StandInEnvironment.Node("127.0.0.3");
            // Taking counts before the run lets the final equality hold even when earlier runs
            // left objects behind.
            long countBefore = CountOnServer(node, pCountQuery);
            long otherCountBefore = CountOnServer(otherNode, pCountQuery);
            string jobId = StandInEnvironment.NewJob();
            // The default 7200 deletes an hour is one every 500 ms, so the two deletes awaited
            // below take at least about a second once deleting begins.
            TrafficEngine engine = SetProfile(node, pType, Profile(1000, 2), jobId);
            Assert.NotNull(engine);

            node.StartLoad();
            // The assert fails if WaitFor gives false. It needs two deletes, two edits and, for
            // kinds with voice names, two voice-name updates.
            Assert.True(StandInEnvironment.WaitFor(() => engine.DeletesPerformed >= 2 && engine.EditsPerformed >= 2
                                                          && (!pVoiceNames || engine.VoiceNameUpdates >= 2)));
            node.StopLoad();
            // The pause lets an operation already under way at StopLoad finish, so the counters
            // and the server agree before they are compared.
            System.Threading.Thread.Sleep(500);

            Assert.Equal(NodeTestingStatus.Stopped, engine.TestingStatus);
            Assert.Equal(0, engine.ErrorsEncountered);
            // For example, with 40 before, 15 creates and 3 deletes, the server must now hold 52.
            Assert.Equal(countBefore + engine.CreatesPerformed - engine.DeletesPerformed, CountOnServer(node, pCountQuery));
            Assert.Equal(otherCountBefore, CountOnServer(otherNode, pCountQuery));
        }

        [Fact]
        public void MaxCountTrimsOldestStopsCreatingOrDeletesAll()
        {
            // All three stages share one node and this query, so each stage starts from what the
            // one before left.
            const string countUsers = "SELECT COUNT(*) FROM vw_Subscriber WHERE LocationObjectId=? AND Alias LIKE 'AutoDirUser_%'";
            NetworkNode node = StandInEnvironment.Node("127.0.0.3");

            // n: at MaxCount the n oldest are deleted before the next create.
            TrafficEngine engine = SetProfile(node, "User", Profile(4, 2, 0, 0), StandInEnvironment.NewJob());
            // Rates for edits and deletes are 0, so deletes here come only from trimming at
            // MaxCount 4, two at a time. Six deletes therefore mean at least three trims.
            node.StartLoad();
            Assert.True(StandInEnvironment.WaitFor(() => engine.DeletesPerformed >= 6));
            node.StopLoad();
            // Trimming keeps the count at or under MaxCount 4, whenever the load stops.
            Assert.InRange(CountOnServer(node, countUsers), 1, 4);
            Assert.Equal(0, engine.ErrorsEncountered);

            // 0: at MaxCount creating stops, and with nothing else to do the engine ends.
            engine = SetProfile(node, "User", Profile(8, 0, 0, 0), StandInEnvironment.NewJob());
            node.StartLoad();
            // No StopLoad is called: the engine has to reach Stopped by itself.
            Assert.True(StandInEnvironment.WaitFor(() => engine.TestingStatus == NodeTestingStatus.Stopped));
            Assert.Equal(8, CountOnServer(node, countUsers));
            Assert.Equal(0, engine.DeletesPerformed);

            // -1: every object is deleted, none created, and the engine ends.
            engine = SetProfile(node, "User", Profile(8, -1, 0, 0), StandInEnvironment.NewJob());
            // Exactly 8 deletes matches the eight users the previous stage left, with no creates.
            node.StartLoad();
            Assert.True(StandInEnvironment.WaitFor(() => engine.TestingStatus == NodeTestingStatus.Stopped));
            Assert.Equal(0, CountOnServer(node, countUsers));
            Assert.Equal(8, engine.DeletesPerformed);
            Assert.Equal(0, engine.CreatesPerformed);
        }

        [Fact]
        public void SnapshotsStoreDeltasAndJobStatisticsRowIsUpdated()
        {
            NetworkNode node = StandInEnvironment.Node("127.0.0.1");
            string jobId = StandInEnvironment.NewJob();
            // With edits and deletes at 0, only creates change between the two dumps.
            TrafficEngine engine = SetProfile(node, "List", Profile(1000, 2, 0, 0), jobId);

            node.StartLoad();
            Assert.True(StandInEnvironment.WaitFor(() => engine.CreatesPerformed >= 3));
            node.StopLoad();
            // An operation already under way when the load stops still finishes.
            System.Threading.Thread.Sleep(500);
            long firstCreates = engine.CreatesPerformed;
            // Snapshot 1 should record every create made so far.
            node.DumpPerformanceDataToDatabase(1);

            node.StartLoad();
            Assert.True(StandInEnvironment.WaitFor(() => engine.CreatesPerformed >= firstCreates + 3));
            node.StopLoad();
            System.Threading.Thread.Sleep(500);
            // Snapshot 2 should record only the creates since snapshot 1, not the running total.
            node.DumpPerformanceDataToDatabase(2);

            DataTable performance = new DataTable();
            using (var command = new SQLiteCommand("SELECT SnapshotId, Adds FROM JobPerformance WHERE JobId=@JobId ORDER BY SnapshotId", SettingsSqliteDatabaseFunctions.SqliteConnection))
            {
                command.Parameters.AddWithValue("@JobId", jobId);
                new SQLiteDataAdapter(command).Fill(performance);
            }
            Assert.Equal(2, performance.Rows.Count);
            Assert.Equal(firstCreates, Convert.ToInt64(performance.Rows[0]["Adds"]));
            // For example, 4 creates before snapshot 1 and 9 in all must give Adds of 4 and then
            // 5.
            Assert.Equal(engine.CreatesPerformed - firstCreates, Convert.ToInt64(performance.Rows[1]["Adds"]));

            // Both stops wrote the engine's statistics, and the report snapshot writes them again:
            // one row, holding the latest totals.
            node.DumpAllStatsToDatabase();
            DataTable stats;
            // GetJobStatsTable reports success through its bool and returns the rows through the
            // out table.
            Assert.True(SqliteDatabaseFunctions.GetJobStatsTable(jobId, out stats));
            Assert.Equal(1, stats.Rows.Count);
            Assert.Equal(engine.CreatesPerformed, Convert.ToInt64(stats.Rows[0]["Creates"]));
            // The stats row records the server the node targets.
            Assert.Equal(node.ServerName, stats.Rows[0]["TargetServerName"].ToString());
        }
    }
}
