// Stand-in for the platform (declared from what its callers use).
using PELTELOR.ElreVia.Controls;

namespace PELTELOR.ElreVia.CodeMeter
{
    public class LicenseItem
    {
        public LicenseState State { get; set; }

        public object ProductCode { get; set; }

        public uint FirmCode { get; set; }
    }
}
