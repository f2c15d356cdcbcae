// Stand-in for the platform (declared from what its callers use).
using System;
using System.Collections;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.Bookmarks
{
    public interface IBookmarkManager2 : IBookmarkManager
    {
        event EventHandler<BookmarkEventArgs> BookmarkCleared;

        event EventHandler<BookmarkEventArgs> BookmarkSet;

        System.Collections.Generic.IEnumerable<IBookmark> GetBookmarksFast(int projectHandle, Guid objectGuid);
    }
}
