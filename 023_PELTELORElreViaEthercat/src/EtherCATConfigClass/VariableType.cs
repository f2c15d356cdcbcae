// The part's EtherCAT description/configuration schema class, written from what its callers use.
namespace PELTELOR.ElreVia.Ethercat.EtherCATConfigClass
{
    public class VariableType
    {
        public int BitSize { get; set; }

        public int BitOffs { get; set; }

        public string DataType { get; set; }

        public string Name { get; set; }
    }
}
