// The repository sources of the visual
// element repository, in the order of their priority; the first is the system repository (an
// internal source in the folder "VisualElementRepository" beside the program's assemblies).
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using PELTELOR.ElreVia.Core;

namespace PELTELOR.ElreVia.VisualElemRepository
{
    /// <summary>
    /// The list order is the priority. Add, remove and move each raise a cancelable event before
    /// the change and a notifying event after it, while AddLoaded and AssureSystemRepository change
    /// the list without events.
    /// </summary>
    public class RepositorySourceCollection : IRepositorySourceCollection
    {
        /// <summary>
        /// The name of the source that AssureSystemRepository creates. Since names must be unique,
        /// AddRepositorySource rejects this name in any case once the system source exists.
        /// </summary>
        internal const string SYSTEM_REPOSITORY_NAME = "System";

        private readonly List<RepositorySource> _sources = new List<RepositorySource>();

        public RepositorySourceCollection()
        {
        }

        /// <summary>A new collection holding only the system repository.</summary>
        public static RepositorySourceCollection SourcesWithSystemRepository
        {
            get
            {
                // Each read builds a new collection, so two reads give two independent
                // collections.
                RepositorySourceCollection coll = new RepositorySourceCollection();
                coll.AssureSystemRepository();
                return coll;
            }
        }

        /// <summary>The folder of the system repository (created when missing).</summary>
        internal static string SystemRepositoryFolder
        {
            get
            {
                // The code base, not the location: under shadow copying (052) the location is the copy.
                string stFolder = Path.Combine(Path.GetDirectoryName(new Uri(typeof(RepositorySourceCollection).Assembly.CodeBase).LocalPath), "VisualElementRepository");
                // This runs on every read and does nothing when the folder exists. If creation
                // fails, it throws instead of returning the path.
                Directory.CreateDirectory(stFolder);
                return stFolder;
            }
        }

        public event EventHandler<RepositorySourceMovedEventArgs> RepositorySourceMoved;

        /// <summary>
        /// Handlers of the Moving, Removing and Adding events may set CancelException on their
        /// arguments. The collection then throws that exception and leaves the list unchanged.
        /// </summary>
        public event EventHandler<RepositorySourceMovingEventArgs> RepositorySourceMoving;

        public event EventHandler<RepositorySourceEventArgs> RepositorySourceRemoved;

        public event EventHandler<RepositorySourceRemovingEventArgs> RepositorySourceRemoving;

        public event EventHandler<RepositorySourceEventArgs> RepositorySourceAdded;

        public event EventHandler<RepositorySourceAddingEventArgs> RepositorySourceAdding;

        public int Count
        {
            get { return _sources.Count; }
        }

        public IRepositorySource this[int nIndex]
        {
            get { return _sources[nIndex]; }
        }

        /// <summary>
        /// A source of another IRepositorySource type becomes null through the cast and gives -1.
        /// </summary>
        public int IndexOf(IRepositorySource src)
        {
            return _sources.IndexOf(src as RepositorySource);
        }

        /// <summary>Puts the system repository first when the collection has no internal source.</summary>
        public void AssureSystemRepository()
        {
            // Any internal source counts, whatever its name or position. A collection that already
            // has one is left as it is.
            if (_sources.Exists(src => src.Internal))
                return;
            RepositorySource system = new RepositorySource(SYSTEM_REPOSITORY_NAME);
            system.RootFolder = SystemRepositoryFolder;
            system.Internal = true;
            // Inserted at index 0 so the system repository has first priority.
            _sources.Insert(0, system);
        }

        /// <summary>Adds a source read back from the options, without events.</summary>
        internal void AddLoaded(RepositorySource src)
        {
            // There is no name check and no event here. The order of these calls sets the priority
            // order.
            _sources.Add(src);
        }

