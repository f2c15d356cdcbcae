// Stand-in for the platform's online feature support: which online features (debugging, monitoring
// requests independent of the task cycle, ...) the devices of the primary project support. The
// devices reached here (the simulated controllers of the local gateway) turn none of them off, so
// every feature is supported; there are no per-device feature lists to follow on a project switch.
using System;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.Core.Online
{
    public class OnlineDeviceFeatureSupportProvider
    {
        public static bool OnlineApplicationFeatureSupported(OnlineFeatureEnum sendCycleIndependentMonitoringRequest, object onlineApplication)
        {
            return true;
        }

        public static void AttachToEvents()
        {
        }

        public static bool OnlineFeatureSupported(OnlineFeatureEnum featureName)
        {
            return true;
        }

        public static void OnPrimaryProjectSwitched(IProject oldProject, IProject newProject)
        {
        }
    }
}
