// Stand-in for the platform (declared from what its callers use).

namespace PELTELOR.ElreVia.Core.Objects
{
    public interface IVisualManagerObject5 : IVisualManagerObject4
    {
        IVisuUserManagement VisuUserMgmt { get; }

        string RemoteUserMgmtPath { get; }

        bool UseLocalUserMgmt { get; }

        bool UseUserMgmtInPlc { get; }
    }
}
