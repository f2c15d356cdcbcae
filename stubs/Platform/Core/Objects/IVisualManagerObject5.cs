// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.Objects
{
    public interface IVisualManagerObject5 : PELTELOR.ElreVia.Core.Objects.IVisualManagerObject4
    {
        PELTELOR.ElreVia.Core.Objects.IVisuUserManagement VisuUserMgmt { get; }

        PELTELOR.ElreVia.Core.Objects.IMetaObject MetaObject { get; }

        string RemoteUserMgmtPath { get; }

        bool UseLocalUserMgmt { get; }

        bool UseUserMgmtInPlc { get; }
    }
}
