using System.Linq;
using Calranex.Unity.Connection;
using Xunit;

namespace ConnectionNetworkingTrafficGenerator.Tests
{
    /// <summary>
    /// A node built on a logged-in server finds the rest of its network.
    /// </summary>
    public class NetworkTests
    {
        [Fact]
        public void NodeOnLoggedInServerListsTheOtherServersAsNeighbours()
        {
            ConnectionServer server = StandInEnvironment.Login("127.0.0.1");
            Assert.Equal(ConnectionStatus.Connected, server.DatabaseConnectionStatus);

            var node = new NetworkNode(server);

            Assert.Equal("127.0.0.1", node.ServerIpAddress);
            Assert.Equal(2, node.Neighbors.Count);
            Assert.DoesNotContain(node.Neighbors, n => n.LocationObjectId == node.LocationObjectId);
        }
    }
}
