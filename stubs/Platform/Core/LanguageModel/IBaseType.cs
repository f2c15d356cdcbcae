// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.LanguageModel
{
    public interface IBaseType : PELTELOR.ElreVia.Core.LanguageModel.IType
    {
        object Class { get; }
        int Size(PELTELOR.ElreVia.Core.LanguageModel.IScope scope);
    }
}
