// Stand-in for the platform (declared from what its callers use).
using System;
using PELTELOR.ElreVia.Controls.Controls;

namespace PELTELOR.ElreVia.Core
{
    public class FolderTreeTableNode
    {
        public FolderTreeTableNode(object runtimeObjects)
        {
        }
        public void SetChildNodes(ITreeTableNode[] arg0)
        {
            throw new NotImplementedException();
        }
    }
}
