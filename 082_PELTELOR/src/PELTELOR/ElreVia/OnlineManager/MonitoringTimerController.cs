/*
 * Owns two shared Windows Forms timers, one for application monitoring and one for device
 * monitoring. Both are created together on first use with a 10 ms interval. Each timer runs while
 * it has at least one registered user. Application users are arbitrary owner objects, each kept
 * once, while device users are GUIDs. Start methods register the user and start the timer if it is
 * idle, and stop methods unregister it and stop the timer once no users remain. Callers reach the
 * timers through the two properties, which also create them, to attach their Tick handlers.
 */
namespace PELTELOR.ElreVia.OnlineManager {
    using System;
    using System.Collections.Generic;

    using PELTELOR.ElreVia.Core;
    using PELTELOR.ElreVia.Core.LanguageModel;

    using System.Windows.Forms;


    internal static class MonitoringTimerController {

        private static Int32 s_nDeviceMonitoringInterval = 10; //ms
        private static Int32 s_nAppMonitoringInterval = 10;    //ms 
        private static System.Windows.Forms.Timer s_timerApplication = null;
        /// <summary>
        /// Each owner is stored at most once, so a single StopApplicationTimer call removes an
        /// owner however often it was started.
        /// </summary>
        private static List<object> s_listAppOwners = new List<object>();  //how many monitoring windows are using the application timer?

        private static System.Windows.Forms.Timer s_timerDevice = null;
        private static List<Guid> s_listDeviceGuids = new List<Guid>(); //all opened(for online commands) device systems are stored within

        private static void Init() {
            // Both timers are created under this one check, so the device timer exists whenever
            // the application timer does.
            if (s_timerApplication == null) {
                s_timerApplication = new Timer();
                s_timerApplication.Interval = s_nAppMonitoringInterval;

                s_timerDevice = new Timer();
                s_timerDevice.Interval = s_nDeviceMonitoringInterval;
            }
        }


        internal static System.Windows.Forms.Timer ApplicationMonitoringTimer {
            get { MonitoringTimerController.Init(); return MonitoringTimerController.s_timerApplication; }
        }

        internal static void StartApplicationTimer(object owner) {
            MonitoringTimerController.Init();

            if (!s_listAppOwners.Contains(owner)) {
                s_listAppOwners.Add(owner);
            }

            if (!s_timerApplication.Enabled) {
                s_timerApplication.Start();
            }
        }

        internal static void StopApplicationTimer(object owner) {
            MonitoringTimerController.Init();

            if (s_listAppOwners.Contains(owner)) {
                s_listAppOwners.Remove(owner);
            }

            if (s_listAppOwners.Count == 0) {
                s_timerApplication.Stop();
            }
        }

        internal static System.Windows.Forms.Timer DeviceMonitoringTimer {
            get { MonitoringTimerController.Init(); return MonitoringTimerController.s_timerDevice; }
        }

        internal static void StartDeviceTimer(Guid objectGuid) {
            // Guid.Empty is ignored without creating the timers or registering anything.
            if (objectGuid == Guid.Empty)
                return;
            MonitoringTimerController.Init();

            // Duplicates are kept here, unlike application owners. A GUID started twice stays
            // registered until it is stopped twice, because List.Remove drops only one occurrence.
            MonitoringTimerController.s_listDeviceGuids.Add(objectGuid);


            if (!s_timerDevice.Enabled) {
                s_timerDevice.Start();
            }
        }

        internal static void StopDeviceTimer(Guid objectGuid) {
            if (objectGuid == Guid.Empty)
                return;
            MonitoringTimerController.Init();

            MonitoringTimerController.s_listDeviceGuids.Remove(objectGuid);

            if (MonitoringTimerController.s_listDeviceGuids.Count == 0)
                s_timerDevice.Stop();

        }


    }
}
