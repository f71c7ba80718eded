/*
 * Plain data holders with public fields and no behaviour. A JobView carries a job's identifier and
 * time window, one message profile, six directory profiles that all share the DirectoryProfileView
 * shape, and a list of per-target statistics records.
 */
using System;
using System.Collections.Generic;

namespace ConnectionNetworkingTrafficGenerator
{
    public class JobView
    {
        public string JobId;
        public DateTime StartTime;
        public DateTime EndTime;
        public MessageProfileView MessageProfile;
        public DirectoryProfileView UserDirectoryProfile;
        public DirectoryProfileView ListDirectoryProfile;
        public DirectoryProfileView ContactDirectoryProfile;
        public DirectoryProfileView VpimContactDirectoryProfile;
        public DirectoryProfileView PartitionDirectoryProfile;
        public DirectoryProfileView SearchSpaceDirectoryProfile;
        /// <summary>
        /// Has no initializer, so it stays null until a caller assigns a list.
        /// </summary>
        public List<JobStatsView> JobStatisticsDetails; 
    }

    /// <summary>
    /// Statistics for one target server and traffic engine pairing, with success and error counts
    /// kept in separate fields for each operation.
    /// </summary>
    public class JobStatsView
    {
        public string TargetServerName;
        public string TargetLocationObjectId;

        public string TrafficEngineName;
 
        public int Creates;
        public int Deletes;
        public int Edits;
        public int CreateErrors;
        public int DeleteErrors;
        public int EditErrors;
    }

    public class DirectoryProfileView
    {
        public string ProfileName;
        /// <summary>
        /// Rates and limits are ints with no range checks here, so an unset profile reads as zero
        /// for each of them.
        /// </summary>
        public int CreatesPerHour;
        public int DeletesPerHour;
        public int EditsPerHour;
        public int VoiceNameEditsPerHour;
        public int MaxObjects;
        public int ObjectsToDeleteWhenMaxReached;
        public int RunForMinutes;
        /// <summary>
        /// Both flags default to false when not set.
        /// </summary>
        public bool DeleteOldestFirst;
        public bool EditOldestFirst;

    }

    public class MessageProfileView
    {
        public string ProfileName;
        /// <summary>
        /// Small and large send rates are held as separate per-hour counts.
        /// </summary>
        public int SmallSendsToUserPerHour;
        public int LargeSendsToUserPerHour;
        public int MaxMessageCount;
        public int LocalTargetUsersToCreate;
        public bool ClearUnaddressedMessagesMailboxAtStartup;
        public bool ClearLocalMailboxesAtStartup;
        public int RunForMinutes;
    }
}
