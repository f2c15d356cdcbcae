// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.Online
{
    public class OnlineDeviceFeatureSupportProvider
    {
        public static bool OnlineApplicationFeatureSupported(PELTELOR.ElreVia.Utilities.OnlineFeatureEnum sendCycleIndependentMonitoringRequest, object onlineApplication)
        {
            throw new System.NotImplementedException();
        }

        public static void AttachToEvents()
        {
            throw new System.NotImplementedException();
        }

        public static bool OnlineFeatureSupported(PELTELOR.ElreVia.Utilities.OnlineFeatureEnum featureName)
        {
            throw new System.NotImplementedException();
        }

        public static void OnPrimaryProjectSwitched(PELTELOR.ElreVia.Core.IProject oldProject, PELTELOR.ElreVia.Core.IProject newProject)
        {
            throw new System.NotImplementedException();
        }
    }
}
