// The part's EtherCAT description/configuration schema class, written from what its callers use.
namespace PELTELOR.ElreVia.Ethercat.EtherCATInfoClass
{
    public class ObjectType
    {
        public ObjectInfoType Info { get; set; }

        public string Type { get; set; }

        public int BitSize { get; set; }

        public ObjectTypeFlags Flags { get; set; }

        public NameType[] Name { get; set; }

        public PELTELOR.ElreVia.Ethercat.EtherCATModuleClass.IndexType Index { get; set; }
    }
}
