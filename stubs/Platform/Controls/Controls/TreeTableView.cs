// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Controls.Controls
{
    public class TreeTableView : System.Windows.Forms.Control
    {
        public TreeTableView()
        {
        }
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

        public System.Windows.Forms.ColumnHeaderStyle HeaderStyle { get; set; }

        public bool GridLines { get; set; }

        public bool ForceFocusOnClick { get; set; }

        public bool DoNotShrinkColumnsAutomatically { get; set; }

        public System.Windows.Forms.BorderStyle BorderStyle { get; set; }

        public System.Drawing.Color BackColor { get; set; }

        public bool AutoRestoreSelection { get; set; }

        public bool AllowColumnReorder { get; set; }

        public System.Collections.Generic.IList<PELTELOR.ElreVia.Controls.Controls.TreeTableViewNode> Nodes { get; set; }

        public System.Windows.Forms.ListView.ColumnHeaderCollection Columns { get; set; }

        public int Width { get; set; }

        public event System.EventHandler DoubleClick;

        public event System.Windows.Forms.MouseEventHandler MouseUp;

        public event System.EventHandler Load;

        public event System.EventHandler SelectionChanged;

        public event System.Windows.Forms.ColumnClickEventHandler ColumnClick;

        public bool HideSelection { get; set; }

        public bool CausesValidation { get; set; }

        public System.Collections.Generic.IList<PELTELOR.ElreVia.Controls.Controls.TreeTableViewNode> SelectedNodes { get; set; }

        public bool Visible { get; set; }

        public System.Drawing.Color ForeColor { get; set; }

        public System.Drawing.Font Font { get; set; }

        public System.Drawing.Rectangle Bounds { get; set; }

        public event System.Windows.Forms.KeyEventHandler KeyDown;

        public event System.EventHandler LostFocus;

        public event System.EventHandler GotFocus;

        public event System.Windows.Forms.DragEventHandler DragOver;

        public event System.Windows.Forms.DragEventHandler DragEnter;

        public event System.Windows.Forms.DragEventHandler DragDrop;

        public event PELTELOR.ElreVia.Controls.Controls.TreeTableViewDragEventHandler NodeDrag;

        public event System.EventHandler SizeChanged;

        public int VisibleRowCount { get; set; }

        public object BackgroundImage { get; set; }

        public object AccessibleName { get; set; }

        public object AccessibleDescription { get; set; }

        public event System.EventHandler<PELTELOR.ElreVia.Controls.Controls.TreeTableViewCancelEventArgs> BeforeCollapse;

        public event System.EventHandler<PELTELOR.ElreVia.Controls.Controls.TreeTableViewCancelEventArgs> BeforeExpand;

        public event System.Windows.Forms.MouseEventHandler MouseDown;

        public System.Windows.Forms.DockStyle Dock { get; set; }

        public event PELTELOR.ElreVia.Controls.Controls.TreeTableViewEditEventHandler AfterEditAccepted;

        public PELTELOR.ElreVia.Controls.Controls.TreeTableViewNode TopNode { get; set; }

        public System.Windows.Forms.RightToLeft RightToLeft { get; set; }

        public System.Windows.Forms.ImageList SmallImageList { get; set; }

        public event System.EventHandler ColumnWidthChanged;

        public event System.Windows.Forms.KeyEventHandler KeyUp;

        public bool AllowDrop { get; set; }

        public object Controls { get; set; }

        public PELTELOR.ElreVia.Controls.Controls.TreeTableViewNode FocusedNode { get; set; }

        public object Columns2 { get; set; }

        public event System.Windows.Forms.PaintEventHandler Paint;

        public System.Windows.Forms.ContextMenuStrip ContextMenuStrip { get; set; }

        public bool ContainsFocus { get; set; }

        public object ActiveControl { get; set; }

        public bool Enabled { get; set; }

        public event System.Windows.Forms.MouseEventHandler ColumnRClick;

        public bool AutoScroll { get; set; }

        public int TabIndex { get; set; }

        public System.Drawing.Size Size { get; set; }

        public System.Drawing.Point Location { get; set; }

        public event System.Windows.Forms.MouseEventHandler MouseMove;

        public event System.EventHandler Click;

        public System.Windows.Forms.AnchorStyles Anchor { get; set; }

        public int Right { get; set; }

        public event PELTELOR.ElreVia.Controls.Controls.TreeTableViewEventHandler AfterCollapse;

        public event PELTELOR.ElreVia.Controls.Controls.TreeTableViewEventHandler AfterExpand;

        public event PELTELOR.ElreVia.Controls.Controls.TreeTableViewEditEventHandler AfterEdit;

        public event System.Windows.Forms.KeyPressEventHandler KeyPress;

        public int Height { get; set; }

        public event PELTELOR.ElreVia.Controls.Controls.TreeTableViewEditEventHandler BeforeEdit;

        public event PELTELOR.ElreVia.Controls.Controls.TreeTableViewEditEventHandler AfterEditCancelled;

        public event System.EventHandler Leave;

        public event System.EventHandler Scroll;

        public System.Windows.Forms.Cursor Cursor { get; set; }

        public bool IsHandleCreated { get; set; }

        public void EndUpdate()
        {
            throw new System.NotImplementedException();
        }

        public void BeginUpdate()
        {
            throw new System.NotImplementedException();
        }

        public PELTELOR.ElreVia.Controls.Controls.ITreeTableNode GetModelNode(PELTELOR.ElreVia.Controls.Controls.TreeTableViewNode node)
        {
            throw new System.NotImplementedException();
        }

        public void AdjustColumnWidth(int iCol, bool arg1)
        {
            throw new System.NotImplementedException();
        }

        public void DistributeColumnWidths(int[] arg0)
        {
            throw new System.NotImplementedException();
        }

        public void Clear()
        {
            throw new System.NotImplementedException();
        }

        public void DeselectAll()
        {
            throw new System.NotImplementedException();
        }

        public PELTELOR.ElreVia.Controls.Controls.TreeTableViewNode GetViewNode(object selectedNode)
        {
            throw new System.NotImplementedException();
        }

        public void ExpandAll()
        {
            throw new System.NotImplementedException();
        }

        public void DoDragDrop(object dragDropDataObject, System.Windows.Forms.DragDropEffects dragDropEffects)
        {
            throw new System.NotImplementedException();
        }

        public PELTELOR.ElreVia.Controls.Controls.TreeTableViewNode GetNodeAt(int x, int y)
        {
            throw new System.NotImplementedException();
        }

        public System.Drawing.Point PointToClient(System.Drawing.Point targetPosition)
        {
            throw new System.NotImplementedException();
        }

        public PELTELOR.ElreVia.Controls.Controls.TreeTableViewNode GetNodeAtRow(int i)
        {
            throw new System.NotImplementedException();
        }

        public int GetNodeCount(bool arg0)
        {
            throw new System.NotImplementedException();
        }

        public void SetColumnHeaderSortOrderIcon(int iColumnIndex, System.Windows.Forms.SortOrder descending)
        {
            throw new System.NotImplementedException();
        }

        public PELTELOR.ElreVia.Controls.Controls.TreeTableViewNode GetFocusedNode(out int col)
        {
            throw new System.NotImplementedException();
        }

        public void SetColumnEditor(int arg0, object textBox)
        {
            throw new System.NotImplementedException();
        }

        public void SetColumnEditable(int i, bool arg1)
        {
            throw new System.NotImplementedException();
        }

        public void SetColumnRenderer(int arg0, object normalString)
        {
            throw new System.NotImplementedException();
        }

        public int GetRowOfNode(PELTELOR.ElreVia.Controls.Controls.TreeTableViewNode node)
        {
            throw new System.NotImplementedException();
        }

        public System.Drawing.Graphics CreateGraphics()
        {
            throw new System.NotImplementedException();
        }

        public void Focus()
        {
            throw new System.NotImplementedException();
        }

        public System.Drawing.Point PointToScreen(System.Drawing.Point pt)
        {
            throw new System.NotImplementedException();
        }

        public long GetEditPositionOffset(PELTELOR.ElreVia.Controls.Controls.TreeTableViewNode viewNode, int iColumnIndex)
        {
            throw new System.NotImplementedException();
        }

        public void SetEditPositionOffset(PELTELOR.ElreVia.Controls.Controls.TreeTableViewNode viewNode, int iActionIndex, long lOffset, bool arg3)
        {
            throw new System.NotImplementedException();
        }

        public PELTELOR.ElreVia.Controls.Controls.TreeTableViewNode GetNodeAt(int x, int y, out int col)
        {
            throw new System.NotImplementedException();
        }

        public int[] GetViewColumnIndices()
        {
            throw new System.NotImplementedException();
        }

        public void SetViewColumnIndices(int[] indices)
        {
            throw new System.NotImplementedException();
        }

        public void Refresh()
        {
            throw new System.NotImplementedException();
        }

        public void ResumeLayout()
        {
            throw new System.NotImplementedException();
        }

        public void SuspendLayout()
        {
            throw new System.NotImplementedException();
        }

        public void FitToControl(bool arg0, bool arg1)
        {
            throw new System.NotImplementedException();
        }

        public void Dispose()
        {
            throw new System.NotImplementedException();
        }

        public void Update()
        {
            throw new System.NotImplementedException();
        }

        public void CollapseAll()
        {
            throw new System.NotImplementedException();
        }

        public void FitToControl()
        {
            throw new System.NotImplementedException();
        }

        public void RestoreExpandedNodes()
        {
            throw new System.NotImplementedException();
        }

        public void StoreExpandedNodes()
        {
            throw new System.NotImplementedException();
        }
        public PELTELOR.ElreVia.Controls.Controls.IDisplayRectangle DisplayRectangle { get; set; }
    }
}
