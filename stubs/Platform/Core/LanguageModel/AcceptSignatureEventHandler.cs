// Stand-in for the platform (declared from what its callers use).

namespace PELTELOR.ElreVia.Core.LanguageModel
{
    public delegate bool AcceptSignatureEventHandler(IPreCompileContext pcc, ISignature sign, ISignature signParent, ISignature signCurrent);
}
