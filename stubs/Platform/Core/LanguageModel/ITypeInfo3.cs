// Stand-in for the platform (declared from what its callers use).

namespace PELTELOR.ElreVia.Core.LanguageModel
{
    public interface ITypeInfo3 : ITypeInfo2
    {
        long GetTypeRangeLow(PELTELOR.ElreVia.Core.LanguageModel.TypeClass typeClass);

        object GetTypeRangeHigh(PELTELOR.ElreVia.Core.LanguageModel.TypeClass typeClass);
    }
}
