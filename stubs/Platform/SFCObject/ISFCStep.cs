// Stand-in for the platform (declared from what its callers use).

namespace PELTELOR.ElreVia.SFCObject
{
    public interface ISFCStep : ISFCElement
    {
        int ActionCount { get; }

        object Name { get; set; }

        bool InitStep { get; set; }

        ISFCAttribute MinTime { get; }

        ISFCAttribute MainAction { get; }

        ISFCAttribute ExitAction { get; }

        ISFCAttribute EntryAction { get; }

        long Id { get; set; }

        ISFCAttribute MaxTime { get; }

        string VariableName { get; }

        ISFCActionAssociation GetActionAssociation(int idx);

        string GetVariableType(string stNamespace);
    }
}
