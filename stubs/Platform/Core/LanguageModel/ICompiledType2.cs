// Stand-in for the platform (declared from what its callers use): a compiled type that answers
// whether another type can be assigned to it in a scope.
namespace PELTELOR.ElreVia.Core.LanguageModel
{
    public interface ICompiledType2 : ICompiledType
    {
        bool IsCompatible(ICompiledType otherType, IScope scope);
    }
}
