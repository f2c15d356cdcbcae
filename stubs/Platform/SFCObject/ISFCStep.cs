// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.SFCObject
{
    public interface ISFCStep : ISFCContainer
    {
        int ActionCount { get; }

        bool InitStep { get; set; }

        ISFCAttribute MinTime { get; }

        ISFCAttribute MaxTime { get; }

        ISFCAttribute MainAction { get; }

        ISFCAttribute EntryAction { get; }

        ISFCAttribute ExitAction { get; }

        ISFCActionAssociation GetActionAssociation(int idx);

        void InsertActionAssociation(int idx, ISFCActionAssociation aa);

        void AppendActionAssociation(ISFCActionAssociation aa);

        void RemoveActionAssociation(int idx);
    }
}
