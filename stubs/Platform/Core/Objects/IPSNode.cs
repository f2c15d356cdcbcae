// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.Objects
{
    public interface IPSNode
    {
        System.Guid ObjectGuid { get; }

        PELTELOR.ElreVia.Core.Objects.IPSNode ParentNode { get; }

        bool IsFolder { get; }

        int ProjectHandle { get; }

        System.Type ObjectType { get; }

        string GetName(bool arg0);

        PELTELOR.ElreVia.Core.Objects.IObject GetObject(bool arg0);

        PELTELOR.ElreVia.Core.Objects.IPSNode AddNode(System.Guid pouGuid, object pouObject, string pouName, int iDutObject);

        System.Collections.Generic.IEnumerable<PELTELOR.ElreVia.Core.Objects.IPSNode> GetAllNodes();

        PELTELOR.ElreVia.Core.Objects.IPSNode[] GetNodes();

        void Rename(string name);

        void Move(PELTELOR.ElreVia.Core.Objects.IPSNode folderDestination, int arg1);
    }
}
