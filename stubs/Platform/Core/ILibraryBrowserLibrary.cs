// Stand-in for the platform (declared from what its callers use).

namespace PELTELOR.ElreVia.Core
{
    public interface ILibraryBrowserLibrary
    {
        ILibraryBrowserNode[] Nodes { get; }

        string Name { get; }
    }
}
