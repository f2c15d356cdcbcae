// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Utilities
{
    public interface IInsertDeclSpec
    {
        System.Collections.Generic.IEnumerable<PELTELOR.ElreVia.Composer.IEntrySpec> EntrySpecs { get; }

        object ParentSecPath { get; }
    }
}
