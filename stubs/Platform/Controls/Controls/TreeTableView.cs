// Stand-in for the platform: the tree-table control family (written from what its callers use).
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using PELTELOR.ElreVia.Controls.Collections;

namespace PELTELOR.ElreVia.Controls.Controls
{
    /// <summary>
    /// A tree with columns. It shows the nodes of an ITreeTableModel (or, without a model, the
    /// nodes put into Nodes), one row per expanded node, and draws each cell through the column's
    /// renderer. Rows can be expanded and collapsed, selected and focused, and cells edited
    /// through the column's editor; model events update the rows.
    /// </summary>
    public class TreeTableView : UserControl
    {
        private ITreeTableModel _model;
        private readonly TreeTableViewNodeCollection _nodes;
        private bool _rootsLoaded;
        private readonly TreeTableViewColumnCollection _columns = new TreeTableViewColumnCollection();
        private readonly Dictionary<ITreeTableNode, TreeTableViewNode> _map = new Dictionary<ITreeTableNode, TreeTableViewNode>(ReferenceComparer.Instance);
        private readonly SelectedTreeTableViewNodeCollection _selection;
        private readonly Dictionary<int, ITreeTableViewRenderer> _columnRenderers = new Dictionary<int, ITreeTableViewRenderer>();
        private readonly Dictionary<int, ITreeTableViewEditor> _columnEditors = new Dictionary<int, ITreeTableViewEditor>();
        private readonly Dictionary<int, bool> _columnEditable = new Dictionary<int, bool>();
        private List<TreeTableViewNode> _rows;
        private int _rowsVersion;
        private int[] _order = new int[0];
        private int _topRow;
        private int _hOffset;
        private TreeTableViewNode _focused;
        private int _focusedColumn;
        private TreeTableViewNode _anchor;
        private int _updateCount;
        private bool _pendingRoots;
        private readonly HashSet<TreeTableViewNode> _pending = new HashSet<TreeTableViewNode>();
        private int _selectionBatch;
        private bool _selectionChanged;
        private readonly VScrollBar _vScroll = new VScrollBar();
        private readonly HScrollBar _hScroll = new HScrollBar();
        private readonly ToolTip _toolTip = new ToolTip();
        private string _toolTipText;
        private Control _editControl;
        private TreeTableViewNode _editNode;
        private int _editColumn = -1;
        private ITreeTableViewEditor _editEditor;
        private bool _endingEdit;
        private int _sortColumn = -1;
        private SortOrder _sortOrder = SortOrder.None;
        private HashSet<object> _storedExpanded;
        private int _resizeColumn = -1;
        private int _resizeStartX;
        private int _resizeStartWidth;
        private Point _mouseDownPoint;
        private TreeTableViewNode _mouseDownNode;
        private MouseButtons _mouseDownButton;
        private bool _dragRaised;
        private bool _autoScroll;
        private bool _adjustPending;
        private bool _buildingRows;
        private bool _scrollBarsPending;
        private int _lastClickTicks;
        private static readonly Bitmap MeasureBitmap = new Bitmap(1, 1);
        private int _indent = 19;

        public TreeTableView()
        {
            _nodes = new TreeTableViewNodeCollection(this, null);
            _selection = new SelectedTreeTableViewNodeCollection(this);
            SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer | ControlStyles.ResizeRedraw
                | ControlStyles.Selectable | ControlStyles.UserPaint, true);
            BackColor = SystemColors.Window;
            ShowLines = true;
            ShowPlusMinus = true;
            ShowRootLines = true;
            Scrollable = true;
            HideSelection = true;
            HeaderStyle = ColumnHeaderStyle.Clickable;
            _vScroll.TabStop = false;
            _hScroll.TabStop = false;
            _vScroll.Visible = false;
            _hScroll.Visible = false;
            _vScroll.Scroll += (sender, e) => ScrollToRow(e.NewValue);
            _hScroll.Scroll += (sender, e) => ScrollHorizontally(e.NewValue);
            Controls.Add(_vScroll);
            Controls.Add(_hScroll);
        }

        #region Properties

        public bool ToggleOnDblClk { get; set; }

        public bool ShowRootLines { get; set; }

        public bool ShowPlusMinus { get; set; }

        public bool ShowLines { get; set; }

        public bool Scrollable { get; set; }

        public bool ReadOnly { get; set; }

        public bool OpenEditOnDblClk { get; set; }

        public bool OnlyWhenFocused { get; set; }

        public bool NoSearchStrings { get; set; }

        public bool MultiSelect { get; set; }

        public bool KeepColumnWidthsAdjusted { get; set; }

        public bool ImmediateEdit { get; set; }

        public ColumnHeaderStyle HeaderStyle { get; set; }

        public bool GridLines { get; set; }

        public bool ForceFocusOnClick { get; set; }

        public bool DoNotShrinkColumnsAutomatically { get; set; }

        public bool AutoRestoreSelection { get; set; }

        public bool AllowColumnReorder { get; set; }

        public bool HideSelection { get; set; }

        public ImageList SmallImageList { get; set; }

        /// <summary>The width of one level of the tree.</summary>
        public int Indent
        {
            get { return _indent; }
            set
            {
                _indent = Math.Max(0, value);
                Invalidate();
            }
        }

        public override bool AutoScroll
        {
            // The view scrolls its rows itself; the flag is only kept.
            get { return _autoScroll; }
            set { _autoScroll = value; }
        }

        /// <summary>The model the view shows; setting it rebuilds the columns and the rows.</summary>
        public ITreeTableModel Model
        {
            get { return _model; }
            set
            {
                if (_model == value)
                    return;
                CancelEditQuietly();
                if (_model != null)
                {
                    _model.Changed -= OnModelChanged;
                    _model.Inserted -= OnModelInserted;
                    _model.Removed -= OnModelRemoved;
                    _model.StructureChanged -= OnModelStructureChanged;
                    _model.ColumnsChanged -= OnModelColumnsChanged;
                }
                _model = value;
                if (_model != null)
                {
                    _model.Changed += OnModelChanged;
                    _model.Inserted += OnModelInserted;
                    _model.Removed += OnModelRemoved;
                    _model.StructureChanged += OnModelStructureChanged;
                    _model.ColumnsChanged += OnModelColumnsChanged;
                }
                RebuildColumns();
                ResetNodes();
            }
        }

        /// <summary>The root nodes.</summary>
        public TreeTableViewNodeCollection Nodes
        {
            get
            {
                EnsureRoots();
                return _nodes;
            }
        }

        public TreeTableViewColumnCollection Columns
        {
            get { return _columns; }
        }

        public TreeTableViewColumnCollection Columns2
        {
            get { return _columns; }
        }

        public SelectedTreeTableViewNodeCollection SelectedNodes
        {
            get { return _selection; }
        }

        public TreeTableViewNode FocusedNode
        {
            get { return _focused; }
            set { SetFocusedNode(value, _focusedColumn); }
        }

        /// <summary>The number of rows: the nodes whose parents are all expanded.</summary>
        public int VisibleRowCount
        {
            get { return Rows.Count; }
        }

        /// <summary>The node in the first row the view shows.</summary>
        public TreeTableViewNode TopNode
        {
            get { return GetNodeAtRow(_topRow); }
            set
            {
                if (value == null)
                    return;
                ExpandParents(value);
                int row = GetRowOfNode(value);
                if (row >= 0)
                    ScrollToRow(row);
            }
        }

        internal int ModelColumnCount
        {
            get { return _model != null ? _model.ColumnCount : _columns.Count; }
        }

        #endregion

        #region Events

        public event EventHandler SelectionChanged;

        public event TreeTableViewCancelEventHandler BeforeExpand;

        public event TreeTableViewCancelEventHandler BeforeCollapse;

        public event TreeTableViewEventHandler AfterExpand;

        public event TreeTableViewEventHandler AfterCollapse;

        public event TreeTableViewEditEventHandler BeforeEdit;

        public event TreeTableViewEditEventHandler AfterEdit;

        public event TreeTableViewEditEventHandler AfterEditAccepted;

        public event TreeTableViewEditEventHandler AfterEditCancelled;

        public event TreeTableViewDragEventHandler NodeDrag;

        public event ColumnClickEventHandler ColumnClick;

        public event MouseEventHandler ColumnRClick;

        public event EventHandler ColumnWidthChanged;

        public new event EventHandler Scroll;

        #endregion

        #region Columns

        private void RebuildColumns()
        {
            if (_model == null)
            {
                _columns.Clear();
                _order = new int[0];
                return;
            }
            int count = _model.ColumnCount;
            int[] oldWidths = new int[_columns.Count];
            for (int i = 0; i < oldWidths.Length; i++)
                oldWidths[i] = _columns[i].Width;
            _columns.Clear();
            for (int i = 0; i < count; i++)
            {
                TreeTableViewColumn column = new TreeTableViewColumn(_model.GetColumnName(i), _model.GetColumnAlignment(i), null, null, false);
                column.Width = i < oldWidths.Length && oldWidths[i] > 0 ? oldWidths[i] : DefaultColumnWidth(column.Text);
                _columns.Add(column);
            }
            _order = null;
            _adjustPending = KeepColumnWidthsAdjusted;
            UpdateScrollBars();
            Invalidate();
        }

