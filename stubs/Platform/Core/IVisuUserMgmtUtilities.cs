// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public interface IVisuUserMgmtUtilities
    {
        bool CheckRemoteUserMgmtsSettings(PELTELOR.ElreVia.Core.Objects.IVisualManagerObject5 visManObjParent, out PELTELOR.ElreVia.Core.Objects.IVisuUserManagement visuUserMgmtToUse);
    }
}
