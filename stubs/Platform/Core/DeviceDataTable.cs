// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public class DeviceDataTable
    {
        public System.Collections.Generic.IList<object> Rows { get; set; }

        public System.Collections.Generic.IList<object> Columns { get; set; }
    }
}
