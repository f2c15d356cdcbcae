// Stand-in for the platform (declared from what its callers use).
using System;
using PELTELOR.ElreVia.Core.Online;

namespace PELTELOR.ElreVia.Controls.Controls
{
    public class ObjectTreeTableNode
    {
        public ObjectTreeTableNode(IDeviceRightsObject obj, ITreeTableNode viewFiles)
        {
        }
        public IDeviceRightsObject Object { get; set; }

        public int ChildCount { get; set; }

        public object GetChild(int nIndex)
        {
            throw new NotImplementedException();
        }

        public ITreeTableNode GetActionNode()
        {
            throw new NotImplementedException();
        }
    }
}
