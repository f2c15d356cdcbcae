// Stand-in for the PROFINET interfaces of the platform (declared from what its callers use): the
// IOPS/IOCS modes a controller supports, as the bits of its parameter SupportedIOXS.
namespace PELTELOR.ElreVia.ProfinetIO.Data
{
    [System.Flags]
    public enum IOXSModes : uint
    {
        None = 0
    }
}
