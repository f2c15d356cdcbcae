// Stand-in for the platform (declared from what its callers use).
using System;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.Core.Objects
{
    public interface IProjectModelNode
    {
        Guid ObjectGuid { get; }

        IProjectModelNode ParentNode { get; }

        int ProjectHandle { get; }

        string Name { get; }

        ISVNode SVNode { get; }

        IEnumerable<IProjectModelNode> GetChildNodes();

        void Rename(string newName);
    }
}
