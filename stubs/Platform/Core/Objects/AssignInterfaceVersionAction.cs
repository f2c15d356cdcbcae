// Stand-in for the platform (declared from what its callers use).

namespace PELTELOR.ElreVia.Core.Objects
{
    public class AssignInterfaceVersionAction
    {
        public AssignInterfaceVersionAction(VisualizationProfile profile, string stInterfaceVersion)
        {
        }
    }
}