        private int DefaultColumnWidth(string stText)
        {
            return Math.Max(80, TextRenderer.MeasureText(stText ?? string.Empty, Font).Width + 16);
        }

        // The columns in the order they are shown (model column indices).
        private int[] Order
        {
            get
            {
                if (_order == null || _order.Length != _columns.Count)
                {
                    _order = new int[_columns.Count];
                    for (int i = 0; i < _order.Length; i++)
                        _order[i] = i;
                }
                return _order;
            }
        }

        private int ColumnWidth(int nColumn)
        {
            TreeTableViewColumn column = nColumn >= 0 && nColumn < _columns.Count ? _columns[nColumn] : null;
            if (column == null)
                return 0;
            if (column.Width < 0)
            {
                // -1 and -2 ask for a width that fits: the whole client width for a single
                // column, else the header text.
                column.Width = _columns.Count == 1 ? Math.Max(RowAreaWidth, 20) : DefaultColumnWidth(column.Text);
            }
            return column.Width;
        }

        private int ColumnLeft(int nColumn)
        {
            int x = -_hOffset;
            foreach (int c in Order)
            {
                if (c == nColumn)
                    return x;
                x += ColumnWidth(c);
            }
            return x;
        }

        private int TotalColumnWidth
        {
            get
            {
                int width = 0;
                for (int i = 0; i < _columns.Count; i++)
                    width += ColumnWidth(i);
                return width;
            }
        }

        private int ColumnAtX(int x)
        {
            int left = -_hOffset;
            foreach (int c in Order)
            {
                int width = ColumnWidth(c);
                if (x >= left && x < left + width)
                    return c;
                left += width;
            }
            return -1;
        }

        public int[] GetViewColumnIndices()
        {
            return (int[])Order.Clone();
        }

        public void SetViewColumnIndices(int[] indices)
        {
            if (indices == null || indices.Length != _columns.Count)
                throw new ArgumentException("The column indices do not match the columns.", "indices");
            bool[] seen = new bool[indices.Length];
            foreach (int i in indices)
            {
                if (i < 0 || i >= indices.Length || seen[i])
                    throw new ArgumentException("The column indices are no order of the columns.", "indices");
                seen[i] = true;
            }
            _order = (int[])indices.Clone();
            Invalidate();
        }

        public void SetColumnRenderer(int nColumnIndex, ITreeTableViewRenderer renderer)
        {
            _columnRenderers[nColumnIndex] = renderer;
            Invalidate();
        }

        public void SetColumnEditor(int nColumnIndex, ITreeTableViewEditor editor)
        {
            _columnEditors[nColumnIndex] = editor;
        }

        public void SetColumnEditable(int nColumnIndex, bool bEditable)
        {
            _columnEditable[nColumnIndex] = bEditable;
        }

        internal ITreeTableViewRenderer GetColumnRenderer(int nColumnIndex)
        {
            ITreeTableViewRenderer renderer;
            if (_columnRenderers.TryGetValue(nColumnIndex, out renderer) && renderer != null)
                return renderer;
            if (_model != null && nColumnIndex < _model.ColumnCount)
                renderer = _model.GetColumnRenderer(nColumnIndex);
            return renderer ?? LabelTreeTableViewRenderer.NormalString;
        }

        internal ITreeTableViewEditor GetColumnEditor(int nColumnIndex)
        {
            ITreeTableViewEditor editor;
            if (_columnEditors.TryGetValue(nColumnIndex, out editor) && editor != null)
                return editor;
            if (_model != null && nColumnIndex < _model.ColumnCount)
                return _model.GetColumnEditor(nColumnIndex);
            return null;
        }

        private bool IsCellEditable(TreeTableViewNode node, int nColumnIndex)
        {
            if (ReadOnly || node == null || nColumnIndex < 0 || nColumnIndex >= ModelColumnCount)
                return false;
            bool bEditable;
            if (!_columnEditable.TryGetValue(nColumnIndex, out bEditable))
                bEditable = _model != null && _model.IsColumnEditable(nColumnIndex);
            if (!bEditable)
                return false;
            return node.ModelNode == null || node.ModelNode.IsEditable(nColumnIndex);
        }

        public void SetColumnHeaderSortOrderIcon(int nColumnIndex, SortOrder sortOrder)
        {
            _sortColumn = sortOrder == SortOrder.None ? -1 : nColumnIndex;
            _sortOrder = sortOrder;
            Invalidate();
        }

        /// <summary>Sets the column to the width its widest shown cell needs (and its header, with bIncludeHeader).</summary>
        public void AdjustColumnWidth(int nColumnIndex, bool bIncludeHeader)
        {
            if (nColumnIndex < 0 || nColumnIndex >= _columns.Count)
                return;
            int width = PreferredColumnWidth(nColumnIndex, bIncludeHeader);
            if (width > 0)
                SetColumnWidth(nColumnIndex, width);
        }

        private int PreferredColumnWidth(int nColumnIndex, bool bIncludeHeader)
        {
            int width = 0;
            using (Graphics g = CreateMeasureGraphics())
            {
                if (bIncludeHeader)
                    width = TextRenderer.MeasureText(g, _columns[nColumnIndex].Text ?? string.Empty, Font).Width + 12;
                if (nColumnIndex < ModelColumnCount)
                {
                    ITreeTableViewRenderer renderer = GetColumnRenderer(nColumnIndex);
                    // Long lists are measured from the first shown row on, as far as a user scrolls at once.
                    List<TreeTableViewNode> rows = Rows;
                    int first = rows.Count > MeasuredRows ? Math.Min(_topRow, rows.Count - MeasuredRows) : 0;
                    foreach (TreeTableViewNode node in rows.GetRange(first, Math.Min(MeasuredRows, rows.Count)))
                    {
                        int cell;
                        try { cell = renderer.GetPreferredWidth(node, nColumnIndex, g); }
                        catch { cell = 0; }
                        if (nColumnIndex == 0)
                            cell += IndentWidth(node);
                        width = Math.Max(width, cell + 4);
                    }
                }
            }
            return width;
        }

        private const int MeasuredRows = 2000;

        private Graphics CreateMeasureGraphics()
        {
            if (IsHandleCreated)
                return CreateGraphics();
            return Graphics.FromImage(MeasureBitmap);
        }

        private void SetColumnWidth(int nColumnIndex, int width)
        {
            if (_columns[nColumnIndex].Width == width)
                return;
            _columns[nColumnIndex].Width = width;
            UpdateScrollBars();
            Invalidate();
            OnColumnWidthChanged(EventArgs.Empty);
        }

        /// <summary>Divides the client width among the columns in the given proportions.</summary>
        public void DistributeColumnWidths(int[] proportions)
        {
            if (proportions == null || proportions.Length == 0)
                return;
            int sum = 0;
            int count = Math.Min(proportions.Length, _columns.Count);
            for (int i = 0; i < count; i++)
                sum += Math.Max(0, proportions[i]);
            if (sum == 0)
                return;
            int available = RowAreaWidth;
            for (int i = 0; i < count; i++)
                _columns[i].Width = Math.Max(1, available * Math.Max(0, proportions[i]) / sum);
            UpdateScrollBars();
            Invalidate();
            OnColumnWidthChanged(EventArgs.Empty);
        }

        public void FitToControl()
        {
            FitToControl(true, true);
        }

        /// <summary>
        /// Sizes the columns to their cells (with bAdjustColumns; with bShrink they may also get
        /// narrower) and widens the last shown column so that the columns fill the client width.
        /// </summary>
        public void FitToControl(bool bAdjustColumns, bool bShrink)
        {
            if (_columns.Count == 0)
                return;
            if (bAdjustColumns)
            {
                for (int i = 0; i < _columns.Count; i++)
                {
                    int width = PreferredColumnWidth(i, true);
                    if (bShrink || width > _columns[i].Width)
                        _columns[i].Width = width;
                }
            }
            int rest = RowAreaWidth - TotalColumnWidth;
            if (rest > 0)
            {
                int last = Order[Order.Length - 1];
                _columns[last].Width += rest;
            }
            UpdateScrollBars();
            Invalidate();
            OnColumnWidthChanged(EventArgs.Empty);
        }

        private void AdjustColumnsIfKept()
        {
            if (!_adjustPending)
                return;
            _adjustPending = false;
            if (!KeepColumnWidthsAdjusted)
                return;
            for (int i = 0; i < _columns.Count; i++)
            {
                int width = PreferredColumnWidth(i, true);
                if (width > _columns[i].Width || (!DoNotShrinkColumnsAutomatically && width < _columns[i].Width))
                    _columns[i].Width = width;
            }
            UpdateScrollBars();
        }

