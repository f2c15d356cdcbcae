// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.LanguageModel
{
    public interface IDeRefType
    {
        PELTELOR.ElreVia.Core.LanguageModel.TypeClass Class { get; }

        PELTELOR.ElreVia.Core.LanguageModel.IDeRefType DeRefType { get; }

        int Size(PELTELOR.ElreVia.Core.LanguageModel.IScope scope);
    }
}
