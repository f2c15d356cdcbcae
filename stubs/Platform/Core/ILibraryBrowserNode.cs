// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public interface ILibraryBrowserNode
    {
        PELTELOR.ElreVia.Core.ILibraryBrowserNode[] Nodes { get; }

        string Comment { get; }

        string Name { get; }

        bool ProvidesLanguageModel { get; }

        bool IsHidden { get; }

        PELTELOR.ElreVia.Core.ILibraryBrowserNode Parent { get; }

        object[] EmbeddedTypeGuids { get; }

        System.Guid TypeGuid { get; }

        System.Guid ObjectGuid { get; }
    }
}
