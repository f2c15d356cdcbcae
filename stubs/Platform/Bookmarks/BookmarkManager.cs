// Stand-in for the platform's bookmark manager (a plug-in of the platform): the bookmarks of each
// object's text by position; setting or clearing one tells the editors.
using System;
using System.Collections.Generic;
using System.Linq;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.Bookmarks
{
    [SystemInterface("PELTELOR.ElreVia.Bookmarks.IBookmarkManager2")]
    public class BookmarkManager : IBookmarkManager2
    {
        class Bookmark : IBookmark
        {
            public int ProjectHandle;
            public Guid ObjectGuid;
            public long Position { get; set; }
        }

        readonly List<Bookmark> _bookmarks = new List<Bookmark>();

        public event EventHandler<BookmarkEventArgs> BookmarkCleared;

        public event EventHandler<BookmarkEventArgs> BookmarkSet;

        public object GetBookmark(int projectHandle, Guid objectGuid, long arg2)
        {
            return _bookmarks.FirstOrDefault(b => b.ProjectHandle == projectHandle && b.ObjectGuid == objectGuid && b.Position == arg2);
        }

        public IEnumerable<IBookmark> GetBookmarksFast(int projectHandle, Guid objectGuid)
        {
            return _bookmarks.Where(b => b.ProjectHandle == projectHandle && b.ObjectGuid == objectGuid).ToArray();
        }

        /// <summary>Sets a bookmark at the position, or clears the one that is there.</summary>
        public void ToggleBookmark(int projectHandle, Guid objectGuid, long position)
        {
            var bookmark = (Bookmark)GetBookmark(projectHandle, objectGuid, position);
            if (bookmark != null)
            {
                _bookmarks.Remove(bookmark);
                if (BookmarkCleared != null)
                    BookmarkCleared(this, new BookmarkEventArgs());
            }
            else
            {
                _bookmarks.Add(new Bookmark { ProjectHandle = projectHandle, ObjectGuid = objectGuid, Position = position });
                if (BookmarkSet != null)
                    BookmarkSet(this, new BookmarkEventArgs());
            }
        }
    }
}
