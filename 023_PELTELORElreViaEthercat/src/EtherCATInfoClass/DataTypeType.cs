// The part's EtherCAT description/configuration schema class, written from what its callers use.
namespace PELTELOR.ElreVia.Ethercat.EtherCATInfoClass
{
    public class DataTypeType
    {
        public string BaseType { get; set; }

        public object[] Items { get; set; }

        public string Name { get; set; }

        public object BitSize { get; set; }
    }
}
