// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Controls
{
    public class RepositoryModel : PELTELOR.ElreVia.Controls.Controls.AbstractTreeTableModel
    {
        public RepositoryModel()
        {
        }
        public void MoveDown(PELTELOR.ElreVia.LibManObject.IManagedLibraryRepository repos)
        {
            throw new System.NotImplementedException();
        }

        public void MoveUp(PELTELOR.ElreVia.LibManObject.IManagedLibraryRepository repos)
        {
            throw new System.NotImplementedException();
        }

        public void Modify(PELTELOR.ElreVia.LibManObject.IManagedLibraryRepository selectedRepository, string reposLocation, string reposName, bool bCopySettings)
        {
            throw new System.NotImplementedException();
        }

        public void Remove(PELTELOR.ElreVia.LibManObject.IManagedLibraryRepository selectedRepository, bool arg1)
        {
            throw new System.NotImplementedException();
        }

        public PELTELOR.ElreVia.Controls.Controls.ITreeTableNode Add(string reposLocation, string reposName, PELTELOR.ElreVia.LibManObject.IManagedLibraryRepository selectedRepository)
        {
            throw new System.NotImplementedException();
        }

        public PELTELOR.ElreVia.Controls.Controls.ITreeTableNode GetRepositoryNode(PELTELOR.ElreVia.LibManObject.IManagedLibraryRepository value)
        {
            throw new System.NotImplementedException();
        }

        public bool CanMoveDown(PELTELOR.ElreVia.LibManObject.IManagedLibraryRepository repos)
        {
            throw new System.NotImplementedException();
        }

        public bool CanMoveUp(PELTELOR.ElreVia.LibManObject.IManagedLibraryRepository repos)
        {
            throw new System.NotImplementedException();
        }
    }
}
