// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.DeviceEditorCIP.Ctrl
{
    public class ExtendedTreeTableView : PELTELOR.ElreVia.Controls.Controls.TreeTableView
    {
        public ExtendedTreeTableView()
        {
        }
        public event System.EventHandler SelectionChanged;

        public bool ToggleOnDblClk { get; set; }

        public bool ShowRootLines { get; set; }

        public bool ShowPlusMinus { get; set; }

        public bool ShowLines { get; set; }

        public bool Scrollable { get; set; }

        public bool ReadOnly { get; set; }

        public bool OpenEditOnDblClk { get; set; }

        public bool OnlyWhenFocused { get; set; }

        public bool NoSearchStrings { get; set; }

        public string Name { get; set; }

        public bool MultiSelect { get; set; }

        public PELTELOR.ElreVia.Controls.Controls.AbstractTreeTableModel Model { get; set; }

        public bool KeepColumnWidthsAdjusted { get; set; }

        public int Indent { get; set; }

        public bool ImmediateEdit { get; set; }

        public bool HideSelection { get; set; }

        public System.Windows.Forms.ColumnHeaderStyle HeaderStyle { get; set; }

        public bool GridLines { get; set; }

        public bool ForceFocusOnClick { get; set; }

        public bool DoNotShrinkColumnsAutomatically { get; set; }

        public System.Windows.Forms.BorderStyle BorderStyle { get; set; }

        public System.Drawing.Color BackColor { get; set; }

        public bool AutoRestoreSelection { get; set; }

        public bool AllowColumnReorder { get; set; }

        public bool Enabled { get; set; }

        public System.Collections.Generic.IList<PELTELOR.ElreVia.Controls.Controls.TreeTableViewNode> Nodes { get; set; }

        public System.Collections.Generic.IList<object> SelectedNodes { get; set; }

        public int VisibleRowCount { get; set; }

        public System.Collections.Generic.IList<object> Columns { get; set; }

        public PELTELOR.ElreVia.DeviceEditorCIP.Ctrl.ITopNode TopNode { get; set; }

        public event System.EventHandler Leave;

        public event PELTELOR.ElreVia.Controls.Controls.TreeTableViewEditEventHandler AfterEditAccepted;

        public event System.Windows.Forms.KeyEventHandler KeyUp;

        public event System.Windows.Forms.KeyPressEventHandler KeyPress;

        public event System.EventHandler DoubleClick;

        public PELTELOR.ElreVia.Controls.Controls.TreeTableViewNode GetViewNode(PELTELOR.ElreVia.Controls.Controls.ITreeTableNode node)
        {
            throw new System.NotImplementedException();
        }

        public PELTELOR.ElreVia.Controls.Controls.ITreeTableNode GetModelNode(PELTELOR.ElreVia.Controls.Controls.TreeTableViewNode viewNode)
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

        public void FitToControl(bool arg0, bool arg1)
        {
            throw new System.NotImplementedException();
        }

        public void AdjustColumnWidth(int n, bool arg1)
        {
            throw new System.NotImplementedException();
        }

        public void ExpandAll()
        {
            throw new System.NotImplementedException();
        }
    }
}
