// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public interface IProfilingInfoNode
    {
        bool Active { get; set; }

        bool Coverage { get; set; }

        string Name { get; }

        System.Collections.Generic.IEnumerable<PELTELOR.ElreVia.Core.IProfilingInfoNode> Children { get; }
    }
}
