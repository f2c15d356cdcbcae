// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Ethercat.EtherCATModuleClass
{
    public class EtherCATModule
    {
        public System.Collections.Generic.IEnumerable<PELTELOR.ElreVia.Ethercat.EtherCATModuleClass.ModuleType> Modules { get; set; }

        public PELTELOR.ElreVia.Ethercat.EtherCATModuleClass.EtherCATModuleVendor Vendor { get; set; }
    }
}
