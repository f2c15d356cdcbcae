// Stand-in for the platform (declared from what its callers use).
using System;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.LibManObject;

namespace PELTELOR.ElreVia.Controls
{
    public class RepositoryModel : AbstractTreeTableModel
    {
        public RepositoryModel()
        {
        }
        public void MoveDown(IManagedLibraryRepository repos)
        {
            throw new NotImplementedException();
        }

        public void MoveUp(IManagedLibraryRepository repos)
        {
            throw new NotImplementedException();
        }

        public void Modify(IManagedLibraryRepository selectedRepository, string reposLocation, string reposName, bool bCopySettings)
        {
            throw new NotImplementedException();
        }

        public void Remove(IManagedLibraryRepository selectedRepository, bool arg1)
        {
            throw new NotImplementedException();
        }

        public ITreeTableNode Add(string reposLocation, string reposName, IManagedLibraryRepository selectedRepository)
        {
            throw new NotImplementedException();
        }

        public ITreeTableNode GetRepositoryNode(IManagedLibraryRepository value)
        {
            throw new NotImplementedException();
        }

        public bool CanMoveDown(IManagedLibraryRepository repos)
        {
            throw new NotImplementedException();
        }

        public bool CanMoveUp(IManagedLibraryRepository repos)
        {
            throw new NotImplementedException();
        }
    }
}
