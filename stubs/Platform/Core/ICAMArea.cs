// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public interface ICAMArea
    {
        double dSlaveEnd { get; }

        double dSlaveStart { get; }

        double dMasterEnd { get; }

        double dMasterStart { get; }
    }
}
