// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.VisualPaintCommands
{
    public interface IUtilitiesVisuUserMgmt
    {
        bool CheckRemoteUserMgmtsSettings(PELTELOR.ElreVia.Core.Objects.IVisualManagerObject5 managerObject5, out PELTELOR.ElreVia.Core.Objects.IVisuUserManagement visuUsermanagement);
    }
}
