// Stand-in for the platform (declared from what its callers use).
using PELTELOR.ElreVia.NWLObject;
using PELTELOR.ElreVia.STObject;

namespace PELTELOR.ElreVia.Core.Objects
{
    /// <summary>An ST text embedded in a network (a box that executes ST).</summary>
    public interface ISTSnippet : INWLItem
    {
        ISTImplementationObject Snippet { get; set; }
    }
}
