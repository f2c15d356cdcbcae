// Stand-in for the platform (declared from what its callers use).
using System;

namespace PELTELOR.ElreVia.Bookmarks
{
    public interface IBookmarkManager
    {
        object GetBookmark(int projectHandle, Guid objectGuid, long arg2);
    }
}
