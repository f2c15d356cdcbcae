// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public class DataTypeType
    {
        public string BaseType { get; set; }

        public object[] Items { get; set; }

        public string Name { get; set; }

        public object BitSize { get; set; }
    }
}
