// Stand-in for the platform (declared from what its callers use).

namespace PELTELOR.ElreVia.SFCObject
{
    public interface ISFCStep : ISFCElement
    {
        int ActionCount { get; }

        bool InitStep { get; set; }

        ISFCAttribute MinTime { get; }

        ISFCAttribute MainAction { get; }

        ISFCAttribute ExitAction { get; }

        ISFCAttribute EntryAction { get; }

        ISFCAttribute MaxTime { get; }

        ISFCActionAssociation GetActionAssociation(int idx);
    }
}
