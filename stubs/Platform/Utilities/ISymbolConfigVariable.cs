// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Utilities
{
    public interface ISymbolConfigVariable
    {
        object? Access { get; }

        string Type { get; }

        object? MaximalAccess { get; }

        string Name { get; }

        PELTELOR.ElreVia.Core.LanguageModel.Operator VariableType { get; }
    }
}
