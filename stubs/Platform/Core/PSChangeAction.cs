// Stand-in for the platform (declared from what its callers use).

namespace PELTELOR.ElreVia.Core
{
    /// <summary>What happened to a node of the project structure. The parts name each kind in more than one way.</summary>
    public enum PSChangeAction
    {
        Add,
        Added = Add,
        Insert = Add,
        Inserted = Add,
        Remove,
        Removed = Remove,
        Delete = Remove,
        Modify,
        Modified = Modify,
        Changed = Modify,
        ContentChanged = Modify,
        Move,
        Moved = Move,
        Rename,
        Renamed = Rename,
        MetaDataChanged,
        Copied,
    }
}
