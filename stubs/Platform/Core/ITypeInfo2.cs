// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public interface ITypeInfo2 : PELTELOR.ElreVia.Core.ITypeInfo
    {
        int GetSize(PELTELOR.ElreVia.Core.LanguageModel.TypeClass uDINT, object arg1);
    }
}
