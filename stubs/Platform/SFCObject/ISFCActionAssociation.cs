// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.SFCObject
{
    public interface ISFCActionAssociation : PELTELOR.ElreVia.SFCObject.ISFCElement
    {
        PELTELOR.ElreVia.SFCObject.ISFCAttribute Name { get; }

        PELTELOR.ElreVia.SFCObject.ISFCAttribute Qualifier { get; }

        object Id { get; }

        string VariableName { get; }

        PELTELOR.ElreVia.SFCObject.ISymbol Symbol { get; }

        string GetVariableType(string stNamespace);
    }
}
