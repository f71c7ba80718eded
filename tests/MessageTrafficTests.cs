/*
 * Drives MessageEngine through NetworkNode, and reaches its private steps and fields by
 * reflection. The first test starts three nodes on one profile and one job. It waits until each
 * node has sent a small and a large message, then stops them all. It then counts what landed in
 * every node's local targets and matches that against the engines' sent totals and the job's stats
 * rows. The second test runs one node and forces a send error with an unresolvable remote target.
 * It then fills a target mailbox to and past MaxMessageCount and runs the capacity check by hand.
 * Call and Field find members by name at run time, so renaming those private members or changing
 * their parameter types breaks these tests only when they run.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Reflection;
using Xunit;

namespace ConnectionNetworkingTrafficGenerator.Tests
{
    /// <summary>
    /// The message engine, started through NetworkNode as Start All Tests starts it, sending voice
    /// messages between the stand-in servers.
    /// </summary>
    public class MessageTrafficTests
    {
        /// <summary>
        /// The ? placeholder takes a mailbox object id, which MessagesIn supplies once per target.
        /// </summary>
        private const string CountMessages = "SELECT COUNT(*) FROM UnityMbxDb1:vw_Message WHERE MailboxObjectId=?";

        /// <summary>
        /// Chooses the method by the run-time types of the arguments, so an enum or string argument
        /// selects the overload with that exact parameter type. A null argument is looked up as
        /// object, so it only finds a parameter that accepts object. Exceptions thrown inside the
        /// engine arrive wrapped in TargetInvocationException.
        /// </summary>
        private static object Call(MessageEngine pEngine, string pMethod, params object[] pArguments)
        {
            return typeof(MessageEngine).GetMethod(pMethod, BindingFlags.NonPublic | BindingFlags.Instance,
                null, pArguments.Select(a => a == null ? typeof(object) : a.GetType()).ToArray(), null).Invoke(pEngine, pArguments);
        }

        /// <summary>
        /// Returns the field's current reference, not a snapshot, so a list read here keeps showing
        /// what the engine adds to it later.
        /// </summary>
        private static T Field<T>(MessageEngine pEngine, string pName)
        {
            return (T)typeof(MessageEngine).GetField(pName, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(pEngine);
        }

        /// <summary>
        /// Queries the node's own server database once per target and adds the counts; targets
        /// belonging to other nodes must be counted through their own node.
        /// </summary>
        private static long MessagesIn(NetworkNode pNode, IEnumerable<LocalMessageTarget> pTargets)
        {
            return pTargets.Sum(t => pNode.ConnectionServer.DatabaseFunctions.GetCount(CountMessages, t.MailboxObjectId));
        }

        [Fact]
        public void EachServerSendsSmallAndLargeMessagesToTheOtherServersTargets()
        {
            // Each node is logged in to its own server address, so every engine has two other
            // servers to send to.
            List<NetworkNode> nodes = new[] { "127.0.0.1", "127.0.0.2", "127.0.0.3" }.Select(StandInEnvironment.Node).ToList();
            // 3600 sends an hour works out to one send a second for each of the small and large
            // kinds.
            var profile = new MessageProfile
            {
                Name = "Test messages", SmallSendsToUserPerHour = 3600, LargeSendsToUserPerHour = 3600, MaxMessageCount = 50,
                LocalTargetUsersToCreate = 2, ClearLocalMailboxesAtStartup = true, ClearUnaddressedMessagesMailbxAtStartup = true
            };
            // One job id is shared by all three nodes, so their stats rows are written under the
            // same job.
            string jobId = StandInEnvironment.NewJob();
            foreach (NetworkNode node in nodes)
            {
                // Every node receives the full node list, itself included.
                node.SetMessageTrafficProfile(profile, null, nodes, jobId);
                node.StartLoad();
            }

            // Sends start 30 s after the start, once the targets are made and emptied.
            Assert.True(StandInEnvironment.WaitFor(() => nodes.All(n => n.MessageTrafficEngine.SmallMessagesSentToUser >= 1
                                                                        && n.MessageTrafficEngine.LargeMessagesSentToUser >= 1), 90));
            // All engines are stopped before counting, so the sent totals and mailbox counts no
            // longer move while they are compared.
            foreach (NetworkNode node in nodes)
            {
                node.StopLoad();
            }
            // A send already under way when the load stops still finishes.
            System.Threading.Thread.Sleep(500);

            long received = 0;
            foreach (NetworkNode node in nodes)
            {
                MessageEngine engine = node.MessageTrafficEngine;
                // No engine may have recorded a failed send, even though three are sending at
                // once.
                Assert.Equal(0, engine.SendErrors);
                var targets = Field<List<LocalMessageTarget>>(engine, "_localMessagingTargets");
                // Exactly LocalTargetUsersToCreate targets are expected per node, and each alias
                // carries its own server address.
                Assert.Equal(2, targets.Count);
                Assert.All(targets, t => Assert.StartsWith("MsgTrafficUser_" + node.ServerIpAddress + "_88000", t.Alias));
                received += MessagesIn(node, targets);
            }
            // Every message sent landed in a target of another server.
            Assert.True(received >= 6);
            // The lower bound above is 3 nodes × (1 small + 1 large) = 6. This exact match
            // requires that every sent message was found in some node's targets.
            Assert.Equal(nodes.Sum(n => n.MessageTrafficEngine.TotalMessagesSent), received);

            DataTable stats;
            Assert.True(SqliteDatabaseFunctions.GetJobStatsTable(jobId, out stats));
            // One stats row per node is expected for the message engine in this job.
            Assert.Equal(3, stats.Rows.Cast<DataRow>().Count(r => r["TrafficEngineName"].ToString() == "MessageTrafficEngine"));
        }

        [Fact]
        public void UnknownTargetIsASendErrorAndFullMailboxesAreClearedPastTheMaximum()
        {
            // A single node whose node list holds only itself, so its local target is also the
            // only place its own messages can go.
            NetworkNode node = StandInEnvironment.Node("127.0.0.1");
            var profile = new MessageProfile
            {
                Name = "Test capacity", SmallSendsToUserPerHour = 1, MaxMessageCount = 2, LocalTargetUsersToCreate = 1
            };
            node.SetMessageTrafficProfile(profile, null, new List<NetworkNode> { node }, StandInEnvironment.NewJob());
            MessageEngine engine = node.MessageTrafficEngine;
            node.StartLoad();
            var targets = Field<List<LocalMessageTarget>>(engine, "_localMessagingTargets");
            // Targets are created in the background after StartLoad, so the test polls the live
            // list until its one target exists.
            Assert.True(StandInEnvironment.WaitFor(() => targets.Count == 1));
            LocalMessageTarget target = targets[0];
            // The folder name is joined straight onto the base directory string, the same way the
            // engines build it.
            string wavFile = AppDomain.CurrentDomain.BaseDirectory + "WAVFiles\\VoiceMessage_Short.wav";

            // A target whose address is not in the directory counts as a send error.
            var remoteTargets = Field<List<RemoteMessageTarget>>(engine, "_remoteMessagingTargets");
            // Clearing and refilling the engine's own remote list makes the next user send go to
            // this one address.
            remoteTargets.Clear();
            remoteTargets.Add(new RemoteMessageTarget { SmtpAddress = "nobody@nowhere.test", TargetType = MessageTaskTargetType.User });
            // Passing the enum value selects the overload that takes a MessageTaskOperation.
            Call(engine, "SendNewMessageToUser", MessageTaskOperation.SendSmallMessage);
            Assert.Equal(1, engine.SendErrors);
            Assert.Equal(0, engine.SmallMessagesSentToUser);

            // At the maximum the mailbox is kept; one past it, it is emptied and its counters reset.
            Call(engine, "ClearMessagesForUser", target.ObjectId, target.MailboxObjectId);
            // Sender and recipient are the same local target, so each call adds one message to its
            // mailbox.
            Call(engine, "SendNewMessage", wavFile, target.SmtpAddress, target.SmtpAddress);
            Call(engine, "SendNewMessage", wavFile, target.SmtpAddress, target.SmtpAddress);
            // The lone null is wrapped in an array by hand; passing null straight into the params
            // parameter would make the argument array itself null.
            Call(engine, "CheckLocalMailboxesForCapacity", new object[] { null });
            // Gives any clearing the check might start time to finish before the mailbox is
            // counted.
            System.Threading.Thread.Sleep(1000);
            // Two messages equal MaxMessageCount, and the mailbox is still left as it was.
            Assert.Equal(2, MessagesIn(node, targets));

            Call(engine, "SendNewMessage", wavFile, target.SmtpAddress, target.SmtpAddress);
            // The folder's unseen voice counter tracks the third message as well, reading 3.
            Assert.Equal(3, node.ConnectionServer.DatabaseFunctions.GetCount("SELECT UnseenVoiceCnt FROM UnityMbxDb1:tbl_Folder WHERE MailboxObjectId=?", target.MailboxObjectId));
            Call(engine, "CheckLocalMailboxesForCapacity", new object[] { null });
            // Clearing finishes after the call returns, so both the messages and the folder
            // counter are polled until they reach zero.
            Assert.True(StandInEnvironment.WaitFor(() => MessagesIn(node, targets) == 0));
            Assert.True(StandInEnvironment.WaitFor(() => node.ConnectionServer.DatabaseFunctions.GetCount(
                "SELECT UnseenVoiceCnt FROM UnityMbxDb1:tbl_Folder WHERE MailboxObjectId=?", target.MailboxObjectId) == 0));
            node.StopLoad();
        }
    }
}
