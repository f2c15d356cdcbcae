// Stand-in for the CommonUtility plug-in's environment: its access to the platform's resources.
using PELTELOR.ElreVia.Core;

namespace PELTELOR.ElreVia.CommonUtility.APEnvironment
{
    public static class Engine
    {
        public static IResourceManager ResourceManager
        {
            get { return Core.ResourceManager.Singleton; }
        }
    }
}
