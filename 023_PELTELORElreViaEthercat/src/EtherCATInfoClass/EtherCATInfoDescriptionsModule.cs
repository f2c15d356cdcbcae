// The part's EtherCAT description/configuration schema class, written from what its callers use.
namespace PELTELOR.ElreVia.Ethercat.EtherCATInfoClass
{
    public class EtherCATInfoDescriptionsModule
    {
        public ProfileType Profile { get; set; }

        public System.Collections.Generic.IEnumerable<object> SafetyParaMapping { get; set; }

        public ModuleTypeType Type { get; set; }

        public NameType[] Name { get; set; }

        public string Crc32 { get; set; }
    }
}
