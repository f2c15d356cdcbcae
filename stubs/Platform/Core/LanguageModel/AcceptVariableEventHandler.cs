// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.LanguageModel
{
    public delegate object AcceptVariableEventHandler(PELTELOR.ElreVia.Core.LanguageModel.IPreCompileContext pcc, PELTELOR.ElreVia.Core.LanguageModel.ISignature signature, PELTELOR.ElreVia.Core.LanguageModel.IVariable variable, PELTELOR.ElreVia.Core.LanguageModel.ISignature signTopLevel, PELTELOR.ElreVia.Core.LanguageModel.ISignature signCurrent);
}
