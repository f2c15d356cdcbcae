// Stand-in for the platform (declared from what its callers use): the visu user management
// utilities, the same service that IUtilitiesVisuUserMgmt names.
using PELTELOR.ElreVia.VisualPaintCommands;

namespace PELTELOR.ElreVia.Core
{
    public interface IVisuUserMgmtUtilities : IUtilitiesVisuUserMgmt
    {
    }
}
