/*
 * Builds nodes on servers logged in through the test set-up and checks what the main window and
 * the network code do with them. The first test expects a node to report its server's address and
 * to list two neighbours, none of them itself. The second test lists one node that is not logged
 * in beside three that are. It then runs the window's private large-database timer handler once
 * and counts, for each logged-in node, the pause rows written since the test began.
 */
using System;
using System.Linq;
using System.Reflection;
using Calranex.Unity.Connection;
using Xunit;

namespace ConnectionNetworkingTrafficGenerator.Tests
{
    /// <summary>
    /// A node built on a logged-in server finds the rest of its network, and the main window's
    /// large database pause reaches every logged-in node.
    /// </summary>
    public class NetworkTests
    {
        [Fact]
        public void NodeOnLoggedInServerListsTheOtherServersAsNeighbours()
        {
            // Login polls the status up to 200 times at 50 ms (about 10 s), so this check tells a
            // finished login from one still connecting.
            ConnectionServer server = StandInEnvironment.Login("127.0.0.1");
            Assert.Equal(ConnectionStatus.Connected, server.DatabaseConnectionStatus);

            var node = new NetworkNode(server);

            Assert.Equal("127.0.0.1", node.ServerIpAddress);
            Assert.Equal(2, node.Neighbors.Count);
            Assert.DoesNotContain(node.Neighbors, n => n.LocationObjectId == node.LocationObjectId);
        }

        [Fact]
        public void LargeDatabasePausePassesOverANodeThatIsNotLoggedIn()
        {
            var nodes = new[] { "127.0.0.1", "127.0.0.2", "127.0.0.3" }.Select(StandInEnvironment.Node).ToList();
            // Taken before the tick, so the count at the end matches only pause rows from this
            // run.
            string since = DateTime.Now.ToString("s");
            using (var form = new FormMain())
            {
                // Listed but not logged in yet, as before Start Login Process.
                form.NetworkNodes.TryAdd("0", new NetworkNode("0", "cxn-new", "127.0.0.9", "", StandInEnvironment.LoginName, StandInEnvironment.LoginPassword));
                nodes.ForEach(n => form.NetworkNodes.TryAdd(n.LocationObjectId, n));
                // The handler is private, so it is found by reflection and given the form as
                // sender.
                typeof(FormMain).GetMethod("TimerLargeDbOperations_Tick", BindingFlags.Instance | BindingFlags.NonPublic)
                    .Invoke(form, new object[] { form, EventArgs.Empty });
            }
            foreach (NetworkNode node in nodes)
            {
                Assert.Equal(1, node.ConnectionServer.DatabaseFunctions.GetCount(
                    "SELECT COUNT(*) FROM tbl_GrammarCompilePause WHERE LocationObjectId=? AND PausedAt>=?", node.LocationObjectId, since));
            }
        }
    }
}
