// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public interface IProjectSourceNode
    {
        bool Accessed { get; }

        System.Guid ObjectGuid { get; }

        System.Collections.Generic.IEnumerable<PELTELOR.ElreVia.Core.IProjectSourceNode> ChildNodes { get; }

        object ObjectType { get; }

        void MarkAsTaken();

        PELTELOR.ElreVia.Core.Objects.IObject GetObject();
    }
}
