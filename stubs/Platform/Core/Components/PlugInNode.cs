// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.Components
{
    public class PlugInNode
    {
        public PlugInNode(PELTELOR.ElreVia.Controls.Controls.AbstractTreeTableModel arg0, System.Guid plugInGuid, System.Collections.Generic.IEnumerable<System.Version> versions)
        {
        }
        public int ChildCount { get; set; }

        public System.Guid PlugInGuid { get; set; }

        public void RemoveVersionNode(int nIndex2)
        {
            throw new System.NotImplementedException();
        }

        public object GetChild(int i)
        {
            throw new System.NotImplementedException();
        }

        public void AddVersionNode(object versionNode)
        {
            throw new System.NotImplementedException();
        }
    }
}
