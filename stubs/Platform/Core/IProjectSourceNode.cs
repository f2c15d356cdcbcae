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

        IEnumerable<IProjectSourceNode> ChildNodes { get; }

        object ObjectType { get; }

        void MarkAsTaken();

        IObject GetObject();
    }
}
