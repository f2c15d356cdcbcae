// Stand-in for the platform (declared from what its callers use).
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.Core
{
    public delegate bool AcceptSubSignatureEventHandler(IPreCompileContext pcc, ISignature signature, ISignature signSub);
}
