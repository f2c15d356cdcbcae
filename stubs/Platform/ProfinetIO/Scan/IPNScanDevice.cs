// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.ProfinetIO.Scan
{
    public interface IPNScanDevice
    {
        PELTELOR.ElreVia.ProfinetIO.Scan.IPNScanDevice GetSlave();

        PELTELOR.ElreVia.ProfinetIO.Scan.IPNScanDevice GetSubmodule();

        PELTELOR.ElreVia.ProfinetIO.Scan.IPNScanDevice GetModule();
    }
}
