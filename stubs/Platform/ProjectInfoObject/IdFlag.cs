// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.ProjectInfoObject
{
    public enum IdFlag
    {
        Var,
        Signature
    }
}
