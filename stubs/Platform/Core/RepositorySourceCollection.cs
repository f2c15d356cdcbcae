// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public class RepositorySourceCollection
    {
        public static PELTELOR.ElreVia.Core.RepositorySourceCollection SourcesWithSystemRepository { get; set; }

        public RepositorySourceCollection()
        {
        }
        public event System.EventHandler<PELTELOR.ElreVia.Core.RepositorySourceMovedEventArgs> RepositorySourceMoved;

        public event System.EventHandler<PELTELOR.ElreVia.Core.RepositorySourceMovingEventArgs> RepositorySourceMoving;

        public event System.EventHandler<PELTELOR.ElreVia.Core.RepositorySourceEventArgs> RepositorySourceRemoved;

        public event System.EventHandler<PELTELOR.ElreVia.Core.RepositorySourceRemovingEventArgs> RepositorySourceRemoving;

        public event System.EventHandler<PELTELOR.ElreVia.Core.RepositorySourceEventArgs> RepositorySourceAdded;

        public event System.EventHandler<PELTELOR.ElreVia.Core.RepositorySourceAddingEventArgs> RepositorySourceAdding;

        public int Count { get; set; }

        public object IndexOf(object containingSource)
        {
            throw new System.NotImplementedException();
        }

        public void AssureSystemRepository()
        {
            throw new System.NotImplementedException();
        }
    }
}
