// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Bookmarks
{
    public interface IBookmarkManager
    {
        object GetBookmark(int projectHandle, System.Guid objectGuid, long arg2);
    }
}
