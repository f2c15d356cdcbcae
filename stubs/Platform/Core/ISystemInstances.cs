// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public interface ISystemInstances
    {
        PELTELOR.ElreVia.Core.IObjectMgr ObjectMgr { get; }

        PELTELOR.ElreVia.Core.IEngine Engine { get; }
    }
}
