// Stand-in for the platform (declared from what its callers use).
using System;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.Core.Online
{
    public class OnlineDeviceFeatureSupportProvider
    {
        public static bool OnlineApplicationFeatureSupported(OnlineFeatureEnum sendCycleIndependentMonitoringRequest, object onlineApplication)
        {
            throw new NotImplementedException();
        }

        public static void AttachToEvents()
        {
            throw new NotImplementedException();
        }

        public static bool OnlineFeatureSupported(OnlineFeatureEnum featureName)
        {
            throw new NotImplementedException();
        }

        public static void OnPrimaryProjectSwitched(IProject oldProject, IProject newProject)
        {
            throw new NotImplementedException();
        }
    }
}
