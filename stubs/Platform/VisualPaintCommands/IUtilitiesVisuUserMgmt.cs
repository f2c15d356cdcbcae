// Stand-in for the platform (declared from what its callers use).
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.VisualPaintCommands
{
    public interface IUtilitiesVisuUserMgmt
    {
        bool CheckRemoteUserMgmtsSettings(IVisualManagerObject5 managerObject5, out IVisuUserManagement visuUsermanagement);
    }
}
