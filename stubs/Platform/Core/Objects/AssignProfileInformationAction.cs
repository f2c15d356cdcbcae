// Stand-in for the platform (declared from what its callers use).

namespace PELTELOR.ElreVia.Core.Objects
{
    public class AssignProfileInformationAction
    {
        public AssignProfileInformationAction(VisualizationProfile profile, ProfileInformation profileInfo)
        {
        }
    }
}