        public void AddRepositorySource(string stName, string stRootFolder, bool bInternal)
        {
            if (stName == null)
                throw new ArgumentNullException("stName");
            if (stRootFolder == null)
                throw new ArgumentNullException("stRootFolder");
            // Names are compared ignoring case, so "System" and "system" clash. The system
            // repository takes part in the check too.
            foreach (RepositorySource existing in _sources)
            {
                if (string.Equals(existing.Name, stName, StringComparison.OrdinalIgnoreCase))
                    throw new ArgumentException("A repository source of this name exists already", "stName");
            }

            RepositorySource src = new RepositorySource(stName);
            src.RootFolder = stRootFolder;
            src.Internal = bInternal;

            RepositorySourceAddingEventArgs adding = new RepositorySourceAddingEventArgs(stName, stRootFolder);
            // Handlers run before the list changes, so a cancelled add leaves no trace, and no
            // Added event follows.
            if (RepositorySourceAdding != null)
                RepositorySourceAdding(this, adding);
            if (adding.CancelException != null)
                throw adding.CancelException;

            // A new source is appended, so it has the lowest priority until it is moved.
            _sources.Add(src);

            if (RepositorySourceAdded != null)
                RepositorySourceAdded(this, new RepositorySourceEventArgs(src));
        }

        /// <summary>Removes the source; with bDestroy its folder's contents are deleted too. The
        /// system repository stays.</summary>
        public void RemoveRepositorySource(IRepositorySource src, bool bDestroy)
        {
            RepositorySource source = src as RepositorySource;
            if (source == null || !_sources.Contains(source))
                throw new ArgumentException("not a source of this collection", "src");
            // Internal sources, the system repository among them, cannot be removed. This is
            // checked before any event is raised.
            if (source.Internal)
                throw new VisualElementNoEditInternalRepository();

            RepositorySourceRemovingEventArgs removing = new RepositorySourceRemovingEventArgs(source);
            if (RepositorySourceRemoving != null)
                RepositorySourceRemoving(this, removing);
            if (removing.CancelException != null)
                throw removing.CancelException;

            // Destroy runs before the source leaves the list. If it throws, the source stays in
            // the list and no Removed event is raised.
            if (bDestroy)
                source.Destroy();
            _sources.Remove(source);

            // Handlers of the Removed event get a source that is already out of the collection.
            if (RepositorySourceRemoved != null)
                RepositorySourceRemoved(this, new RepositorySourceEventArgs(source));
        }

        public void MoveRepositorySource(IRepositorySource src, int nIndex)
        {
            RepositorySource source = src as RepositorySource;
            // A null or foreign source gives -1 and leads to the argument exception below.
            int nOldIndex = _sources.IndexOf(source);
            if (nOldIndex < 0)
                throw new ArgumentException("not a source of this collection", "src");
            // nIndex is the final position, from 0 to Count-1. Example: in [A, B, C], moving A to
            // 2 removes it, leaving B, C, then inserts it at 2, giving B, C, A.
            if (nIndex < 0 || nIndex >= _sources.Count)
                throw new ArgumentOutOfRangeException("nIndex");
            // Moving a source to its current index raises no events.
            if (nOldIndex == nIndex)
                return;

            RepositorySourceMovingEventArgs moving = new RepositorySourceMovingEventArgs(source, nOldIndex, nIndex);
            if (RepositorySourceMoving != null)
                RepositorySourceMoving(this, moving);
            if (moving.CancelException != null)
                throw moving.CancelException;

            _sources.RemoveAt(nOldIndex);
            _sources.Insert(nIndex, source);

            if (RepositorySourceMoved != null)
                RepositorySourceMoved(this, new RepositorySourceMovedEventArgs(source, nOldIndex, nIndex));
        }

        public IEnumerator<IRepositorySource> GetEnumerator()
        {
            // ConvertAll copies the list, so the collection can change during enumeration without
            // breaking the loop; the loop still sees the old order.
            return _sources.ConvertAll(src => (IRepositorySource)src).GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            // Non-generic enumeration goes through the same copy.
            return GetEnumerator();
        }
    }
}
