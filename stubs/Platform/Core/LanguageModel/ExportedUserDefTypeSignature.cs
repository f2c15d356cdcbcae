// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.LanguageModel
{
    public class ExportedUserDefTypeSignature : PELTELOR.ElreVia.Core.LanguageModel.AbstractExportedUserDefTypeSignature
    {
        public ExportedUserDefTypeSignature(PELTELOR.ElreVia.Core.Messages.SymbolConfigMessageHandler arg0, PELTELOR.ElreVia.Core.LanguageModel.ISignature6 signature)
        {
        }
        public int OutputSwapSize { get; set; }

        public byte OutputAlignment { get; set; }

        public int OutputDataSize { get; set; }

        public System.Collections.Generic.IEnumerable<object> ExportedProps { get; set; }

        public System.Collections.IEnumerable ExportedVars { get; set; }

        public System.Collections.IEnumerable ExportedExecutables { get; set; }

        public PELTELOR.ElreVia.Core.LanguageModel.ISignature Signature { get; set; }

        public void EnsureMembersAndSubTypes()
        {
            throw new System.NotImplementedException();
        }

        public string GetFullQualifiedInstanceIdentifier()
        {
            throw new System.NotImplementedException();
        }
    }
}
