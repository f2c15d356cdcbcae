// Stand-in for the platform (declared from what its callers use).
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.Core
{
    /// <summary>Provides the objects of a project from elsewhere than a project file.</summary>
    public interface IProjectSource : IDisposable
    {
        ProjectSourceFlags Flags { get; }

        bool HasUntakenObjects { get; }

        IEnumerable<IProjectSourceNode> RootObjects { get; }

        event EventHandler<ObjectTakeOverRequiredEventArgs> ObjectTakeOverRequired;

        bool PushOneUntakenObject();

        IProjectSourceNode this[Guid objectGuid] { get; }
    }
}
