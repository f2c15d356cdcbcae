// Stand-in for the platform (declared from what its callers use).
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace PELTELOR.ElreVia.Controls.Controls
{
    public class TreeTableView : Control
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

        public AbstractTreeTableModel Model { get; set; }

        public bool KeepColumnWidthsAdjusted { get; set; }

        public int Indent { get; set; }

        public bool ImmediateEdit { get; set; }

        public ColumnHeaderStyle HeaderStyle { get; set; }

        public bool GridLines { get; set; }

        public bool ForceFocusOnClick { get; set; }

        public bool DoNotShrinkColumnsAutomatically { get; set; }

        public BorderStyle BorderStyle { get; set; }

        public Color BackColor { get; set; }

        public bool AutoRestoreSelection { get; set; }

        public bool AllowColumnReorder { get; set; }

        public IList<TreeTableViewNode> Nodes { get; set; }

        public ListView.ColumnHeaderCollection Columns { get; set; }

        public int Width { get; set; }

        public event EventHandler DoubleClick;

        public event MouseEventHandler MouseUp;

        public event EventHandler Load;

        public event EventHandler SelectionChanged;

        public event ColumnClickEventHandler ColumnClick;

        public bool HideSelection { get; set; }

        public bool CausesValidation { get; set; }

        public IList<TreeTableViewNode> SelectedNodes { get; set; }

        public bool Visible { get; set; }

        public Color ForeColor { get; set; }

        public Font Font { get; set; }

        public Rectangle Bounds { get; set; }

        public event KeyEventHandler KeyDown;

        public event EventHandler LostFocus;

        public event EventHandler GotFocus;

        public event DragEventHandler DragOver;

        public event DragEventHandler DragEnter;

        public event DragEventHandler DragDrop;

        public event TreeTableViewDragEventHandler NodeDrag;

        public event EventHandler SizeChanged;

        public int VisibleRowCount { get; set; }

        public object BackgroundImage { get; set; }

        public object AccessibleName { get; set; }

        public object AccessibleDescription { get; set; }

        public event EventHandler<TreeTableViewCancelEventArgs> BeforeCollapse;

        public event EventHandler<TreeTableViewCancelEventArgs> BeforeExpand;

        public event MouseEventHandler MouseDown;

        public DockStyle Dock { get; set; }

        public event TreeTableViewEditEventHandler AfterEditAccepted;

        public TreeTableViewNode TopNode { get; set; }

        public RightToLeft RightToLeft { get; set; }

        public ImageList SmallImageList { get; set; }

        public event EventHandler ColumnWidthChanged;

        public event KeyEventHandler KeyUp;

        public bool AllowDrop { get; set; }

        public object Controls { get; set; }

        public TreeTableViewNode FocusedNode { get; set; }

        public object Columns2 { get; set; }

        public event PaintEventHandler Paint;

        public ContextMenuStrip ContextMenuStrip { get; set; }

        public bool ContainsFocus { get; set; }

        public object ActiveControl { get; set; }

        public bool Enabled { get; set; }

        public event MouseEventHandler ColumnRClick;

        public bool AutoScroll { get; set; }

        public int TabIndex { get; set; }

        public Size Size { get; set; }

        public Point Location { get; set; }

        public event MouseEventHandler MouseMove;

        public event EventHandler Click;

        public AnchorStyles Anchor { get; set; }

        public int Right { get; set; }

        public event TreeTableViewEventHandler AfterCollapse;

        public event TreeTableViewEventHandler AfterExpand;

        public event TreeTableViewEditEventHandler AfterEdit;

        public event KeyPressEventHandler KeyPress;

        public int Height { get; set; }

        public event TreeTableViewEditEventHandler BeforeEdit;

        public event TreeTableViewEditEventHandler AfterEditCancelled;

        public event EventHandler Leave;

        public event EventHandler Scroll;

        public Cursor Cursor { get; set; }

        public bool IsHandleCreated { get; set; }

        public void EndUpdate()
        {
            throw new NotImplementedException();
        }

        public void BeginUpdate()
        {
            throw new NotImplementedException();
        }

        public ITreeTableNode GetModelNode(TreeTableViewNode node)
        {
            throw new NotImplementedException();
        }

        public void AdjustColumnWidth(int iCol, bool arg1)
        {
            throw new NotImplementedException();
        }

        public void DistributeColumnWidths(int[] arg0)
        {
            throw new NotImplementedException();
        }

        public void Clear()
        {
            throw new NotImplementedException();
        }

        public void DeselectAll()
        {
            throw new NotImplementedException();
        }

        public TreeTableViewNode GetViewNode(object selectedNode)
        {
            throw new NotImplementedException();
        }

        public void ExpandAll()
        {
            throw new NotImplementedException();
        }

        public void DoDragDrop(object dragDropDataObject, DragDropEffects dragDropEffects)
        {
            throw new NotImplementedException();
        }

        public TreeTableViewNode GetNodeAt(int x, int y)
        {
            throw new NotImplementedException();
        }

        public Point PointToClient(Point targetPosition)
        {
            throw new NotImplementedException();
        }

        public TreeTableViewNode GetNodeAtRow(int i)
        {
            throw new NotImplementedException();
        }

        public int GetNodeCount(bool arg0)
        {
            throw new NotImplementedException();
        }

        public void SetColumnHeaderSortOrderIcon(int iColumnIndex, SortOrder descending)
        {
            throw new NotImplementedException();
        }

        public TreeTableViewNode GetFocusedNode(out int col)
        {
            throw new NotImplementedException();
        }

        public void SetColumnEditor(int arg0, object textBox)
        {
            throw new NotImplementedException();
        }

        public void SetColumnEditable(int i, bool arg1)
        {
            throw new NotImplementedException();
        }

        public void SetColumnRenderer(int arg0, object normalString)
        {
            throw new NotImplementedException();
        }

        public int GetRowOfNode(TreeTableViewNode node)
        {
            throw new NotImplementedException();
        }

        public Graphics CreateGraphics()
        {
            throw new NotImplementedException();
        }

        public void Focus()
        {
            throw new NotImplementedException();
        }

        public Point PointToScreen(Point pt)
        {
            throw new NotImplementedException();
        }

        public long GetEditPositionOffset(TreeTableViewNode viewNode, int iColumnIndex)
        {
            throw new NotImplementedException();
        }

        public void SetEditPositionOffset(TreeTableViewNode viewNode, int iActionIndex, long lOffset, bool arg3)
        {
            throw new NotImplementedException();
        }

        public TreeTableViewNode GetNodeAt(int x, int y, out int col)
        {
            throw new NotImplementedException();
        }

        public int[] GetViewColumnIndices()
        {
            throw new NotImplementedException();
        }

        public void SetViewColumnIndices(int[] indices)
        {
            throw new NotImplementedException();
        }

        public void Refresh()
        {
            throw new NotImplementedException();
        }

        public void ResumeLayout()
        {
            throw new NotImplementedException();
        }

        public void SuspendLayout()
        {
            throw new NotImplementedException();
        }

        public void FitToControl(bool arg0, bool arg1)
        {
            throw new NotImplementedException();
        }

        public void Dispose()
        {
            throw new NotImplementedException();
        }

        public void Update()
        {
            throw new NotImplementedException();
        }

        public void CollapseAll()
        {
            throw new NotImplementedException();
        }

        public void FitToControl()
        {
            throw new NotImplementedException();
        }

        public void RestoreExpandedNodes()
        {
            throw new NotImplementedException();
        }

        public void StoreExpandedNodes()
        {
            throw new NotImplementedException();
        }
        public IDisplayRectangle DisplayRectangle { get; set; }
    }
}
