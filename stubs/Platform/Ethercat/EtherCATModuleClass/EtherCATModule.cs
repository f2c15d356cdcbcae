// Stand-in for the platform (declared from what its callers use).
using System.Collections.Generic;

namespace PELTELOR.ElreVia.Ethercat.EtherCATModuleClass
{
    public class EtherCATModule
    {
        public IEnumerable<ModuleType> Modules { get; set; }

        public EtherCATModuleVendor Vendor { get; set; }
    }
}
