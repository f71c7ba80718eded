namespace ConnectionNetworkingTrafficGenerator
{
    /// <summary>
    /// The operations a directory traffic engine queues as tasks.
    /// </summary>
    public enum TaskOperation
    {
        Create,
        Edit,
        VoiceNameEdit,
        Delete
    }

    /// <summary>
    /// The operations the message engine queues as tasks.
    /// </summary>
    public enum MessageTaskOperation
    {
        CheckForWorkToDo,
        CreateLocalMailTargets,
        ClearLocalMailboxes,
        ClearUnaddressedMessagesMailbox,
        SendSmallMessage,
        SendLargeMessage
    }

    /// <summary>
    /// The kind of target a message task is sent to.
    /// </summary>
    public enum MessageTaskTargetType
    {
        User,
        DistributionList
    }

    /// <summary>
    /// State of a traffic engine. Stopped comes first, so a missing engine (0) reads as Stopped.
    /// </summary>
    public enum NodeTestingStatus
    {
        Stopped,
        Starting,
        Running
    }
}
