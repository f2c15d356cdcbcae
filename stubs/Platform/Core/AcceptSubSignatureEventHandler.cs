// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public delegate object AcceptSubSignatureEventHandler(PELTELOR.ElreVia.Core.LanguageModel.IPreCompileContext pcc, PELTELOR.ElreVia.Core.LanguageModel.ISignature signature, PELTELOR.ElreVia.Core.LanguageModel.ISignature signSub);
}
