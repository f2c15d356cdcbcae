// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.Objects
{
    public interface IProjectModelNode
    {
        System.Guid ObjectGuid { get; }

        PELTELOR.ElreVia.Core.Objects.IProjectModelNode ParentNode { get; }

        int ProjectHandle { get; }

        string Name { get; }

        PELTELOR.ElreVia.Core.Objects.ISVNode SVNode { get; }

        System.Collections.Generic.IEnumerable<PELTELOR.ElreVia.Core.Objects.IProjectModelNode> GetChildNodes();

        void Rename(string newName);
    }
}
