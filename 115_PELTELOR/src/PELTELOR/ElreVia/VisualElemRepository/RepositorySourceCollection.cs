// Part 115's own class, missing from the first commit (declared from what its callers use).
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core;
using System;

namespace PELTELOR.ElreVia.VisualElemRepository
{
    public class RepositorySourceCollection
    {
        public static RepositorySourceCollection SourcesWithSystemRepository { get; set; }

        public RepositorySourceCollection()
        {
        }
        public event EventHandler<RepositorySourceMovedEventArgs> RepositorySourceMoved;

        public event EventHandler<RepositorySourceMovingEventArgs> RepositorySourceMoving;

        public event EventHandler<RepositorySourceEventArgs> RepositorySourceRemoved;

        public event EventHandler<RepositorySourceRemovingEventArgs> RepositorySourceRemoving;

        public event EventHandler<RepositorySourceEventArgs> RepositorySourceAdded;

        public event EventHandler<RepositorySourceAddingEventArgs> RepositorySourceAdding;

        public int Count { get; set; }

        public object IndexOf(object containingSource)
        {
            throw new NotImplementedException();
        }

        public void AssureSystemRepository()
        {
            throw new NotImplementedException();
        }
    }
}
