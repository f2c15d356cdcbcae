// Stand-in for the platform (declared from what its callers use).

namespace PELTELOR.ElreVia.Core.LanguageModel
{
    public delegate bool AcceptVariableEventHandler(IPreCompileContext pcc, ISignature signature, IVariable variable, ISignature signTopLevel, ISignature signCurrent);
}
