// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public class PropertyControl : System.Windows.Forms.Control
    {
        public PropertyControl()
        {
        }
        public string SortByCategory { get; set; }

        public bool ShowExpert { get; set; }

        public int[] ColumnWidths { get; set; }

        public bool SortByType { get; set; }

        public bool SortAscending { get; set; }

        public PELTELOR.ElreVia.Core.Views.IView PropertyModelProvider { get; set; }

        public string Name { get; set; }

        public PELTELOR.ElreVia.Core.IBounds Bounds { get; set; }

        public event System.EventHandler SizeChanged;

        public event System.EventHandler ColumnWidthsChanged;

        public PELTELOR.ElreVia.Controls.Controls.IPropertyNode[] GetSelectedNodes()
        {
            throw new System.NotImplementedException();
        }

        public void SelectAll()
        {
            throw new System.NotImplementedException();
        }

        public int GetNodeCount()
        {
            throw new System.NotImplementedException();
        }

        public long GetEditPositionOffset(PELTELOR.ElreVia.PropertyView.IPropertyViewNode node, int nIndex)
        {
            throw new System.NotImplementedException();
        }

        public void SetEditPositionOffset(PELTELOR.ElreVia.PropertyView.IPropertyViewNode node, int nIndex, long lPositionOffset, bool bCancelEdit)
        {
            throw new System.NotImplementedException();
        }

        public void ChangeSelection(PELTELOR.ElreVia.Controls.Controls.IPropertyNode[] inodes)
        {
            throw new System.NotImplementedException();
        }

        public void UpdateModel()
        {
            throw new System.NotImplementedException();
        }
    }
}
