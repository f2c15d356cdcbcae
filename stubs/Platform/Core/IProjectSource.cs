// Stand-in for the platform (declared from what its callers use).
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.Core
{
    public interface IProjectSource
    {
        IFlags Flags { get; }

        bool HasUntakenObjects { get; }

        IEnumerable<IProjectSourceNode> RootObjects { get; }

        event EventHandler<ObjectTakeOverRequiredEventArgs> ObjectTakeOverRequired;

        void Dispose();

        bool PushOneUntakenObject();

        object this[Guid orphanGuid] { get; }
    }
}
