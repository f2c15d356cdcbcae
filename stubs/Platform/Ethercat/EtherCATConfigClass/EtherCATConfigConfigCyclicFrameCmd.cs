// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Ethercat.EtherCATConfigClass
{
    public class EtherCATConfigConfigCyclicFrameCmd
    {
        public int Item { get; set; }

        public int[] Items { get; set; }

        public int Cmd { get; set; }

        public PELTELOR.ElreVia.Ethercat.EtherCATConfigClass.CopyInfosTypeCopyInfo[] CopyInfos { get; set; }

        public bool CntSpecified { get; set; }

        public int Cnt { get; set; }

        public object[] ItemsElementName { get; set; }

        public int OutputOffs { get; set; }

        public int InputOffs { get; set; }

        public string Comment { get; set; }

        public object[] State { get; set; }
    }
}
