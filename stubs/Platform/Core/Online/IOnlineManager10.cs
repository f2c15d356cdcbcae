// Stand-in for the platform's IOnlineManager interfaces: the members that the part implementing them has.
namespace PELTELOR.ElreVia.Core.Online
{
    public interface IOnlineManager10 : IOnlineManager9
    {
        event PELTELOR.ElreVia.Core.OnForcingVariablesEventHandler OnForcingVariables;

        event PELTELOR.ElreVia.Core.OnWritingVariablesEventHandler OnWritingVariables;

        event PELTELOR.ElreVia.Core.OnChangingPreparedValuesEventHandler OnChangingPreparedValues;

        bool CheckActiveApplicationFeatureSupport(PELTELOR.ElreVia.Utilities.OnlineFeatureEnum featureName);

        void UpdateFeatureSupport(PELTELOR.ElreVia.Core.IProject oldProject, PELTELOR.ElreVia.Core.IProject newProject);

        bool CheckOnlineApplicationFeatureSupport(PELTELOR.ElreVia.Utilities.OnlineFeatureEnum featureName, PELTELOR.ElreVia.Core.Online.IOnlineApplication onlineApplication);
    }
}
