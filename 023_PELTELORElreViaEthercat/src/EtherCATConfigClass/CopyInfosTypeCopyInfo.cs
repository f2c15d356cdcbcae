// The part's EtherCAT description/configuration schema class, written from what its callers use.
namespace PELTELOR.ElreVia.Ethercat.EtherCATConfigClass
{
    public class CopyInfosTypeCopyInfo
    {
        public string SrcBitOffs { get; set; }

        public string DstBitOffs { get; set; }

        public string BitSize { get; set; }
    }
}
