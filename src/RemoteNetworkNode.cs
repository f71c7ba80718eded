using System;

namespace ConnectionNetworkingTrafficGenerator
{
    // class represents a network node retrived from the remote connection server
    public class RemoteNetworkNode
    {
        /// <summary>
        /// These are plain public fields, not properties.
        /// </summary>
        public string LocationObjectId,        // identifier of the remote network node
              LocationName,            // name of the remote network node
              HostAddress,             // IP address of the remote network node
              SystemVersion;           // Calranex Connection version running on the remote network node
        public int DestinationType,            // the type of network node 0 = Calranex Unity Connection, 1 = third party
                   LastUsnAck,                 // the replication USN of the remote network node
             LastUsnReceived,
             LastUsnSent;

        // string representation of the object
        public override string ToString()
        {
            // {0} is the newline and {1} the indent; the location id and the USN values are not
            // shown.
            return string.Format
                (
                    "Remote location:{0}" +
                    "{1}Name={2}" +
                    "{0}{1}Ip={3}" +
                    "{0}{1}Version={4}",
                    Environment.NewLine,
                    "    ",
                    LocationName,
                    HostAddress,
                    SystemVersion
                );
        }
    }
}
