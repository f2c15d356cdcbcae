// Stand-in for the platform (declared from what its callers use).
using System;
using PELTELOR.ElreVia.Core.Messages;

namespace PELTELOR.ElreVia.Core.LanguageModel
{
    public class ExportedUserDefTypeSignature : AbstractExportedUserDefTypeSignature
    {
        public ExportedUserDefTypeSignature(SymbolConfigMessageHandler arg0, ISignature6 signature)
        {
        }
        public int OutputSwapSize { get; set; }

        public byte OutputAlignment { get; set; }

        public int OutputDataSize { get; set; }

        public System.Collections.Generic.IEnumerable<object> ExportedProps { get; set; }

        public System.Collections.IEnumerable ExportedVars { get; set; }

        public System.Collections.IEnumerable ExportedExecutables { get; set; }

        public ISignature Signature { get; set; }

        public void EnsureMembersAndSubTypes()
        {
            throw new NotImplementedException();
        }

        public string GetFullQualifiedInstanceIdentifier()
        {
            throw new NotImplementedException();
        }
    }
}
