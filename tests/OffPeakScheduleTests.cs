/*
 * Tests the off-peak schedule by writing the main window's private check box and time pickers
 * through reflection, then asking AreWeInOffPeakTime. The cases are a window around now, a later
 * window, windows that run across midnight, equal times and the schedule switched off. The second
 * test gives a node a peak and an off-peak partition profile and flips the default window's
 * schedule. It calls the engines' private CheckForPeakSwitch directly, expecting the active
 * profile to follow the window while the engine keeps running. A probe engine with slow creates
 * shows whether two creates of one engine ever ran at once.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Xunit;

namespace ConnectionNetworkingTrafficGenerator.Tests
{
    /// <summary>
    /// FormMain.AreWeInOffPeakTime, which the engines ask every 30 s whether to run their
    /// off-peak profiles, read from the window's off-peak check box and time pickers.
    /// </summary>
    public class OffPeakScheduleTests
    {
        /// <summary>
        /// Reads a private field by name; a wrong name makes GetField return null and GetValue
        /// throw, and a wrong T fails the cast.
        /// </summary>
        private static T Control<T>(FormMain pForm, string pName)
        {
            return (T)typeof(FormMain).GetField(pName, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(pForm);
        }

        /// <summary>
        /// Offsets are minutes from now: for example -30 and 30 give a one-hour window with now in
        /// its middle.
        /// </summary>
        private static bool InOffPeak(FormMain pForm, bool pUseSchedule, int pStartMinutesFromNow, int pEndMinutesFromNow)
        {
            Control<CheckBox>(pForm, "checkUseOffPeakSchedules").Checked = pUseSchedule;
            Control<DateTimePicker>(pForm, "timeOffPeakStart").Value = DateTime.Now.AddMinutes(pStartMinutesFromNow);
            Control<DateTimePicker>(pForm, "timeOffPeakEnd").Value = DateTime.Now.AddMinutes(pEndMinutesFromNow);
            return pForm.AreWeInOffPeakTime();
        }

        [Fact]
        public void OffPeakInsideOutsideAndAcrossMidnight()
        {
            StandInEnvironment.Ready();
            using (var form = new FormMain())
            {
                Assert.True(InOffPeak(form, true, -30, 30));
                // The window starts 30 minutes from now, so now is still before it.
                Assert.False(InOffPeak(form, true, 30, 60));
                // A start later in the day than the end runs across midnight.
                Assert.True(InOffPeak(form, true, -30, -60));
                // Start 30 minutes ahead and end 30 minutes back wrap across midnight, covering
                // the whole day except the hour around now.
                Assert.False(InOffPeak(form, true, 30, -30));
                // Equal times, or the schedule switched off, mean no off-peak window.
                Assert.False(InOffPeak(form, true, 0, 0));
                // Now lies inside the times, but the cleared check box still gives false.
                Assert.False(InOffPeak(form, false, -30, 30));
            }
        }

        [Fact]
        public void EnginesSwitchToOffPeakProfileInsideTheWindowAndBackAfter()
        {
            NetworkNode node = StandInEnvironment.Node("127.0.0.2");
            var peak = new TrafficProfile { Name = "Peak partitions", CreatesPerHour = 60, MaxCount = 100, ObjectsToDeleteWhenMaxReached = 2 };
            var offPeak = new TrafficProfile { Name = "Off-peak partitions", CreatesPerHour = 30, MaxCount = 100, ObjectsToDeleteWhenMaxReached = 2 };
            // The partition engine gets both profiles, which the switch checks below move between.
            node.SetDirectoryTrafficPartitionProfile(peak, offPeak, null, StandInEnvironment.NewJob());
            TrafficEngine engine = node.PartitionTrafficEngine;
            node.StartLoad();
            // Creates queued faster than they are made: one engine must still make them one at a time.
            var busy = new TrafficProfile { Name = "Busy", CreatesPerHour = 36000, MaxCount = 100 };
            // 36000 creates an hour is ten a second, while each create of this engine sleeps 250
            // ms.
            var probe = new SlowCreateEngine(node, busy, busy);
            probe.StartLoad();
            MethodInfo checkForPeakSwitch = typeof(TrafficEngine).GetMethod("CheckForPeakSwitch", BindingFlags.NonPublic | BindingFlags.Instance);

            // The engines ask the main window, as its 30 s timer does.
            InOffPeak(FormMain.Default, true, -30, 30);
            // Called with one null argument in place of timer state, as the 30 s check would run.
            checkForPeakSwitch.Invoke(engine, new object[] { null });
            checkForPeakSwitch.Invoke(probe, new object[] { null });
            Assert.Equal("Off-peak partitions", engine.ActiveTrafficProfile.Name);
            Assert.Equal(NodeTestingStatus.Running, engine.TestingStatus);
            // Gives the probe a second of creates under the new profile, so an overlap after the
            // switch can show.
            Thread.Sleep(1000);

            InOffPeak(FormMain.Default, true, 30, 60);
            checkForPeakSwitch.Invoke(engine, new object[] { null });
            checkForPeakSwitch.Invoke(probe, new object[] { null });
            Assert.Equal("Peak partitions", engine.ActiveTrafficProfile.Name);
            Assert.Equal(NodeTestingStatus.Running, engine.TestingStatus);
            Thread.Sleep(1000);
            // Both loads are stopped before the counters are read.
            probe.TerminateLoad();
            node.StopLoad();
            // More than one create is needed for the overlap check to mean anything.
            Assert.True(probe.CreatesPerformed > 1);
            Assert.False(probe.Overlapped, "two creates of one engine ran at once after a switch");
        }

        /// <summary>
        /// An engine whose creates take longer than its create interval and that notes whether two
        /// of them ever ran at the same time.
        /// </summary>
        private class SlowCreateEngine : TrafficEngine
        {
            /// <summary>
            /// Counts creates in progress; Interlocked keeps the count exact across worker threads.
            /// </summary>
            private int _creating;
            public bool Overlapped;

            public SlowCreateEngine(NetworkNode pNode, TrafficProfile pPeak, TrafficProfile pOffPeak)
                : base(pNode, pPeak, pOffPeak, null, "SlowCreateEngine", StandInEnvironment.NewJob())
            {
            }

            protected override bool CreateNewObject(string pExtension)
            {
                // The |= keeps Overlapped true once any create saw another already running.
                Overlapped |= Interlocked.Increment(ref _creating) > 1;
                Thread.Sleep(250);
                Interlocked.Decrement(ref _creating);
                return true;
            }

            /// <summary>
            /// Never reporting the maximum keeps the probe creating and never deleting; the other
            /// overrides succeed without doing anything.
            /// </summary>
            protected override bool MaxObjectCountReached() { return false; }
            protected override bool EditObject(bool pOldestFirst) { return true; }
            protected override bool EditVoiceName(bool pOldestFirst) { return true; }
            protected override bool VoiceNameSupported() { return false; }
            protected override bool DeleteObject(string pObjectId) { return true; }
            protected override List<string> GetListOfObjectsToDelete(int pObjectsToDelete, bool pOldestFirst = true) { return new List<string>(); }
            protected override bool IsExtensionAvailableForUse(long pExtension) { return true; }
            protected override string GetNextAvailableExtensionForUse() { return "1"; }
        }
    }
}
