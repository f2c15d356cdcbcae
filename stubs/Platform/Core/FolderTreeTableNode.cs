// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public class FolderTreeTableNode
    {
        public FolderTreeTableNode(object runtimeObjects)
        {
        }
        public void SetChildNodes(PELTELOR.ElreVia.Controls.Controls.ITreeTableNode[] arg0)
        {
            throw new System.NotImplementedException();
        }
    }
}
