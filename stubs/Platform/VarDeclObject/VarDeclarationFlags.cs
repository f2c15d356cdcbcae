// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.VarDeclObject
{
    public enum VarDeclarationFlags
    {
        Retain,
        Persistent,
        None,
        VarNone,
        VarFinal,
        VarRetain,
        VarPersistent,
        Constant
    }
}
