// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public enum PSChangeAction
    {
        Add,
        Modify,
        Remove,
        Move,
        Rename,
        Added,
        Removed,
        Changed,
        Insert,
        Delete,
        MetaDataChanged,
        ContentChanged,
        Moved,
        Renamed,
        Copied,
        Inserted,
        Modified
    }
}
