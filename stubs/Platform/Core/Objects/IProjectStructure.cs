// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.Objects
{
    public interface IProjectStructure
    {
        event System.EventHandler<PELTELOR.ElreVia.Core.Objects.PSChangedEventArgs> Changed;

        int ProjectHandle { get; }

        PELTELOR.ElreVia.Core.Objects.IPSNode FindNode(System.Guid objectGuid, bool arg1);

        void RemoveNodes(PELTELOR.ElreVia.Core.Objects.IPSNode[] psNodes);

        PELTELOR.ElreVia.Core.Objects.INodes GetNodes();

        void PasteFromStream(System.IO.Stream stream, System.Guid gUID_BINARYARCHIVEREADER, object arg2, object arg3, System.Action<object, object> arg4);

        void CopyToStream(PELTELOR.ElreVia.Core.Objects.IPSNode[] psNodes, System.IO.Stream stream, bool recursive);
    }
}