        protected virtual void OnColumnWidthChanged(EventArgs e)
        {
            if (ColumnWidthChanged != null)
                ColumnWidthChanged(this, e);
        }

        #endregion

        #region Nodes and model events

        private void ResetNodes()
        {
            foreach (TreeTableViewNode node in _nodes.InnerList)
                TreeTableViewNode.Attach(node, null, null);
            _nodes.InnerList.Clear();
            _map.Clear();
            _pending.Clear();
            _pendingRoots = false;
            _rootsLoaded = false;
            _focused = null;
            _anchor = null;
            bool bHadSelection = _selection.Count > 0;
            _selection.DeselectAll();
            RowsChanged();
            _topRow = 0;
            if (bHadSelection)
                OnSelectionChanged(EventArgs.Empty);
        }

        /// <summary>Drops the model and all nodes.</summary>
        public void Clear()
        {
            if (_model != null)
            {
                Model = null;
            }
            else
            {
                CancelEditQuietly();
                ResetNodes();
            }
            Invalidate();
        }

        private void EnsureRoots()
        {
            if (_model == null)
                return;
            if (!_rootsLoaded)
            {
                _rootsLoaded = true;
                _pendingRoots = false;
                LoadChildren(_model.Sentinel, null, _nodes);
            }
            else
            {
                FlushPending();
            }
        }

        internal void EnsureChildren(TreeTableViewNode node)
        {
            if (node.ModelNode == null || node.View != this)
                return;
            if (!node.ChildrenLoaded)
            {
                node.ChildrenLoaded = true;
                LoadChildren(node.ModelNode, node, node.LoadedNodes);
            }
            else if (_pending.Count > 0 || _pendingRoots)
            {
                FlushPending();
            }
        }

        private void LoadChildren(ITreeTableNode modelParent, TreeTableViewNode parent, TreeTableViewNodeCollection collection)
        {
            int count = modelParent != null ? modelParent.ChildCount : 0;
            for (int i = 0; i < count; i++)
            {
                ITreeTableNode child = modelParent.GetChild(i);
                if (child != null)
                    collection.InnerList.Add(CreateViewNode(child, parent));
            }
            RowsChanged();
        }

        private TreeTableViewNode CreateViewNode(ITreeTableNode modelNode, TreeTableViewNode parent)
        {
            TreeTableViewNode node = new TreeTableViewNode(this, parent, modelNode);
            _map[modelNode] = node;
            return node;
        }

        public ITreeTableNode GetModelNode(TreeTableViewNode node)
        {
            return node != null ? node.ModelNode : null;
        }

        /// <summary>The view node of a model node; makes the view nodes of its parents where needed.</summary>
        public TreeTableViewNode GetViewNode(ITreeTableNode node)
        {
            if (node == null || _model == null)
                return null;
            EnsureRoots();
            TreeTableViewNode viewNode;
            if (_map.TryGetValue(node, out viewNode))
                return viewNode;
            List<ITreeTableNode> path = new List<ITreeTableNode>();
            ITreeTableNode sentinel = _model.Sentinel;
            for (ITreeTableNode p = node.Parent; p != null && p != sentinel && path.Count < 10000; p = p.Parent)
            {
                path.Add(p);
                if (_map.ContainsKey(p))
                    break; // a row whose model parent is not in the model (a property provider's sentinel)
            }
            for (int i = path.Count - 1; i >= 0; i--)
            {
                TreeTableViewNode ancestor;
                if (!_map.TryGetValue(path[i], out ancestor))
                    return null;
                EnsureChildren(ancestor);
            }
            return _map.TryGetValue(node, out viewNode) ? viewNode : null;
        }

        private bool ToViewParent(ITreeTableNode modelParent, out TreeTableViewNode parent)
        {
            parent = null;
            if (modelParent == null || _model == null || modelParent == _model.Sentinel)
                return true;
            return _map.TryGetValue(modelParent, out parent);
        }

        private void OnModelInserted(object sender, TreeTableModelEventArgs e)
        {
            ResyncParentOf(e);
        }

        private void OnModelRemoved(object sender, TreeTableModelEventArgs e)
        {
            ResyncParentOf(e);
        }

        private void ResyncParentOf(TreeTableModelEventArgs e)
        {
            TreeTableViewNode parent;
            ITreeTableNode modelParent = e.Node;
            if (modelParent == null && e.Child != null)
                modelParent = e.Child.Parent;
            if (!ToViewParent(modelParent, out parent))
            {
                Invalidate();
                return;
            }
            if (parent == null ? !_rootsLoaded : !parent.ChildrenLoaded)
            {
                Invalidate();
                return;
            }
            if (_updateCount > 0)
            {
                if (parent == null)
                    _pendingRoots = true;
                else
                    _pending.Add(parent);
            }
            else if (!(_pending.Count == 0 && !_pendingRoots && ApplySingleChange(parent, e)))
            {
                FlushPending();
                Resync(parent);
            }
            RowsChanged();
        }

        // One child inserted or removed where the event says: the view follows without comparing
        // all children.
        private bool ApplySingleChange(TreeTableViewNode parent, TreeTableModelEventArgs e)
        {
            if (e.Child == null || e.ChildIndex < 0 || _model == null)
                return false;
            ITreeTableNode modelParent = parent == null ? _model.Sentinel : parent.ModelNode;
            List<TreeTableViewNode> list = (parent == null ? _nodes : parent.LoadedNodes).InnerList;
            int count = modelParent.ChildCount;
            if (count == list.Count + 1 && e.ChildIndex < count && e.ChildIndex <= list.Count
                && ReferenceEquals(modelParent.GetChild(e.ChildIndex), e.Child) && !_map.ContainsKey(e.Child))
            {
                list.Insert(e.ChildIndex, CreateViewNode(e.Child, parent));
                return true;
            }
            if (count == list.Count - 1 && e.ChildIndex < list.Count && ReferenceEquals(list[e.ChildIndex].ModelNode, e.Child))
            {
                TreeTableViewNode node = list[e.ChildIndex];
                list.RemoveAt(e.ChildIndex);
                RowsChanged();
                DropSubtree(node);
                return true;
            }
            return false;
        }

        private void OnModelChanged(object sender, TreeTableModelEventArgs e)
        {
            ITreeTableNode changed = e.Child ?? e.Node;
            TreeTableViewNode node;
            if (changed == null || (_model != null && changed == _model.Sentinel))
            {
                foreach (TreeTableViewNode n in _map.Values)
                    n.InvalidateCellValues();
            }
            else if (_map.TryGetValue(changed, out node))
            {
                node.InvalidateCellValues();
                if (node.ChildrenLoaded)
                {
                    if (_updateCount > 0)
                        _pending.Add(node);
                    else
                        Resync(node);
                }
            }
            _adjustPending = KeepColumnWidthsAdjusted;
            Invalidate();
        }

        private void OnModelStructureChanged(object sender, TreeTableModelEventArgs e)
        {
            CancelEditQuietly();
            ITreeTableNode changed = e.Node;
            TreeTableViewNode node;
            if (changed == null || (_model != null && changed == _model.Sentinel))
            {
                if (_rootsLoaded)
                    ResyncDeep(null);
                foreach (TreeTableViewNode n in _map.Values)
                    n.InvalidateCellValues();
            }
            else if (_map.TryGetValue(changed, out node))
            {
                node.InvalidateCellValues();
                if (node.ChildrenLoaded)
                    ResyncDeep(node);
            }
            RowsChanged();
        }

        private void OnModelColumnsChanged(object sender, EventArgs e)
        {
            CancelEditQuietly();
            RebuildColumns();
            foreach (TreeTableViewNode n in _map.Values)
                n.InvalidateCellValues();
            Invalidate();
        }

        private void FlushPending()
        {
            if (_updateCount > 0 && _pending.Count == 0 && !_pendingRoots)
                return;
            if (_pendingRoots)
            {
                _pendingRoots = false;
                Resync(null);
            }
            if (_pending.Count > 0)
            {
                TreeTableViewNode[] pending = new TreeTableViewNode[_pending.Count];
                _pending.CopyTo(pending);
                _pending.Clear();
                foreach (TreeTableViewNode node in pending)
                {
                    if (node.View == this)
                        Resync(node);
                }
            }
        }

        private void ResyncDeep(TreeTableViewNode parent)
        {
            Resync(parent);
            TreeTableViewNodeCollection children = parent == null ? _nodes : parent.LoadedNodes;
            foreach (TreeTableViewNode child in children.InnerList.ToArray())
            {
                if (child.ChildrenLoaded)
                    ResyncDeep(child);
            }
        }

