using PELTELOR.ElreVia.ProfinetIO.GsdmlDB;

namespace PELTELOR.ElreVia.ProfinetIO.Scan
{
    /// <summary>A scanned slave, module or submodule; each answers for the levels above it.</summary>
    internal interface IPNScanDevice
    {
        PNScanSlave GetSlave();

        PNScanModule GetModule();

        PNScanSubmodule GetSubmodule();
    }
}
