// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public class DeviceTypeSlotsModulePdoGroup
    {
        public string TxPdo { get; set; }

        public string RxPdo { get; set; }

        public object Alignment { get; set; }

        public bool AlignmentSpecified { get; set; }
    }
}
