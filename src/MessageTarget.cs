/*
 * Two plain property holders describe a message target. The remote one carries a home server IP
 * and a settable count of messages sent, and the local one carries a mailbox object id instead.
 */
using System;

namespace ConnectionNetworkingTrafficGenerator
{
    public class RemoteMessageTarget
    {
        public MessageTaskTargetType TargetType { get; set; }
        public string HomeServerIp { get; set; }
        public string Alias { get; set; }
        public string ObjectId { get; set; }
        public string SmtpAddress { get; set; }
        public int MessagesSent { get; set; }

        /// <summary>
        /// The text shows type, alias, home server and count, but leaves out ObjectId and
        /// SmtpAddress.
        /// </summary>
        public override string ToString()
        {
            return String.Format("Message target, type={0}, alias={1}, Home server={2}, messages sent={3}", TargetType.ToString(), Alias, HomeServerIp, MessagesSent);
        }
    }

    public class LocalMessageTarget
    {
        public MessageTaskTargetType TargetType { get; set; }
        public string Alias { get; set; }
        public string ObjectId { get; set; }
        public string SmtpAddress { get; set; }
        public string MailboxObjectId { get; set; }


    }
}
