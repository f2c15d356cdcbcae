// Stand-in for the platform's CAM library: the master and slave ranges of a cam.
namespace PELTELOR.ElreVia.Core
{
    public interface ICAMArea
    {
        double dSlaveEnd { get; set; }
        double dSlaveStart { get; set; }
        double dMasterEnd { get; set; }
        double dMasterStart { get; set; }
    }
}
