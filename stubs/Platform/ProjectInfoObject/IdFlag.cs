// Stand-in for the platform (declared from what its callers use): the kind bits of an identifier,
// with the values of the core's IdentifierInfoFlags.
namespace PELTELOR.ElreVia.ProjectInfoObject
{
    [System.Flags]
    public enum IdFlag
    {
        Var = 1,
        Signature = 2
    }
}
