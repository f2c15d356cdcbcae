// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Ethercat.EtherCATModuleClass
{
    public class ModuleType
    {
        public PELTELOR.ElreVia.Core.LanguageModel.IType Type { get; set; }

        public System.Collections.Generic.IEnumerable<PELTELOR.ElreVia.Ethercat.EtherCATModuleClass.PdoType> SafetyParaMapping { get; set; }

        public PELTELOR.ElreVia.Ethercat.EtherCATModuleClass.NameType[] Name { get; set; }

        public PELTELOR.ElreVia.Ethercat.EtherCATModuleClass.IMailbox Mailbox { get; set; }

        public PELTELOR.ElreVia.Ethercat.EtherCATModuleClass.PdoType[] TxPdo { get; set; }

        public PELTELOR.ElreVia.Ethercat.EtherCATModuleClass.PdoType[] RxPdo { get; set; }
    }
}
