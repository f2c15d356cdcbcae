// Stand-in for the platform (declared from what its callers use).

namespace PELTELOR.ElreVia.SFCObject
{
    public interface ISFCActionAssociation : ISFCElement
    {
        ISFCAttribute Name { get; }

        ISFCAttribute Qualifier { get; }

        object Id { get; }

        string VariableName { get; }

        ISymbol Symbol { get; }

        string GetVariableType(string stNamespace);
    }
}
