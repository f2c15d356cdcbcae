// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.Objects
{
    public class AssignProfileInformationAction
    {
        public AssignProfileInformationAction(PELTELOR.ElreVia.Core.VisualizationProfile profile, PELTELOR.ElreVia.Core.Objects.ProfileInformation profileInfo)
        {
        }
    }
}
