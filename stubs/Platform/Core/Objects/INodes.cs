// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.Objects
{
    public interface INodes
    {
        System.Collections.Generic.IEnumerable<PELTELOR.ElreVia.Core.Objects.IProjectModelNode> Select(System.Action<object> arg0);

        System.Collections.Generic.IEnumerable<PELTELOR.ElreVia.Core.Objects.IPSNode> Where(System.Action<object> arg0);
    }
}
