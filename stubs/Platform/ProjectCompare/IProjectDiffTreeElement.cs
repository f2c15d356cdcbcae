// Stand-in for the platform (declared from what its callers use).
using System.Collections;

namespace PELTELOR.ElreVia.ProjectCompare
{
    public interface IProjectDiffTreeElement
    {
        IEnumerable ChildNodes { get; }
    }
}
