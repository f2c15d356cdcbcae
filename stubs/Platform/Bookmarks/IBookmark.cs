// Stand-in for the platform's bookmark manager: one bookmark, at a position of an object's text.
namespace PELTELOR.ElreVia.Bookmarks
{
    public interface IBookmark
    {
        long Position { get; }
    }
}
