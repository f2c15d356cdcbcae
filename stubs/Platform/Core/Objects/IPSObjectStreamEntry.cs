// Stand-in for the platform (declared from what its callers use).

namespace PELTELOR.ElreVia.Core.Objects
{
    public interface IPSObjectStreamEntry
    {
        object Object { get; }

        IMetaObject MetaObject { get; }

        bool IsRoot { get; }
    }
}
