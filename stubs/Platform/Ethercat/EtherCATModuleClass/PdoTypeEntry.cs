// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Ethercat.EtherCATModuleClass
{
    public class PdoTypeEntry
    {
        public PdoTypeEntry()
        {
        }
        public PELTELOR.ElreVia.Ethercat.EtherCATModuleClass.IIndex Index { get; set; }

        public string Comment { get; set; }

        public PELTELOR.ElreVia.Core.LanguageModel.IDataType DataType { get; set; }

        public object[] Name { get; set; }

        public object BitLen { get; set; }

        public string SubIndex { get; set; }
    }
}
