// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Utilities
{
    public interface ISec
    {
        PELTELOR.ElreVia.Utilities.ISecSyn SecSyn { get; }

        System.Collections.Generic.IEnumerable<PELTELOR.ElreVia.Utilities.IEntry> Entries { get; }

        PELTELOR.ElreVia.Utilities.IEntrySyn EntrySyn { get; }

        object GetDefVal<T>(string arg0);
    }
}
