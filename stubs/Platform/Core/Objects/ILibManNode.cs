// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.Objects
{
    public interface ILibManNode
    {
        long Id { get; }

        PELTELOR.ElreVia.Core.Objects.ILibManNode ParentNode { get; }

        System.Collections.Generic.IEnumerable<PELTELOR.ElreVia.Core.Objects.ILibManNode> ChildNodes { get; }

        PELTELOR.ElreVia.LibManObject.IManagedLibrary ManagedLibrary { get; }

        object RecursionNode { get; }
    }
}
