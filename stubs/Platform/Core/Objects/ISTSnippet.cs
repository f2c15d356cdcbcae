// Stand-in for the platform (declared from what its callers use).
using PELTELOR.ElreVia.STObject;

namespace PELTELOR.ElreVia.Core.Objects
{
    public interface ISTSnippet
    {
        ISTImplementationObject Snippet { get; set; }

        object Id { get; }
    }
}
