// Stand-in for the platform (declared from what its callers use).

namespace PELTELOR.ElreVia.Utilities
{
    public interface IEntry
    {
        IEntrySyn EntrySyn { get; }
    }
}
