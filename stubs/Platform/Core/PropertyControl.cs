// Stand-in for the platform (declared from what its callers use).
using System;
using System.Windows.Forms;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.PropertyView;

namespace PELTELOR.ElreVia.Core
{
    public class PropertyControl : Control
    {
        public PropertyControl()
        {
        }
        public string SortByCategory { get; set; }

        public bool ShowExpert { get; set; }

        public int[] ColumnWidths { get; set; }

        public bool SortByType { get; set; }

        public bool SortAscending { get; set; }

        public IPropertyModelProvider PropertyModelProvider { get; set; }

        public string Name { get; set; }

        public IBounds Bounds { get; set; }

        public event EventHandler SizeChanged;

        public event EventHandler ColumnWidthsChanged;

        public IPropertyNode[] GetSelectedNodes()
        {
            throw new NotImplementedException();
        }

        public void SelectAll()
        {
            throw new NotImplementedException();
        }

        public int GetNodeCount()
        {
            throw new NotImplementedException();
        }

        public long GetEditPositionOffset(IPropertyViewNode node, int nIndex)
        {
            throw new NotImplementedException();
        }

        public void SetEditPositionOffset(IPropertyViewNode node, int nIndex, long lPositionOffset, bool bCancelEdit)
        {
            throw new NotImplementedException();
        }

        public void ChangeSelection(IPropertyNode[] inodes)
        {
            throw new NotImplementedException();
        }

        public void UpdateModel()
        {
            throw new NotImplementedException();
        }
    }
}
