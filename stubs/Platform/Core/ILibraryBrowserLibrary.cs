// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public interface ILibraryBrowserLibrary
    {
        PELTELOR.ElreVia.Core.ILibraryBrowserNode[] Nodes { get; }

        string Name { get; }
    }
}
