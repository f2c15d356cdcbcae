// Stand-in for the platform (declared from what its callers use).
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.Core
{
    public interface IVisuUserMgmtUtilities
    {
        bool CheckRemoteUserMgmtsSettings(IVisualManagerObject5 visManObjParent, out IVisuUserManagement visuUserMgmtToUse);
    }
}
