// Stand-in for the platform (declared from what its callers use).
using System.Collections.Generic;
using PELTELOR.ElreVia.Composer;

namespace PELTELOR.ElreVia.Utilities
{
    public interface IInsertDeclSpec
    {
        System.Collections.Generic.IList<PELTELOR.ElreVia.Composer.IEntrySpec> EntrySpecs { get; }

        string ParentSecPath { get; }
    }
}
