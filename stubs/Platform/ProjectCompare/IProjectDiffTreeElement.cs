// Stand-in for the platform (declared from what its callers use).
using System.Collections;

namespace PELTELOR.ElreVia.ProjectCompare
{
    public interface IProjectDiffTreeElement
    {
        System.Collections.Generic.IEnumerable<IProjectDiffTreeElement> ChildNodes { get; }

        DiffState DiffState { get; }

        System.Guid LeftObjectGuid { get; }

        System.Guid RightObjectGuid { get; }
    }
}
