// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.LanguageModel
{
    public interface IArrayType : PELTELOR.ElreVia.Core.LanguageModel.IType
    {
        PELTELOR.ElreVia.Core.LanguageModel.IType Base { get; }

        PELTELOR.ElreVia.Core.LanguageModel.IArrayDimension[] Dimensions { get; }
    }
}
