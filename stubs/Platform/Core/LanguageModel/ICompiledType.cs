// Stand-in for the platform (declared from what its callers use).

namespace PELTELOR.ElreVia.Core.LanguageModel
{
    public interface ICompiledType : IType
    {
        ICompiledType BaseType { get; }

        TypeClass Class { get; }

        IDeRefType DeRefType { get; }

        bool IsInteger { get; }

        int Size(IScope scope);
    }
}
