// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Ethercat.EtherCATModuleClass
{
    public class EtherCATModuleVendor
    {
        public string Id { get; set; }

        public NameType[] Name { get; set; }
    }
}
