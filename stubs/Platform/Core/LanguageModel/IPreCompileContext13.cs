// Stand-in for the platform (declared from what its callers use).

namespace PELTELOR.ElreVia.Core.LanguageModel
{
    public interface IPreCompileContext13 : IPreCompileContext12
    {
        int CalculateTypeSize(ISignature contextSignature, IType type);
    }
}
