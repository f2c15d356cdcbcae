// The part's EtherCAT description/configuration schema class, written from what its callers use.
namespace PELTELOR.ElreVia.Ethercat.EtherCATInfoClass
{
    public class ObjectInfoTypeSubItem
    {
        public ObjectInfoType Info { get; set; }

        public string Name { get; set; }
    }
}
