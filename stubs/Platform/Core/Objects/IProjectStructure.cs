// Stand-in for the platform (declared from what its callers use).
using System;
using System.IO;

namespace PELTELOR.ElreVia.Core.Objects
{
    public interface IProjectStructure
    {
        event EventHandler<PSChangedEventArgs> Changed;

        int ProjectHandle { get; }

        IPSNode FindNode(Guid objectGuid, bool arg1);

        void RemoveNodes(IPSNode[] psNodes);

        IPSNode[] GetNodes();

        void PasteFromStream(Stream stream, Guid gUID_BINARYARCHIVEREADER, object arg2, object arg3, Action<object, object> arg4);

        void CopyToStream(IPSNode[] psNodes, Stream stream, bool recursive);
    }
}
