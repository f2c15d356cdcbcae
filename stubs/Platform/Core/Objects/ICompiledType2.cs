// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.Objects
{
    public interface ICompiledType2 : PELTELOR.ElreVia.Core.LanguageModel.ICompiledType
    {
        bool IsCompatible(PELTELOR.ElreVia.Core.Objects.ICompiledType2 ctDest, object arg1);
    }
}
