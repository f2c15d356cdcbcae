// Stand-in for the platform (declared from what its callers use).
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.Utilities
{
    public interface ISymbolConfigVariable
    {
        object? Access { get; }

        string Type { get; }

        object? MaximalAccess { get; }

        string Name { get; }

        Operator VariableType { get; }
    }
}
