// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.LanguageModel
{
    public delegate object AcceptSignatureEventHandler(PELTELOR.ElreVia.Core.LanguageModel.IPreCompileContext pcc, PELTELOR.ElreVia.Core.LanguageModel.ISignature sign, PELTELOR.ElreVia.Core.LanguageModel.ISignature signParent, PELTELOR.ElreVia.Core.LanguageModel.ISignature signCurrent);
}
