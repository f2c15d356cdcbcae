// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public class DeviceDataColumn
    {
        public object ColumnName { get; set; }

        public object PropertyType { get; set; }

        public bool ReadOnly { get; set; }
    }
}
