// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public interface ICompileContext14 : PELTELOR.ElreVia.Utilities.ICompileContext13
    {
    }
}
