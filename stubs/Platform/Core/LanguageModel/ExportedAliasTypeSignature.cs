// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.LanguageModel
{
    public class ExportedAliasTypeSignature : PELTELOR.ElreVia.Core.LanguageModel.ExportedSignatureWithBaseType
    {
        public ExportedAliasTypeSignature(PELTELOR.ElreVia.Core.Messages.SymbolConfigMessageHandler arg0, PELTELOR.ElreVia.Core.LanguageModel.IType compiledType, PELTELOR.ElreVia.Core.LanguageModel.ISignature6 signature, PELTELOR.ElreVia.Core.LanguageModel.ISignature contextSignature)
        {
        }
        public PELTELOR.ElreVia.Core.LanguageModel.IBaseSignature BaseSignature { get; set; }

        public PELTELOR.ElreVia.Core.LanguageModel.ICommentsAndAttributes CommentsAndAttributes { get; set; }

        public string Name { get; set; }

        public string InstanceBaseName { get; set; }

        public object OutputDataSize { get; set; }

        public object GetFullQualifiedInstanceIdentifier()
        {
            throw new System.NotImplementedException();
        }
    }
}
