// The part's EtherCAT description/configuration schema class, written from what its callers use.
namespace PELTELOR.ElreVia.Ethercat.EtherCATConfigClass
{
    public class EtherCATConfigConfigProcessImageOutputs
    {
        public PELTELOR.ElreVia.Ethercat.EtherCATConfigClass.VariableType[] Variable { get; set; }

        public int ByteSize { get; set; }
    }
}
