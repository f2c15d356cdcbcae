// Stand-in for the platform (declared from what its callers use).
using System;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.Core.Objects
{
    /// <summary>A node of the project structure: an object in the tree of all objects, folders included.</summary>
    public interface IPSNode
    {
        int ProjectHandle { get; }

        Guid ObjectGuid { get; }

        Type ObjectType { get; }

        bool IsFolder { get; }

        /// <summary>The parent node, or null at the top level.</summary>
        IPSNode ParentNode { get; }

        string GetName(bool bLoadObject);

        IObject GetObject(bool bToModify);

        IPSNode[] GetNodes();

        /// <summary>All nodes below this one.</summary>
        IEnumerable<IPSNode> GetAllNodes();

        IPSNode AddNode(Guid objectGuid, IObject obj, string stName, int nIndex);

        void Rename(string stNewName);

        void Move(IPSNode newParent, int nIndex);
    }
}
