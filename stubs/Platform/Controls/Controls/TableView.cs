// Stand-in for the platform (declared from what its callers use).
using System;
using System.Drawing;
using System.Windows.Forms;
using PELTELOR.ElreVia.ControlsContrib.Menus;
using PELTELOR.ElreVia.Core;

namespace PELTELOR.ElreVia.Controls.Controls
{
    public class TableView : Control
    {
        public TableView()
        {
        }
        public string Name { get; set; }

        public event EventHandler ContextMenuTrigger;

        public event EventHandler AfterCellEdit;

        public int[] SelectedRows { get; set; }

        public object Font { get; set; }

        public IColumns Columns { get; set; }

        public object BackgroundImage { get; set; }

        public Color BackColor { get; set; }

        public object AccessibleName { get; set; }

        public object AccessibleDescription { get; set; }

        public TableCellMatrix Cells { get; set; }

        public Point PointToScreen(object clientPosition)
        {
            throw new NotImplementedException();
        }

        public void BeginEdit(int nRow, int iNDEX_NAME_COLUMN)
        {
            throw new NotImplementedException();
        }

        public void EnsureVisible(int nRow, int iNDEX_NAME_COLUMN)
        {
            throw new NotImplementedException();
        }

        public void EndUpdate()
        {
            throw new NotImplementedException();
        }

        public void BeginUpdate()
        {
            throw new NotImplementedException();
        }

        public void EndEdit(bool arg0)
        {
            throw new NotImplementedException();
        }
        public delegate void ContextMenuHandler(object sender, TableViewExContextMenuEventArgs e);
        public delegate void AfterCellEditHandler(object sender, CellEditEventArgs e);
    }
}
