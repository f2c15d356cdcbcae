// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.LanguageModel
{
    public interface IPreCompileContext13 : PELTELOR.ElreVia.Core.LanguageModel.IPreCompileContext12
    {
        int CalculateTypeSize(PELTELOR.ElreVia.Core.LanguageModel.ISignature contextSignature, PELTELOR.ElreVia.Core.LanguageModel.IType type);
    }
}
