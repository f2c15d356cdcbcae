// Stand-in for the platform (declared from what its callers use).
using System.Collections.Generic;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.Composer
{
    public interface ISecSpec : IEntrySpec
    {
        IList<IEntrySpec> EntrySpecs { get; }

        bool HasTarget { get; }

        bool Check(IAnalyzerArgs args, IMDecl mdcl, IMDecl mdclFull, ISec sec, ISec secFull);
    }
}
