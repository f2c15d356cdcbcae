// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public interface IVisuMgmtCollection : System.Collections.Generic.IEnumerable<PELTELOR.ElreVia.Utilities.IVisuGroup>, PELTELOR.ElreVia.Core.IVisuGroupList
    {
        PELTELOR.ElreVia.Utilities.IVisuGroup[] GetAll();
    }
}
