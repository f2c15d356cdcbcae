// Stand-in for the platform (declared from what its callers use): the check of a section of a
// module declaration that a section specification runs.
namespace PELTELOR.ElreVia.Utilities
{
    public delegate bool SectionChecker(IAnalyzerArgs args, IMDecl mdcl, IMDecl mdclFull, ISec sec, ISec secFull);
}
