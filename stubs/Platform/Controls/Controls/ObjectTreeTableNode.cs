// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Controls.Controls
{
    public class ObjectTreeTableNode
    {
        public ObjectTreeTableNode(PELTELOR.ElreVia.Core.Online.IDeviceRightsObject obj, PELTELOR.ElreVia.Controls.Controls.ITreeTableNode viewFiles)
        {
        }
        public PELTELOR.ElreVia.Core.Online.IDeviceRightsObject Object { get; set; }

        public int ChildCount { get; set; }

        public object GetChild(int nIndex)
        {
            throw new System.NotImplementedException();
        }

        public PELTELOR.ElreVia.Controls.Controls.ITreeTableNode GetActionNode()
        {
            throw new System.NotImplementedException();
        }
    }
}
