// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public interface IManagedLibrary3 : PELTELOR.ElreVia.Utilities.IManagedLibrary2
    {
    }
}
