// Stand-in for the platform (declared from what its callers use).
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.Core.Online
{
    public interface IOnlineFeatureChecker
    {
        bool CheckActiveApplicationFeatureSupport(OnlineFeatureEnum featureName, ref bool bIsSupported);
    }
}
