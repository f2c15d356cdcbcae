// Stand-in for the platform (declared from what its callers use).
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.Core
{
    public interface IProjectSourceNode
    {
        bool Accessed { get; }

        Guid ObjectGuid { get; }

        Guid ParentObjectGuid { get; }

        string Name { get; }

        IEnumerable<IProjectSourceNode> ChildNodes { get; }

        Type ObjectType { get; }

        void MarkAsTaken();

        IObject GetObject();
    }
}
