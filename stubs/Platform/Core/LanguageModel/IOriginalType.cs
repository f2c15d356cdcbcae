// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.LanguageModel
{
    public interface IOriginalType
    {
        PELTELOR.ElreVia.Core.LanguageModel.TypeClass Class { get; }

        PELTELOR.ElreVia.Core.LanguageModel.IBaseType BaseType { get; }
    }
}
