// Stand-in for the platform (declared from what its callers use).
using System;
using PELTELOR.ElreVia.Controls.Controls;

namespace PELTELOR.ElreVia.Core.Objects
{
    public class ObjectNodeEventArgs : EventArgs
    {
        public ObjectNodeEventArgs(ITreeTableNode2 objectNode)
        {
        }
    }
}
