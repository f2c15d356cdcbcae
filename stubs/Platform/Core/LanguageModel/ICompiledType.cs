// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.LanguageModel
{
    public interface ICompiledType : PELTELOR.ElreVia.Core.LanguageModel.IType
    {
        PELTELOR.ElreVia.Core.LanguageModel.ICompiledType BaseType { get; }

        PELTELOR.ElreVia.Core.LanguageModel.TypeClass Class { get; }

        PELTELOR.ElreVia.Core.LanguageModel.IDeRefType DeRefType { get; }

        bool IsInteger { get; }

        int Size(PELTELOR.ElreVia.Core.LanguageModel.IScope scope);
    }
}
