// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public interface ITypeInfo
    {
        bool IsString(PELTELOR.ElreVia.Core.LanguageModel.TypeClass expectedType);

        bool IsNumber(PELTELOR.ElreVia.Core.LanguageModel.TypeClass expectedType);

        bool IsReal(PELTELOR.ElreVia.Core.LanguageModel.TypeClass expectedType);

        bool IsInteger(PELTELOR.ElreVia.Core.LanguageModel.TypeClass expectedType);

        bool IsBoolean(PELTELOR.ElreVia.Core.LanguageModel.TypeClass expectedType);

        bool IsSigned(PELTELOR.ElreVia.Core.LanguageModel.TypeClass expectedType);
        object BaseDataType { get; }
    }
}