        /// <summary>
        /// Makes the view children of parent (null: the roots) match the model children again:
        /// view nodes of model nodes that stay are kept with their state, new ones are made and
        /// the others dropped.
        /// </summary>
        private void Resync(TreeTableViewNode parent)
        {
            if (_model == null)
                return;
            ITreeTableNode modelParent = parent == null ? _model.Sentinel : parent.ModelNode;
            TreeTableViewNodeCollection collection = parent == null ? _nodes : parent.LoadedNodes;
            List<TreeTableViewNode> old = collection.InnerList;
            HashSet<TreeTableViewNode> oldSet = new HashSet<TreeTableViewNode>(old);
            List<TreeTableViewNode> updated = new List<TreeTableViewNode>();
            HashSet<TreeTableViewNode> kept = new HashSet<TreeTableViewNode>();
            int count = modelParent.ChildCount;
            for (int i = 0; i < count; i++)
            {
                ITreeTableNode child = modelParent.GetChild(i);
                if (child == null)
                    continue;
                TreeTableViewNode node;
                if (!(_map.TryGetValue(child, out node) && oldSet.Contains(node) && kept.Add(node)))
                {
                    node = CreateViewNode(child, parent);
                    kept.Add(node);
                }
                updated.Add(node);
            }
            List<TreeTableViewNode> dropped = old.FindAll(node => !kept.Contains(node));
            old.Clear();
            old.AddRange(updated);
            RowsChanged();
            foreach (TreeTableViewNode node in dropped)
                DropSubtree(node);
        }

        private void DropSubtree(TreeTableViewNode node)
        {
            OnViewNodeRemoved(node);
            TreeTableViewNode mapped;
            if (node.ModelNode != null && _map.TryGetValue(node.ModelNode, out mapped) && mapped == node)
                _map.Remove(node.ModelNode);
            _pending.Remove(node);
            foreach (TreeTableViewNode child in node.LoadedNodes.InnerList)
                DropSubtree(child);
            TreeTableViewNode.Attach(node, null, null);
        }

        // A node leaves the view: it is no longer selected, focused or edited.
        internal void OnViewNodeRemoved(TreeTableViewNode node)
        {
            if (_editNode == node)
                CancelEditQuietly();
            bool bSelectionChanged = RemoveFromSelection(node);
            if (_focused != null && IsSelfOrAncestor(node, _focused))
                _focused = null;
            if (_anchor != null && IsSelfOrAncestor(node, _anchor))
                _anchor = null;
            if (bSelectionChanged)
                OnSelectionChanged(EventArgs.Empty);
        }

        private bool RemoveFromSelection(TreeTableViewNode node)
        {
            bool bChanged = _selection.Deselect(node);
            foreach (TreeTableViewNode child in node.LoadedNodes.InnerList)
                bChanged |= RemoveFromSelection(child);
            return bChanged;
        }

        private static bool IsSelfOrAncestor(TreeTableViewNode ancestor, TreeTableViewNode node)
        {
            for (TreeTableViewNode n = node; n != null; n = n.Parent)
            {
                if (n == ancestor)
                    return true;
            }
            return false;
        }

        internal void OnViewNodesChanged()
        {
            RowsChanged();
        }

        public void BeginUpdate()
        {
            _updateCount++;
        }

        public void EndUpdate()
        {
            if (_updateCount > 0)
                _updateCount--;
            if (_updateCount == 0)
            {
                FlushPending();
                RowsChanged();
            }
        }

        #endregion

        #region Rows

        private void RowsChanged()
        {
            // Children made while the rows are being listed are listed with them.
            if (_buildingRows)
                return;
            _rows = null;
            _adjustPending = KeepColumnWidthsAdjusted;
            _scrollBarsPending = true;
            if (_updateCount == 0)
                Invalidate();
        }

        private List<TreeTableViewNode> Rows
        {
            get
            {
                if (_rows == null)
                {
                    EnsureRoots();
                    FlushPending();
                    _buildingRows = true;
                    try
                    {
                        _rowsVersion++;
                        List<TreeTableViewNode> rows = new List<TreeTableViewNode>();
                        AddRows(_nodes, rows);
                        _rows = rows;
                    }
                    finally
                    {
                        _buildingRows = false;
                    }
                }
                return _rows;
            }
        }

        private void AddRows(TreeTableViewNodeCollection nodes, List<TreeTableViewNode> rows)
        {
            foreach (TreeTableViewNode node in nodes.InnerList)
            {
                node.Row = rows.Count;
                node.RowVersion = _rowsVersion;
                rows.Add(node);
                if (node.IsExpanded)
                {
                    EnsureChildren(node);
                    AddRows(node.LoadedNodes, rows);
                }
            }
        }

        public int GetRowOfNode(TreeTableViewNode node)
        {
            if (node == null || node.View != this)
                return -1;
            List<TreeTableViewNode> rows = Rows;
            return node.RowVersion == _rowsVersion && node.Row < rows.Count && rows[node.Row] == node ? node.Row : -1;
        }

        public TreeTableViewNode GetNodeAtRow(int nRow)
        {
            List<TreeTableViewNode> rows = Rows;
            return nRow >= 0 && nRow < rows.Count ? rows[nRow] : null;
        }

        /// <summary>The number of root nodes, or with bIncludeSubTrees of all nodes.</summary>
        public int GetNodeCount(bool bIncludeSubTrees)
        {
            int count = 0;
            foreach (TreeTableViewNode node in Nodes)
                count += 1 + (bIncludeSubTrees ? node.GetNodeCount(true) : 0);
            return count;
        }

        private int RowHeight
        {
            get { return Math.Max(Font.Height + 4, 18); }
        }

        private int HeaderHeight
        {
            get { return HeaderStyle == ColumnHeaderStyle.None ? 0 : Font.Height + 8; }
        }

        private int RowAreaWidth
        {
            get { return ClientSize.Width - (_vScroll.Visible ? _vScroll.Width : 0); }
        }

        private int RowAreaHeight
        {
            get { return ClientSize.Height - HeaderHeight - (_hScroll.Visible ? _hScroll.Height : 0); }
        }

        private int RowsOnScreen
        {
            get { return Math.Max(1, RowAreaHeight / RowHeight); }
        }

        internal bool IsRowDisplayed(int nRow)
        {
            return nRow >= _topRow && nRow < _topRow + (RowAreaHeight + RowHeight - 1) / RowHeight;
        }

        private int IndentWidth(TreeTableViewNode node)
        {
            return (node.Level + (ShowRootLines ? 1 : 0)) * Indent;
        }

        internal Rectangle GetRowBounds(TreeTableViewNode node)
        {
            int row = GetRowOfNode(node);
            if (row < 0)
                return Rectangle.Empty;
            return new Rectangle(-_hOffset, HeaderHeight + (row - _topRow) * RowHeight, TotalColumnWidth, RowHeight);
        }

        internal Rectangle GetCellBounds(TreeTableViewNode node, int nColumnIndex, CellBoundsPortion portion)
        {
            int row = GetRowOfNode(node);
            if (row < 0 || nColumnIndex < 0 || nColumnIndex >= _columns.Count)
                return Rectangle.Empty;
            Rectangle cell = new Rectangle(ColumnLeft(nColumnIndex), HeaderHeight + (row - _topRow) * RowHeight, ColumnWidth(nColumnIndex), RowHeight);
            bool bWhole = (portion & (CellBoundsPortion.Cell | CellBoundsPortion.LevelIndent)) != 0;
            if (nColumnIndex == 0 && !bWhole)
            {
                int indent = Math.Min(IndentWidth(node), cell.Width);
                cell.X += indent;
                cell.Width -= indent;
            }
            return cell;
        }

        public TreeTableViewNode GetNodeAt(int x, int y)
        {
            int col;
            return GetNodeAt(x, y, out col);
        }

        public TreeTableViewNode GetNodeAt(int x, int y, out int col)
        {
            col = -1;
            if (y < HeaderHeight || y >= HeaderHeight + RowAreaHeight)
                return null;
            TreeTableViewNode node = GetNodeAtRow(_topRow + (y - HeaderHeight) / RowHeight);
            if (node != null)
                col = ColumnAtX(x);
            return node;
        }

        private void ScrollToRow(int nRow)
        {
            if (_scrollBarsPending)
                UpdateScrollBars();
            int max = Math.Max(0, Rows.Count - RowsOnScreen);
            nRow = Math.Max(0, Math.Min(nRow, max));
            if (nRow == _topRow)
                return;
            CancelEditQuietly();
            _topRow = nRow;
            if (_vScroll.Visible)
                _vScroll.Value = Math.Min(_topRow, _vScroll.Maximum);
            Invalidate();
            if (Scroll != null)
                Scroll(this, EventArgs.Empty);
        }

