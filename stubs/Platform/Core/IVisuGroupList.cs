// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public interface IVisuGroupList : System.Collections.Generic.IEnumerable<PELTELOR.ElreVia.Utilities.IVisuGroup>
    {
    }
}
