// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Composer
{
    public interface ISecSpec : PELTELOR.ElreVia.Composer.IEntrySpec
    {
        System.Collections.Generic.IList<PELTELOR.ElreVia.Composer.IEntrySpec> EntrySpecs { get; }

        string Name { get; }

        bool HasTarget { get; }

        bool Check(PELTELOR.ElreVia.Utilities.IAnalyzerArgs args, PELTELOR.ElreVia.Utilities.IMDecl mdcl, PELTELOR.ElreVia.Utilities.IMDecl mdclFull, PELTELOR.ElreVia.Utilities.ISec sec, PELTELOR.ElreVia.Utilities.ISec secFull);
    }
}
