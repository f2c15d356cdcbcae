// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.LanguageModel
{
    public class ExportedUnionTypeSignature : PELTELOR.ElreVia.Core.LanguageModel.AbstractExportedUserDefTypeSignature
    {
        public ExportedUnionTypeSignature(PELTELOR.ElreVia.Core.Messages.SymbolConfigMessageHandler arg0, PELTELOR.ElreVia.Core.LanguageModel.ISignature6 signature)
        {
        }
        public int OutputSwapSize { get; set; }

        public int OutputAlignment { get; set; }

        public int OutputDataSize { get; set; }

        public System.Collections.IEnumerable ExportedProps { get; set; }

        public System.Collections.Generic.IEnumerable<object> ExportedVars { get; set; }

        public void EnsureMembersAndSubTypes()
        {
            throw new System.NotImplementedException();
        }
    }
}
