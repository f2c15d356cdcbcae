// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.SFCObject
{
    public interface ISFCStep : PELTELOR.ElreVia.SFCObject.ISFCElement
    {
        int ActionCount { get; }

        object Name { get; set; }

        bool InitStep { get; set; }

        PELTELOR.ElreVia.SFCObject.ISFCAttribute MinTime { get; }

        PELTELOR.ElreVia.SFCObject.ISFCAttribute MainAction { get; }

        PELTELOR.ElreVia.SFCObject.ISFCAttribute ExitAction { get; }

        PELTELOR.ElreVia.SFCObject.ISFCAttribute EntryAction { get; }

        long Id { get; set; }

        PELTELOR.ElreVia.SFCObject.ISFCAttribute MaxTime { get; }

        string VariableName { get; }

        PELTELOR.ElreVia.SFCObject.ISFCActionAssociation GetActionAssociation(int idx);

        string GetVariableType(string stNamespace);
    }
}
