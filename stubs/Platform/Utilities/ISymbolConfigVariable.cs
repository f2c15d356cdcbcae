// Stand-in for the platform (declared from what its callers use).
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.Utilities
{
    public interface ISymbolConfigVariable
    {
        SymbolAccess Access { get; }

        string Type { get; }

        SymbolAccess MaximalAccess { get; }

        string Name { get; }

        Operator VariableType { get; }
    }
}
