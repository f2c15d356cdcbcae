// Stand-in for the platform (declared from what its callers use).
using System;
using PELTELOR.ElreVia.Core.Messages;

namespace PELTELOR.ElreVia.Core.LanguageModel
{
    public class ExportedUnionTypeSignature : AbstractExportedUserDefTypeSignature
    {
        public ExportedUnionTypeSignature(SymbolConfigMessageHandler arg0, ISignature6 signature)
        {
        }
        public int OutputSwapSize { get; set; }

        public int OutputAlignment { get; set; }

        public int OutputDataSize { get; set; }

        public System.Collections.IEnumerable ExportedProps { get; set; }

        public System.Collections.Generic.IEnumerable<object> ExportedVars { get; set; }

        public void EnsureMembersAndSubTypes()
        {
            throw new NotImplementedException();
        }
    }
}