        private void ScrollHorizontally(int x)
        {
            x = Math.Max(0, Math.Min(x, Math.Max(0, TotalColumnWidth - RowAreaWidth)));
            if (x == _hOffset)
                return;
            CancelEditQuietly();
            _hOffset = x;
            if (_hScroll.Visible)
                _hScroll.Value = Math.Min(_hOffset, _hScroll.Maximum);
            Invalidate();
            if (Scroll != null)
                Scroll(this, EventArgs.Empty);
        }

        private void UpdateScrollBars()
        {
            if (_updateCount > 0)
                return;
            _scrollBarsPending = false;
            int rowCount = Rows.Count;
            bool bH = Scrollable && TotalColumnWidth > ClientSize.Width;
            _hScroll.Visible = bH;
            bool bV = Scrollable && rowCount > Math.Max(1, (ClientSize.Height - HeaderHeight - (bH ? _hScroll.Height : 0)) / RowHeight);
            _vScroll.Visible = bV;
            if (!bH && Scrollable && TotalColumnWidth > RowAreaWidth)
                _hScroll.Visible = bH = true;
            int onScreen = RowsOnScreen;
            if (bV)
            {
                _vScroll.SetBounds(ClientSize.Width - _vScroll.Width, HeaderHeight, _vScroll.Width, Math.Max(0, ClientSize.Height - HeaderHeight - (bH ? _hScroll.Height : 0)));
                _vScroll.Minimum = 0;
                _vScroll.LargeChange = onScreen;
                _vScroll.SmallChange = 1;
                _vScroll.Maximum = Math.Max(0, rowCount - 1);
            }
            if (bH)
            {
                _hScroll.SetBounds(0, ClientSize.Height - _hScroll.Height, RowAreaWidth, _hScroll.Height);
                _hScroll.Minimum = 0;
                _hScroll.LargeChange = Math.Max(1, RowAreaWidth);
                _hScroll.SmallChange = 20;
                _hScroll.Maximum = Math.Max(0, TotalColumnWidth - 1);
            }
            int maxTop = Math.Max(0, rowCount - onScreen);
            if (_topRow > maxTop)
                _topRow = maxTop;
            if (bV)
                _vScroll.Value = Math.Min(_topRow, _vScroll.Maximum);
            int maxH = Math.Max(0, TotalColumnWidth - RowAreaWidth);
            if (_hOffset > maxH)
                _hOffset = maxH;
            if (bH)
                _hScroll.Value = Math.Min(_hOffset, _hScroll.Maximum);
        }

        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);
            UpdateScrollBars();
            Invalidate();
        }

        protected override void OnFontChanged(EventArgs e)
        {
            base.OnFontChanged(e);
            UpdateScrollBars();
            Invalidate();
        }

        #endregion

        #region Expand and collapse

        internal void ExpandNode(TreeTableViewNode node)
        {
            if (node.IsExpanded)
                return;
            TreeTableViewCancelEventArgs args = new TreeTableViewCancelEventArgs(node, false, TreeTableViewAction.Expand);
            if (BeforeExpand != null)
                BeforeExpand(this, args);
            if (args.Cancel || node.View != this)
                return;
            EnsureChildren(node);
            node.IsExpanded = true;
            RowsChanged();
            if (AfterExpand != null)
                AfterExpand(this, new TreeTableViewEventArgs(node));
        }

        internal void CollapseNode(TreeTableViewNode node)
        {
            if (!node.IsExpanded)
                return;
            TreeTableViewCancelEventArgs args = new TreeTableViewCancelEventArgs(node, false, TreeTableViewAction.Collapse);
            if (BeforeCollapse != null)
                BeforeCollapse(this, args);
            if (args.Cancel)
                return;
            if (_editNode != null && _editNode != node && IsSelfOrAncestor(node, _editNode))
                CancelEditQuietly();
            node.IsExpanded = false;
            // What is hidden below the node cannot stay focused or selected: the node takes over.
            if (_focused != null && _focused != node && IsSelfOrAncestor(node, _focused))
                _focused = node;
            bool bHiddenSelected = false;
            foreach (TreeTableViewNode selected in new List<TreeTableViewNode>(_selection))
            {
                if (selected != node && IsSelfOrAncestor(node, selected))
                {
                    _selection.Deselect(selected);
                    bHiddenSelected = true;
                }
            }
            if (bHiddenSelected)
            {
                _selection.Select(node);
                OnSelectionChanged(EventArgs.Empty);
            }
            RowsChanged();
            if (AfterCollapse != null)
                AfterCollapse(this, new TreeTableViewEventArgs(node));
        }

        private void ExpandParents(TreeTableViewNode node)
        {
            List<TreeTableViewNode> parents = new List<TreeTableViewNode>();
            for (TreeTableViewNode p = node.Parent; p != null; p = p.Parent)
                parents.Add(p);
            for (int i = parents.Count - 1; i >= 0; i--)
                ExpandNode(parents[i]);
        }

        public void ExpandAll()
        {
            BeginUpdate();
            try
            {
                foreach (TreeTableViewNode node in Nodes.InnerList.ToArray())
                    ExpandSubtree(node, 0);
            }
            finally
            {
                EndUpdate();
            }
        }

        private void ExpandSubtree(TreeTableViewNode node, int depth)
        {
            // A model whose nodes make new children without end is cut at a depth no tree reaches.
            if (depth > 256)
                return;
            if (node.HasChildNodes)
                ExpandNode(node);
            if (!node.IsExpanded)
                return;
            foreach (TreeTableViewNode child in node.LoadedNodes.InnerList.ToArray())
                ExpandSubtree(child, depth + 1);
        }

        public void CollapseAll()
        {
            BeginUpdate();
            try
            {
                foreach (TreeTableViewNode node in Nodes.InnerList.ToArray())
                    node.CollapseAll();
            }
            finally
            {
                EndUpdate();
            }
        }

        /// <summary>Remembers which nodes are expanded, for RestoreExpandedNodes.</summary>
        public void StoreExpandedNodes()
        {
            _storedExpanded = new HashSet<object>(ReferenceComparer.Instance);
            StoreExpanded(Nodes);
        }

        private void StoreExpanded(TreeTableViewNodeCollection nodes)
        {
            foreach (TreeTableViewNode node in nodes.InnerList)
            {
                if (node.IsExpanded)
                    _storedExpanded.Add((object)node.ModelNode ?? node);
                StoreExpanded(node.LoadedNodes);
            }
        }

        public void RestoreExpandedNodes()
        {
            if (_storedExpanded == null)
                return;
            BeginUpdate();
            try
            {
                RestoreExpanded(Nodes);
            }
            finally
            {
                EndUpdate();
            }
        }

        private void RestoreExpanded(TreeTableViewNodeCollection nodes)
        {
            foreach (TreeTableViewNode node in nodes.InnerList.ToArray())
            {
                if (_storedExpanded.Contains((object)node.ModelNode ?? node))
                    ExpandNode(node);
                else
                    CollapseNode(node);
                if (node.ChildrenLoaded || node.ModelNode == null)
                    RestoreExpanded(node.LoadedNodes);
            }
        }

        internal void EnsureNodeVisible(TreeTableViewNode node, int nColumnIndex)
        {
            ExpandParents(node);
            if (_scrollBarsPending)
                UpdateScrollBars();
            int row = GetRowOfNode(node);
            if (row < 0)
                return;
            if (row < _topRow)
                ScrollToRow(row);
            else if (row >= _topRow + RowsOnScreen)
                ScrollToRow(row - RowsOnScreen + 1);
            if (nColumnIndex >= 0 && nColumnIndex < _columns.Count)
            {
                int left = ColumnLeft(nColumnIndex) + _hOffset;
                int width = ColumnWidth(nColumnIndex);
                if (left < _hOffset)
                    ScrollHorizontally(left);
                else if (left + width > _hOffset + RowAreaWidth)
                    ScrollHorizontally(Math.Min(left, left + width - RowAreaWidth));
            }
        }

        #endregion

        #region Selection and focus

        internal void SetNodeSelected(TreeTableViewNode node, bool bSelected)
        {
            bool bChanged;
            if (bSelected)
            {
                bChanged = false;
                if (!MultiSelect)
                {
                    foreach (TreeTableViewNode other in new List<TreeTableViewNode>(_selection))
                    {
                        if (other != node)
                            bChanged |= _selection.Deselect(other);
                    }
                }
                bChanged |= _selection.Select(node);
            }
            else
            {
                bChanged = _selection.Deselect(node);
            }
            if (bChanged)
            {
                Invalidate();
                OnSelectionChanged(EventArgs.Empty);
            }
        }

        public void DeselectAll()
        {
            if (_selection.Count == 0)
                return;
            _selection.DeselectAll();
            Invalidate();
            OnSelectionChanged(EventArgs.Empty);
        }

        protected virtual void OnSelectionChanged(EventArgs e)
        {
            if (_selectionBatch > 0)
            {
                _selectionChanged = true;
                return;
            }
            if (SelectionChanged != null)
                SelectionChanged(this, e);
        }

        internal void SetFocusedNode(TreeTableViewNode node, int nColumnIndex)
        {
            if (node != null && node.View != this)
                return;
            if (_editNode != null && (_editNode != node || _editColumn != nColumnIndex))
                EndEditCell(false);
            _focused = node;
            _focusedColumn = Math.Max(0, nColumnIndex);
            Invalidate();
        }

        public TreeTableViewNode GetFocusedNode(out int nColumnIndex)
        {
            nColumnIndex = _focused != null ? _focusedColumn : -1;
            return _focused;
        }

        // Selects node alone, or with Ctrl/Shift adds it or the range from the anchor.
        private void SelectByUser(TreeTableViewNode node, Keys modifiers)
        {
            _selectionBatch++;
            try
            {
                if (MultiSelect && (modifiers & Keys.Shift) != 0 && _anchor != null && GetRowOfNode(_anchor) >= 0)
                {
                    int from = GetRowOfNode(_anchor);
                    int to = GetRowOfNode(node);
                    if ((modifiers & Keys.Control) == 0)
                        ClearSelectionQuietly();
                    for (int r = Math.Min(from, to); r <= Math.Max(from, to); r++)
                        _selectionChanged |= _selection.Select(Rows[r]);
                }
                else if (MultiSelect && (modifiers & Keys.Control) != 0)
                {
                    if (!_selection.Deselect(node))
                        _selection.Select(node);
                    _selectionChanged = true;
                    _anchor = node;
                }
                else
                {
                    if (!(_selection.Count == 1 && _selection.Contains(node)))
                    {
                        ClearSelectionQuietly();
                        _selection.Select(node);
                        _selectionChanged = true;
                    }
                    _anchor = node;
                }
            }
            finally
            {
                _selectionBatch--;
            }
            Invalidate();
            if (_selectionChanged)
            {
                _selectionChanged = false;
                OnSelectionChanged(EventArgs.Empty);
            }
        }

        private void ClearSelectionQuietly()
        {
            if (_selection.Count > 0)
            {
                _selection.DeselectAll();
                _selectionChanged = true;
            }
        }

        #endregion

        #region Editing

        internal bool IsEditingCell(TreeTableViewNode node, int nColumnIndex)
        {
            return _editControl != null && _editNode == node && _editColumn == nColumnIndex;
        }

        /// <summary>
        /// Opens the column's editor on the cell. An editor that completes the edit at once (a
        /// check box) gives its value straight away; otherwise its control is placed over the
        /// cell until Enter, Escape or leaving it ends the edit.
        /// </summary>
        internal void BeginEditCell(TreeTableViewNode node, int nColumnIndex, char cImmediate)
        {
            if (node == null || node.View != this || !IsCellEditable(node, nColumnIndex))
                return;
            ITreeTableViewEditor editor = GetColumnEditor(nColumnIndex);
            if (editor == null)
                return;
            if (_editControl != null)
                EndEditCell(false);
            TreeTableViewEditEventArgs before = new TreeTableViewEditEventArgs(node, nColumnIndex, node.CellValues[nColumnIndex]);
            if (BeforeEdit != null)
                BeforeEdit(this, before);
            if (before.Cancel)
                return;
            EnsureNodeVisible(node, nColumnIndex);
            _focused = node;
            _focusedColumn = nColumnIndex;
            bool bEditComplete = false;
            Control control = editor.BeginEdit(node, nColumnIndex, cImmediate, ref bEditComplete);
            if (bEditComplete)
            {
                object value = editor.AcceptEdit(node, control);
                if (control != null)
                    control.Dispose();
                CommitValue(node, nColumnIndex, value);
                return;
            }
            if (control == null)
                return;
            _editControl = control;
            _editNode = node;
            _editColumn = nColumnIndex;
            _editEditor = editor;
            if (control.Bounds.IsEmpty)
                control.Bounds = GetCellBounds(node, nColumnIndex, CellBoundsPortion.Content);
            control.KeyDown += OnEditControlKeyDown;
            control.Leave += OnEditControlLeave;
            Controls.Add(control);
            // Mono shows the scroll bars of an autoscrolling editor (113's hotkey action panel) only on a layout after its handle exists.
            control.PerformLayout();
            control.BringToFront();
            control.Focus();
        }

        private void OnEditControlKeyDown(object sender, KeyEventArgs e)
        {
            if (sender != _editControl)
                return;
            if (e.KeyCode == Keys.Escape)
            {
                e.Handled = true;
                EndEditCell(true);
                Focus();
            }
            else if (e.KeyCode == Keys.Enter && !(sender is TextBoxBase && ((TextBoxBase)sender).Multiline && !e.Control))
            {
                e.Handled = true;
                EndEditCell(false);
                Focus();
            }
        }

        private void OnEditControlLeave(object sender, EventArgs e)
        {
            if (sender != _editControl)
                return;
            // A drop-down or dialog of the editor can take the focus for a moment.
            BeginInvokeIfPossible(() =>
            {
                if (sender == _editControl && !_editControl.ContainsFocus)
                    EndEditCell(false);
            });
        }

        private void BeginInvokeIfPossible(MethodInvoker action)
        {
            if (IsHandleCreated)
                BeginInvoke(action);
            else
                action();
        }

        /// <summary>Ends the edit in progress: the editor's value is accepted, or with bCancel thrown away.</summary>
        internal void EndEditCell(bool bCancel)
        {
            if (_editControl == null || _endingEdit)
                return;
            _endingEdit = true;
            Control control = _editControl;
            TreeTableViewNode node = _editNode;
            int nColumnIndex = _editColumn;
            ITreeTableViewEditor editor = _editEditor;
            try
            {
                object value = null;
                bool bAccepted = false;
                if (!bCancel)
                {
                    try
                    {
                        value = editor.AcceptEdit(node, control);
                        bAccepted = true;
                    }
                    catch (Exception)
                    {
                        // A value the editor cannot read back ends the edit as cancelled.
                    }
                }
                DetachEditControl();
                if (bAccepted)
                    CommitValue(node, nColumnIndex, value);
                else if (AfterEditCancelled != null)
                    AfterEditCancelled(this, new TreeTableViewEditEventArgs(node, nColumnIndex, null));
            }
            finally
            {
                _endingEdit = false;
            }
            Invalidate();
        }

        private void CancelEditQuietly()
        {
            if (_editControl != null && !_endingEdit)
                EndEditCell(true);
        }

        private void DetachEditControl()
        {
            Control control = _editControl;
            _editControl = null;
            _editNode = null;
            _editColumn = -1;
            _editEditor = null;
            if (control != null)
            {
                control.KeyDown -= OnEditControlKeyDown;
                control.Leave -= OnEditControlLeave;
                Controls.Remove(control);
                control.Dispose();
            }
        }

        private void CommitValue(TreeTableViewNode node, int nColumnIndex, object value)
        {
            TreeTableViewEditEventArgs args = new TreeTableViewEditEventArgs(node, nColumnIndex, value);
            if (AfterEdit != null)
                AfterEdit(this, args);
            if (args.Cancel)
            {
                if (AfterEditCancelled != null)
                    AfterEditCancelled(this, args);
                return;
            }
            if (node.ModelNode != null)
            {
                node.ModelNode.SetValue(nColumnIndex, args.Value);
                node.InvalidateCellValues();
            }
            else
            {
                while (node.CellValues.Count <= nColumnIndex)
                    node.CellValues.Add(null);
                node.CellValues[nColumnIndex] = args.Value;
            }
            _adjustPending = KeepColumnWidthsAdjusted;
            Invalidate();
            if (AfterEditAccepted != null)
                AfterEditAccepted(this, args);
        }

        /// <summary>The position (e.g. the caret) inside the open editor of the cell, or -1.</summary>
        public long GetEditPositionOffset(TreeTableViewNode node, int nColumnIndex)
        {
            ITreeTableViewEditor2 editor = _editEditor as ITreeTableViewEditor2;
            if (editor != null && IsEditingCell(node, nColumnIndex))
                return editor.GetPositionOffset(_editControl);
            return -1;
        }

        /// <summary>Opens the editor of the cell if needed and puts its position (the caret) at lOffset.</summary>
        public void SetEditPositionOffset(TreeTableViewNode node, int nColumnIndex, long lOffset, bool bSelect)
        {
            if (!IsEditingCell(node, nColumnIndex))
                BeginEditCell(node, nColumnIndex, '\0');
            ITreeTableViewEditor2 editor = _editEditor as ITreeTableViewEditor2;
            if (editor != null && IsEditingCell(node, nColumnIndex))
                editor.SetPositionOffset(lOffset, _editControl);
        }

        #endregion

        #region Painting

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            if (_adjustPending && _updateCount == 0)
                AdjustColumnsIfKept();
            if (_scrollBarsPending)
                UpdateScrollBars();
            Graphics g = e.Graphics;
            List<TreeTableViewNode> rows = Rows;
            int rowHeight = RowHeight;
            int top = HeaderHeight;
            int areaWidth = RowAreaWidth;
            int areaHeight = RowAreaHeight;
            Rectangle rowArea = new Rectangle(0, top, Math.Max(0, areaWidth), Math.Max(0, areaHeight));
            bool bShowSelection = Focused || ContainsFocus || !HideSelection;
            using (Brush back = new SolidBrush(BackColor))
                g.FillRectangle(back, rowArea);
            int last = Math.Min(rows.Count, _topRow + areaHeight / rowHeight + 1);
            for (int r = _topRow; r < last; r++)
            {
                TreeTableViewNode node = rows[r];
                int y = top + (r - _topRow) * rowHeight;
                Rectangle rowRect = new Rectangle(-_hOffset, y, TotalColumnWidth, rowHeight);
                if (bShowSelection && _selection.Contains(node))
                {
                    using (Brush sel = new SolidBrush(Focused || ContainsFocus ? SystemColors.Highlight : SystemColors.Control))
                        g.FillRectangle(sel, Rectangle.Intersect(rowRect, rowArea));
                }
                foreach (int c in Order)
                {
                    Rectangle cell = new Rectangle(ColumnLeft(c), y, ColumnWidth(c), rowHeight);
                    Rectangle clip = Rectangle.Intersect(cell, rowArea);
                    if (clip.Width <= 0 || clip.Height <= 0)
                        continue;
                    GraphicsStateSafe(g, clip, () =>
                    {
                        if (c == 0)
                            DrawTreePart(g, node, cell);
                        if (c < ModelColumnCount && c < node.CellValues.Count)
                        {
                            try { GetColumnRenderer(c).DrawCell(node, c, g); }
                            catch (Exception) { }
                        }
                    });
                    if (GridLines)
                    {
                        using (Pen grid = new Pen(SystemColors.ControlLight))
                        {
                            g.DrawLine(grid, cell.Right - 1, cell.Top, cell.Right - 1, cell.Bottom - 1);
                            g.DrawLine(grid, cell.Left, cell.Bottom - 1, cell.Right - 1, cell.Bottom - 1);
                        }
                    }
                }
                if (node == _focused && (Focused || ContainsFocus) && _editControl == null)
                {
                    Rectangle focus = GetCellBounds(node, _focusedColumn, CellBoundsPortion.Content);
                    if (!focus.IsEmpty)
                        ControlPaint.DrawFocusRectangle(g, Rectangle.Intersect(focus, rowArea));
                }
            }
            if (HeaderStyle != ColumnHeaderStyle.None)
                DrawHeader(g, areaWidth);
        }

        private static void GraphicsStateSafe(Graphics g, Rectangle clip, Action draw)
        {
            Region old = g.Clip;
            try
            {
                g.SetClip(clip);
                draw();
            }
            finally
            {
                g.Clip = old;
            }
        }

        private void DrawTreePart(Graphics g, TreeTableViewNode node, Rectangle cell)
        {
            int level = node.Level + (ShowRootLines ? 1 : 0);
            int midY = cell.Top + cell.Height / 2;
            if (ShowLines && Indent > 0)
            {
                using (Pen pen = new Pen(SystemColors.GrayText) { DashStyle = System.Drawing.Drawing2D.DashStyle.Dot })
                {
                    // The lines of the parents that have further children below.
                    TreeTableViewNode p = node.Parent;
                    for (int l = level - 2; l >= 0 && p != null; l--, p = p.Parent)
                    {
                        if (p.NextNode != null)
                        {
                            int x = cell.Left + l * Indent + Indent / 2;
                            g.DrawLine(pen, x, cell.Top, x, cell.Bottom);
                        }
                    }
                    if (level > 0)
                    {
                        int x = cell.Left + (level - 1) * Indent + Indent / 2;
                        g.DrawLine(pen, x, node.PrevNode != null || node.Parent != null ? cell.Top : midY, x, node.NextNode != null ? cell.Bottom : midY);
                        g.DrawLine(pen, x, midY, x + Indent / 2, midY);
                    }
                }
            }
            if (ShowPlusMinus && level > 0 && node.HasChildNodes)
            {
                int x = cell.Left + (level - 1) * Indent + Indent / 2;
                Rectangle box = new Rectangle(x - 4, midY - 4, 8, 8);
                g.FillRectangle(SystemBrushes.Window, box);
                g.DrawRectangle(SystemPens.GrayText, box);
                g.DrawLine(SystemPens.WindowText, box.Left + 2, midY, box.Right - 2, midY);
                if (!node.IsExpanded)
                    g.DrawLine(SystemPens.WindowText, x, box.Top + 2, x, box.Bottom - 2);
            }
        }

        private void DrawHeader(Graphics g, int areaWidth)
        {
            Rectangle header = new Rectangle(0, 0, ClientSize.Width, HeaderHeight);
            g.FillRectangle(SystemBrushes.Control, header);
            foreach (int c in Order)
            {
                Rectangle cell = new Rectangle(ColumnLeft(c), 0, ColumnWidth(c), HeaderHeight);
                if (cell.Right < 0 || cell.Left > areaWidth)
                    continue;
                ControlPaint.DrawBorder3D(g, cell, Border3DStyle.Etched, Border3DSide.Right | Border3DSide.Bottom);
                TreeTableViewColumn column = _columns[c];
                Rectangle text = new Rectangle(cell.Left + 4, cell.Top, Math.Max(0, cell.Width - 8 - (c == _sortColumn ? 12 : 0)), cell.Height);
                TextFormatFlags flags = TextFormatFlags.VerticalCenter | TextFormatFlags.EndEllipsis | TextFormatFlags.SingleLine;
                if (column.TextAlign == HorizontalAlignment.Center)
                    flags |= TextFormatFlags.HorizontalCenter;
                else if (column.TextAlign == HorizontalAlignment.Right)
                    flags |= TextFormatFlags.Right;
                TextRenderer.DrawText(g, column.Text, Font, text, SystemColors.ControlText, flags);
                if (c == _sortColumn && cell.Width > 16)
                {
                    int x = cell.Right - 12;
                    int y = cell.Top + cell.Height / 2;
                    Point[] arrow = _sortOrder == SortOrder.Ascending
                        ? new[] { new Point(x, y + 2), new Point(x + 8, y + 2), new Point(x + 4, y - 2) }
                        : new[] { new Point(x, y - 2), new Point(x + 8, y - 2), new Point(x + 4, y + 2) };
                    g.FillPolygon(SystemBrushes.ControlDark, arrow);
                }
            }
        }

        protected override void OnGotFocus(EventArgs e)
        {
            base.OnGotFocus(e);
            Invalidate();
        }

        protected override void OnLostFocus(EventArgs e)
        {
            base.OnLostFocus(e);
            Invalidate();
        }

        #endregion

        #region Mouse and keyboard

        private int HeaderBorderAt(int x)
        {
            int left = -_hOffset;
            foreach (int c in Order)
            {
                left += ColumnWidth(c);
                if (Math.Abs(x - left) <= 3)
                    return c;
            }
            return -1;
        }

        private bool IsOnPlusMinus(TreeTableViewNode node, int x)
        {
            if (!ShowPlusMinus || !node.HasChildNodes)
                return false;
            int level = node.Level + (ShowRootLines ? 1 : 0);
            if (level == 0)
                return false;
            int left = ColumnLeft(0) + (level - 1) * Indent;
            return x >= left && x < left + Indent;
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            _mouseDownPoint = e.Location;
            _mouseDownButton = e.Button;
            _mouseDownNode = null;
            _dragRaised = false;
            if (!Focused && !ContainsFocus || ForceFocusOnClick)
                Focus();
            if (HeaderStyle != ColumnHeaderStyle.None && e.Y < HeaderHeight)
            {
                int border = e.Button == MouseButtons.Left ? HeaderBorderAt(e.X) : -1;
                if (border >= 0)
                {
                    _resizeColumn = border;
                    _resizeStartX = e.X;
                    _resizeStartWidth = ColumnWidth(border);
                }
                base.OnMouseDown(e);
                return;
            }
            int col;
            TreeTableViewNode node = GetNodeAt(e.X, e.Y, out col);
            if (node != null)
            {
                _mouseDownNode = node;
                if (e.Button == MouseButtons.Left && IsOnPlusMinus(node, e.X))
                {
                    if (node.IsExpanded)
                        CollapseNode(node);
                    else
                        ExpandNode(node);
                }
                else if (e.Button == MouseButtons.Left || !_selection.Contains(node))
                {
                    // A second click on the focused cell opens its editor, unless it is the second click of a double click.
                    int now = Environment.TickCount;
                    bool bWasFocusedCell = node == _focused && col == _focusedColumn && _selection.Contains(node)
                        && unchecked(now - _lastClickTicks) > SystemInformation.DoubleClickTime;
                    _lastClickTicks = now;
                    SelectByUser(node, ModifierKeys);
                    SetFocusedNode(node, col);
                    if (e.Button == MouseButtons.Left && col >= 0 && (ModifierKeys & (Keys.Control | Keys.Shift)) == 0)
                    {
                        ITreeTableViewEditor editor = IsCellEditable(node, col) ? GetColumnEditor(col) : null;
                        bool bOneClick = false;
                        if (editor != null)
                        {
                            try { bOneClick = editor.OneClickEdit(node, col); }
                            catch (Exception) { }
                        }
                        if (editor != null && (bOneClick || (bWasFocusedCell && !OpenEditOnDblClk)))
                            BeginEditCell(node, col, '\0');
                    }
                }
            }
            base.OnMouseDown(e);
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            if (_resizeColumn >= 0)
            {
                _columns[_resizeColumn].Width = Math.Max(8, _resizeStartWidth + e.X - _resizeStartX);
                UpdateScrollBars();
                Invalidate();
            }
            else if (HeaderStyle != ColumnHeaderStyle.None && e.Y < HeaderHeight && HeaderBorderAt(e.X) >= 0)
            {
                Cursor.Current = Cursors.VSplit;
            }
            else if (_mouseDownNode != null && !_dragRaised && e.Button != MouseButtons.None
                && (Math.Abs(e.X - _mouseDownPoint.X) > SystemInformation.DragSize.Width / 2 || Math.Abs(e.Y - _mouseDownPoint.Y) > SystemInformation.DragSize.Height / 2))
            {
                _dragRaised = true;
                if (NodeDrag != null)
                    NodeDrag(this, new TreeTableViewDragEventArgs(_mouseDownNode, _mouseDownButton));
            }
            else if (e.Button == MouseButtons.None)
            {
                UpdateToolTip(e.X, e.Y);
            }
            base.OnMouseMove(e);
        }

        private void UpdateToolTip(int x, int y)
        {
            int col;
            TreeTableViewNode node = GetNodeAt(x, y, out col);
            string text = null;
            if (node != null && col >= 0 && col < ModelColumnCount)
            {
                try
                {
                    ITreeTableNode2 node2 = node.ModelNode as ITreeTableNode2;
                    if (node2 != null)
                        text = node2.GetToolTipText(col);
                    ITreeTableViewRenderer2 renderer2 = GetColumnRenderer(col) as ITreeTableViewRenderer2;
                    if (string.IsNullOrEmpty(text) && renderer2 != null && renderer2.NeedsTooltip(node, col))
                        text = renderer2.GetStringRepresentation(node, col);
                }
                catch (Exception)
                {
                    text = null;
                }
            }
            if (text != _toolTipText)
            {
                _toolTipText = text;
                _toolTip.SetToolTip(this, text ?? string.Empty);
            }
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            if (_resizeColumn >= 0)
            {
                _resizeColumn = -1;
                OnColumnWidthChanged(EventArgs.Empty);
            }
            else if (HeaderStyle != ColumnHeaderStyle.None && e.Y < HeaderHeight && _mouseDownPoint.Y < HeaderHeight)
            {
                int col = ColumnAtX(e.X);
                if (col >= 0 && e.Button == MouseButtons.Left && HeaderStyle == ColumnHeaderStyle.Clickable && ColumnClick != null)
                    ColumnClick(this, new ColumnClickEventArgs(col));
                else if (col >= 0 && e.Button == MouseButtons.Right && ColumnRClick != null)
                    ColumnRClick(this, e);
            }
            _mouseDownNode = null;
            base.OnMouseUp(e);
        }

        protected override void OnMouseDoubleClick(MouseEventArgs e)
        {
            if (HeaderStyle != ColumnHeaderStyle.None && e.Y < HeaderHeight)
            {
                int border = HeaderBorderAt(e.X);
                if (border >= 0)
                    AdjustColumnWidth(border, true);
            }
            else
            {
                int col;
                TreeTableViewNode node = GetNodeAt(e.X, e.Y, out col);
                if (node != null && e.Button == MouseButtons.Left && !IsOnPlusMinus(node, e.X))
                {
                    if (OpenEditOnDblClk && IsCellEditable(node, col))
                        BeginEditCell(node, col, '\0');
                    else if (ToggleOnDblClk && node.HasChildNodes)
                    {
                        if (node.IsExpanded)
                            CollapseNode(node);
                        else
                            ExpandNode(node);
                    }
                }
            }
            base.OnMouseDoubleClick(e);
        }

        protected override void OnMouseWheel(MouseEventArgs e)
        {
            base.OnMouseWheel(e);
            ScrollToRow(_topRow - Math.Sign(e.Delta) * Math.Max(1, SystemInformation.MouseWheelScrollLines));
        }

        protected override bool IsInputKey(Keys keyData)
        {
            switch (keyData & Keys.KeyCode)
            {
                case Keys.Up:
                case Keys.Down:
                case Keys.Left:
                case Keys.Right:
                case Keys.Home:
                case Keys.End:
                case Keys.PageUp:
                case Keys.PageDown:
                    return true;
            }
            return base.IsInputKey(keyData);
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            base.OnKeyDown(e);
            if (e.Handled)
                return;
            List<TreeTableViewNode> rows = Rows;
            int row = _focused != null ? GetRowOfNode(_focused) : -1;
            int target = -1;
            switch (e.KeyCode)
            {
                case Keys.Up:
                    target = row > 0 ? row - 1 : 0;
                    break;
                case Keys.Down:
                    target = row < 0 ? 0 : Math.Min(rows.Count - 1, row + 1);
                    break;
                case Keys.PageUp:
                    target = Math.Max(0, row - RowsOnScreen);
                    break;
                case Keys.PageDown:
                    target = Math.Min(rows.Count - 1, Math.Max(0, row) + RowsOnScreen);
                    break;
                case Keys.Home:
                    target = 0;
                    break;
                case Keys.End:
                    target = rows.Count - 1;
                    break;
                case Keys.Left:
                case Keys.Subtract:
                    if (_focused != null)
                    {
                        if (_focused.IsExpanded)
                            CollapseNode(_focused);
                        else if (e.KeyCode == Keys.Left && _focused.Parent != null)
                            target = GetRowOfNode(_focused.Parent);
                    }
                    break;
                case Keys.Right:
                case Keys.Add:
                    if (_focused != null && _focused.HasChildNodes)
                    {
                        if (!_focused.IsExpanded)
                            ExpandNode(_focused);
                        else if (e.KeyCode == Keys.Right)
                            target = row + 1;
                    }
                    break;
                case Keys.Multiply:
                    if (_focused != null)
                        ExpandSubtree(_focused, 0);
                    break;
                case Keys.F2:
                    if (_focused != null)
                        BeginEditCell(_focused, _focusedColumn, '\0');
                    break;
                case Keys.Space:
                    if (_focused != null && IsCellEditable(_focused, _focusedColumn))
                    {
                        ITreeTableViewEditor editor = GetColumnEditor(_focusedColumn);
                        if (editor != null && editor.OneClickEdit(_focused, _focusedColumn))
                        {
                            BeginEditCell(_focused, _focusedColumn, '\0');
                            e.Handled = true;
                        }
                    }
                    break;
            }
            if (target >= 0 && target < rows.Count)
            {
                TreeTableViewNode node = rows[target];
                if ((e.Modifiers & Keys.Control) == 0)
                    SelectByUser(node, e.Modifiers & Keys.Shift);
                SetFocusedNode(node, _focusedColumn);
                EnsureNodeVisible(node, -1);
                e.Handled = true;
            }
        }

        protected override void OnKeyPress(KeyPressEventArgs e)
        {
            base.OnKeyPress(e);
            if (e.Handled || !ImmediateEdit || _focused == null || _editControl != null)
                return;
            if (!char.IsControl(e.KeyChar) && e.KeyChar != ' ' && IsCellEditable(_focused, _focusedColumn))
            {
                BeginEditCell(_focused, _focusedColumn, e.KeyChar);
                e.Handled = true;
            }
        }

        #endregion

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                CancelEditQuietly();
                Model = null;
                _toolTip.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>Model nodes are told apart by reference, whatever their Equals says.</summary>
        private sealed class ReferenceComparer : IEqualityComparer<ITreeTableNode>, IEqualityComparer<object>
        {
            public static readonly ReferenceComparer Instance = new ReferenceComparer();

            public bool Equals(ITreeTableNode x, ITreeTableNode y)
            {
                return ReferenceEquals(x, y);
            }

            public int GetHashCode(ITreeTableNode obj)
            {
                return RuntimeHelpers.GetHashCode(obj);
            }

            bool IEqualityComparer<object>.Equals(object x, object y)
            {
                return ReferenceEquals(x, y);
            }

            int IEqualityComparer<object>.GetHashCode(object obj)
            {
                return RuntimeHelpers.GetHashCode(obj);
            }
        }
    }
}
