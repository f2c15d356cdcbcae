// Stand-in for the platform (declared from what its callers use).

namespace PELTELOR.ElreVia.ProfinetIO.Scan
{
    public interface IPNScanDevice
    {
        IPNScanDevice GetSlave();

        IPNScanDevice GetSubmodule();

        IPNScanDevice GetModule();
    }
}
