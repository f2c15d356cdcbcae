// Stand-in for the platform (declared from what its callers use).
using System;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.Core.Objects
{
    public interface IPSNode
    {
        Guid ObjectGuid { get; }

        IPSNode ParentNode { get; }

        bool IsFolder { get; }

        int ProjectHandle { get; }

        Type ObjectType { get; }

        string GetName(bool arg0);

        IObject GetObject(bool arg0);

        IPSNode AddNode(Guid pouGuid, object pouObject, string pouName, int iDutObject);

        IEnumerable<IPSNode> GetAllNodes();

        IPSNode[] GetNodes();

        void Rename(string name);

        void Move(IPSNode folderDestination, int arg1);
    }
}
