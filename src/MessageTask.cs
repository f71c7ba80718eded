/*
 * Holds one message operation and one target type, each set once by the constructor, and formats
 * both into a single line of text.
 */
using System;

using ConnectionNetworkingTrafficGenerator;

namespace ConnectionNetworkingTrafficGenerator
{
    public class MessageTask
    {
        public MessageTaskOperation TaskOperation;
        public MessageTaskTargetType TaskTarget;

        public MessageTask(MessageTaskOperation pTaskOperation,
                              MessageTaskTargetType pTargetType)
        {
            TaskOperation = pTaskOperation;
            TaskTarget = pTargetType;

        }

        public override string ToString()
        {
            // Each enum is written as its member name, or as its number if the value matches no
            // member.
            return String.Format("Message task Operation:{0}, message target={1}", TaskOperation, TaskTarget);
        }
    }
}
