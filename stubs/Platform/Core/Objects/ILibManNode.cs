// Stand-in for the platform (declared from what its callers use).
using System.Collections.Generic;
using PELTELOR.ElreVia.LibManObject;

namespace PELTELOR.ElreVia.Core.Objects
{
    public interface ILibManNode
    {
        long Id { get; }

        ILibManNode ParentNode { get; }

        IEnumerable<ILibManNode> ChildNodes { get; }

        IManagedLibrary ManagedLibrary { get; }

        ILibManNode RecursionNode { get; }
    }
}
