// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.LanguageModel
{
    public interface IVariableDeclaration
    {
        System.Collections.Generic.List<object> Variables { get; }
    }
}
