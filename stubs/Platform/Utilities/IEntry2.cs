// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Utilities
{
    public interface IEntry2 : PELTELOR.ElreVia.Utilities.IEntry
    {
        PELTELOR.ElreVia.Composer.IEntrySpec Spec { get; }
    }
}
