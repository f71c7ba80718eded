using System;

namespace ConnectionNetworkingTrafficGenerator
{
    /// <summary>
    /// Hourly rates and limits for one schedule; the engine compares its object count with MaxCount
    /// and trims ObjectsToDeleteWhenMaxReached objects, oldest or newest as set.
    /// </summary>
    public class TrafficProfile
    {
        // get/set profile name
        public string Name { get; set; }

        // get/set deletes/hour
        public uint DeletesPerHour { get; set; }

        // get/set creates/hour
        public uint CreatesPerHour { get; set; }

        // get/set edits/hour (non voice name edits)
        public uint EditsPerHour { get; set; }

        // get/set voice name edits/hour
        public uint VoiceNameEditsPerHour { get; set; }

        // get/set max objects
        public uint MaxCount { get; set; }

        // get/set objects to delete when max reached
        public int ObjectsToDeleteWhenMaxReached { get; set; }

        // get/set whether to delete oldest objects first, or newest
        public bool DeleteOldestObjectsFirst { get; set; }

        // get/set whether to edit oldest objects first, or newest
        public bool EditOldestObjectsFirst { get; set; }

        // get/set number of minutes to run the profile for, 0 means run forever
        public uint RunForMinutes { get; set; }

        // string representation
        public override string ToString()
        {
            // {1} is the newline, placed after each field so every setting shows on its own
            // indented line.
            return string.Format
                (
                 "{0}{1}" +
                 "    CreatesPerHour={2}{1}" +
                 "    DeletesPerHour={3}{1}" +
                 "    EditsPerHour={4}{1}" +
                 "    VoiceNameEditsPerHour={5}{1}" +
                 "    MaxCount={6}{1}" +
                 "    ObjectsToDeleteWhenMaxReached={7}{1}" +
                 "    DeleteOldestObjectsFirst={8}{1}" +
                 "    EditOldestObjectsFirst={9}{1}" +
                 "    RunForMinutes={10}{1}",
            
                    Name,
                    Environment.NewLine,
                    CreatesPerHour,
                    DeletesPerHour,
                    EditsPerHour,
                    VoiceNameEditsPerHour,
                    MaxCount,
                    ObjectsToDeleteWhenMaxReached,
                    DeleteOldestObjectsFirst,
                    EditOldestObjectsFirst,
                    RunForMinutes
                );
        }
    }
}
