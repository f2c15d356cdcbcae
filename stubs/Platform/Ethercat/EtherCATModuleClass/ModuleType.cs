// Stand-in for the platform (declared from what its callers use).
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.Ethercat.EtherCATModuleClass
{
    public class ModuleType
    {
        public IType Type { get; set; }

        public IEnumerable<PdoType> SafetyParaMapping { get; set; }

        public NameType[] Name { get; set; }

        public IMailbox Mailbox { get; set; }

        public PdoType[] TxPdo { get; set; }

        public PdoType[] RxPdo { get; set; }
    }
}
