// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Controls.Controls
{
    public class TableView : System.Windows.Forms.Control
    {
        public TableView()
        {
        }
        public string Name { get; set; }

        public event System.EventHandler ContextMenuTrigger;

        public event System.EventHandler AfterCellEdit;

        public int[] SelectedRows { get; set; }

        public object Font { get; set; }

        public PELTELOR.ElreVia.Controls.Controls.IColumns Columns { get; set; }

        public object BackgroundImage { get; set; }

        public System.Drawing.Color BackColor { get; set; }

        public object AccessibleName { get; set; }

        public object AccessibleDescription { get; set; }

        public PELTELOR.ElreVia.Core.TableCellMatrix Cells { get; set; }

        public System.Drawing.Point PointToScreen(object clientPosition)
        {
            throw new System.NotImplementedException();
        }

        public void BeginEdit(int nRow, int iNDEX_NAME_COLUMN)
        {
            throw new System.NotImplementedException();
        }

        public void EnsureVisible(int nRow, int iNDEX_NAME_COLUMN)
        {
            throw new System.NotImplementedException();
        }

        public void EndUpdate()
        {
            throw new System.NotImplementedException();
        }

        public void BeginUpdate()
        {
            throw new System.NotImplementedException();
        }

        public void EndEdit(bool arg0)
        {
            throw new System.NotImplementedException();
        }
        public delegate void ContextMenuHandler(object sender, PELTELOR.ElreVia.ControlsContrib.Menus.TableViewExContextMenuEventArgs e);
        public delegate void AfterCellEditHandler(object sender, PELTELOR.ElreVia.Core.CellEditEventArgs e);
    }
}
