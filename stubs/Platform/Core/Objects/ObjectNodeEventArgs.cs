// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.Objects
{
    public class ObjectNodeEventArgs : System.EventArgs
    {
        public ObjectNodeEventArgs(PELTELOR.ElreVia.Controls.Controls.ITreeTableNode2 objectNode)
        {
        }
    }
}
