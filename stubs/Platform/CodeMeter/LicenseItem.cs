// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.CodeMeter
{
    public class LicenseItem
    {
        public PELTELOR.ElreVia.Controls.LicenseState State { get; set; }

        public object ProductCode { get; set; }

        public uint FirmCode { get; set; }
    }
}
