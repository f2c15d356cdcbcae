// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public interface IScriptComparisonResult : System.Collections.Generic.IEnumerable<PELTELOR.ElreVia.Core.Objects.IScriptComparedObject>
    {
    }
}
