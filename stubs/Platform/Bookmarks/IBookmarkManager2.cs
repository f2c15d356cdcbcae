// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Bookmarks
{
    public interface IBookmarkManager2 : PELTELOR.ElreVia.Bookmarks.IBookmarkManager
    {
        event System.EventHandler<PELTELOR.ElreVia.Utilities.BookmarkEventArgs> BookmarkCleared;

        event System.EventHandler<PELTELOR.ElreVia.Utilities.BookmarkEventArgs> BookmarkSet;

        System.Collections.IEnumerable GetBookmarksFast(int projectHandle, System.Guid objectGuid);
    }
}
