// The part's EtherCAT description/configuration schema class, written from what its callers use.
namespace PELTELOR.ElreVia.Ethercat.EtherCATInfoClass
{
    public class EtherCATInfoDescriptionsGroup
    {
        public System.Collections.Generic.IEnumerable<object> Name { get; set; }

        public string Type { get; set; }
    }
}
