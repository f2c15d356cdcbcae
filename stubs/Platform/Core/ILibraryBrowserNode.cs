// Stand-in for the platform (declared from what its callers use).
using System;

namespace PELTELOR.ElreVia.Core
{
    public interface ILibraryBrowserNode
    {
        ILibraryBrowserNode[] Nodes { get; }

        string Comment { get; }

        string Name { get; }

        bool ProvidesLanguageModel { get; }

        bool IsHidden { get; }

        ILibraryBrowserNode Parent { get; }

        Guid[] EmbeddedTypeGuids { get; }

        Guid TypeGuid { get; }

        Guid ObjectGuid { get; }
    }
}
