// Stand-in for the platform (declared from what its callers use): the check of a module
// declaration that a declaration specification runs.
namespace PELTELOR.ElreVia.Utilities
{
    public delegate bool CheckDecl(IAnalyzerArgs args, IMDecl mdcl, IMDecl mdclFull);
}
