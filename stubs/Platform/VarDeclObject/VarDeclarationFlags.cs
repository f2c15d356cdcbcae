// Stand-in for the platform (declared from what its callers use). The Var* names are the same flags
// under the names other callers use (a constant is "final").
namespace PELTELOR.ElreVia.VarDeclObject
{
    [System.Flags]
    public enum VarDeclarationFlags
    {
        None = 0,
        Constant = 1,
        Retain = 2,
        Persistent = 4,
        VarNone = None,
        VarFinal = Constant,
        VarRetain = Retain,
        VarPersistent = Persistent
    }
}
