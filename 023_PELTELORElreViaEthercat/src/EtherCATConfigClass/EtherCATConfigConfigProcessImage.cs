// The part's EtherCAT description/configuration schema class, written from what its callers use.
namespace PELTELOR.ElreVia.Ethercat.EtherCATConfigClass
{
    public class EtherCATConfigConfigProcessImage
    {
        public PELTELOR.ElreVia.Ethercat.EtherCATConfigClass.EtherCATConfigConfigProcessImageOutputs Outputs { get; set; }

        public PELTELOR.ElreVia.Ethercat.EtherCATConfigClass.EtherCATConfigConfigProcessImageInputs Inputs { get; set; }
    }
}
