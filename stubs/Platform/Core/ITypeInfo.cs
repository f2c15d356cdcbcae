// Stand-in for the platform (declared from what its callers use).
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.Core
{
    public interface ITypeInfo
    {
        bool IsString(TypeClass expectedType);

        bool IsNumber(TypeClass expectedType);

        bool IsReal(TypeClass expectedType);

        bool IsInteger(TypeClass expectedType);

        bool IsBoolean(TypeClass expectedType);

        bool IsSigned(TypeClass expectedType);
        PELTELOR.ElreVia.Core.Objects.DataType BaseDataType { get; }
    }
}
