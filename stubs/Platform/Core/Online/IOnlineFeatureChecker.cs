// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.Online
{
    public interface IOnlineFeatureChecker
    {
        bool CheckActiveApplicationFeatureSupport(PELTELOR.ElreVia.Utilities.OnlineFeatureEnum featureName, ref bool bIsSupported);
    }
}
