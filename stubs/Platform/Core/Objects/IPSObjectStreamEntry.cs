// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.Objects
{
    public interface IPSObjectStreamEntry
    {
        object Object { get; }

        PELTELOR.ElreVia.Core.Objects.IMetaObject MetaObject { get; }

        bool IsRoot { get; }
    }
}
