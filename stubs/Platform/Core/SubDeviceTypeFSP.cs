// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public class SubDeviceTypeFSP
    {
        public System.Collections.Generic.IEnumerable<object> Items { get; set; }

        public string ProfileName { get; set; }

        public object SERCOSIIIProfileRevisionNumber { get; set; }
    }
}
