// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Utilities
{
    public interface IDef : PELTELOR.ElreVia.Utilities.IEntry
    {
        object Value { get; }

        PELTELOR.ElreVia.Utilities.IDefSyn DefSyn { get; }

        PELTELOR.ElreVia.Utilities.IEntrySyn EntrySyn { get; }
    }
}
