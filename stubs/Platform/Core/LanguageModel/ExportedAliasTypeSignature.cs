// Stand-in for the platform (declared from what its callers use).
using System;
using PELTELOR.ElreVia.Core.Messages;

namespace PELTELOR.ElreVia.Core.LanguageModel
{
    public class ExportedAliasTypeSignature : ExportedSignatureWithBaseType
    {
        public ExportedAliasTypeSignature(SymbolConfigMessageHandler arg0, IType compiledType, ISignature6 signature, ISignature contextSignature)
        {
        }
        public IBaseSignature BaseSignature { get; set; }

        public ICommentsAndAttributes CommentsAndAttributes { get; set; }

        public string Name { get; set; }

        public string InstanceBaseName { get; set; }

        public object OutputDataSize { get; set; }

        public object GetFullQualifiedInstanceIdentifier()
        {
            throw new NotImplementedException();
        }
    }
}
