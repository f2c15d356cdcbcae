// Stand-in for the platform (declared from what its callers use).

namespace PELTELOR.ElreVia.Core.LanguageModel
{
    public interface IDeRefType
    {
        TypeClass Class { get; }

        IDeRefType DeRefType { get; }

        int Size(IScope scope);
    }
}
