// Stand-in for the platform (declared from what its callers use).
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.Core
{
    public interface ITypeInfo2 : ITypeInfo
    {
        int GetSize(TypeClass typeClass, object contextSignature);
    }
}
