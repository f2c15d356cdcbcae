// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public interface IVisu_InputChecks
    {
        char[] Get_pmax();

        char[] Get_pmin();
    }
}
