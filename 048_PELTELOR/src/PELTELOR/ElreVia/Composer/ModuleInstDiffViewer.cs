/*
 * Shows two module-instance data trees side by side and marks how they differ. The constructor
 * builds a two-column model for each tree, then FillModelsWithContent loads each side from its
 * object's internal data dictionary. FindAndMarkDifferences then inserts empty placeholder nodes
 * so that matching entries sit at the same index and row on both sides, and it counts additions,
 * deletions and changes. The event handlers copy selection, expansion and collapse from one tree
 * to the other by row number. Navigation and accepting work on the left tree, and Finish writes
 * the left model back into the left object when committing.
 */
namespace PELTELOR.ElreVia.Composer
{
  using System;
  using System.Windows.Forms;
  using PELTELOR.ElreVia.Core.Objects;
  using PELTELOR.ElreVia.Controls.Controls;
  using PELTELOR.ElreVia.Controls.Collections;
  using PELTELOR.ElreVia.ProjectCompare;
  using PELTELOR.ElreVia.Utilities;

  public partial class ModuleInstDiffViewer : UserControl, IEmbeddedDiffViewer
  {
    public ModuleInstDiffViewer(int nLeftProjectHandle, Guid leftObjectGuid,
                                int nRightProjectHandle, Guid rightObjectGuid,
                                bool bIgnoreWhitespace, bool bIgnoreComments, bool bIgnoreProperties,
                                string stLeftLabel, string stRightLabel)
    {
      // This must run first because it creates m_ttvLeft and m_ttvRight, which the code below
      // uses.
      InitializeComponent();
      m_nLeftProj = nLeftProjectHandle;
      m_nRightProj = nRightProjectHandle;

      m_gdLeftObj   = leftObjectGuid;
      m_gdRightObj = rightObjectGuid;

      m_stLeftLabel = stLeftLabel;
      m_stRightLabel = stRightLabel;

      // create the Left TreeTable
      ITreeTableViewRenderer renderer = new DataElemTreeTableViewRenderer();
      m_ModelLeft = new DefaultTreeTableModel ();
      m_ModelLeft.AddColumn( Strings.ProjComp_Property, HorizontalAlignment.Left, renderer, TextBoxTreeTableViewEditor.TextBox, false );
      m_ModelLeft.AddColumn( Strings.ProjComp_Value, HorizontalAlignment.Right, renderer, TextBoxTreeTableViewEditor.TextBox, false );
      m_ttvLeft.Model = m_ModelLeft;

      // create the right TreeTable
      m_ModelRight = new DefaultTreeTableModel ();
      m_ModelRight.AddColumn( Strings.ProjComp_Property, HorizontalAlignment.Left, renderer, TextBoxTreeTableViewEditor.TextBox, false );
      m_ModelRight.AddColumn( Strings.ProjComp_Value, HorizontalAlignment.Right, renderer, TextBoxTreeTableViewEditor.TextBox, false );
      m_ttvRight.Model = m_ModelRight;

      // The models are assigned before filling, and the handlers are attached only afterwards, so
      // the ExpandAll calls made while filling here don't run the mirroring handlers.
      FillModelsWithContent ();

      m_ttvLeft.SelectionChanged += OnLeftSelectionChanged;
      m_ttvLeft.BeforeExpand += OnLeftBeforeExpand;
      m_ttvLeft.BeforeCollapse += OnLeftBeforeCollapse;
      m_ttvRight.SelectionChanged += OnRightSelectionChanged;
      m_ttvRight.BeforeExpand += OnRightBeforeExpand;
      m_ttvRight.BeforeCollapse += OnRightBeforeCollapse;

      // These values are the baseline for IsDirty. Later refills through UpdateContents reset only
      // the current counters, not this baseline.
      m_iOldDeletions = m_iDeletions;
      m_iOldAdditions = m_iAdditions;
      m_iOldChanges = m_iChanges;

    }

    /// <summary>
    /// Detaches the six handlers that the constructor attached before the designer container is
    /// disposed.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
      if (disposing)
      {
        m_ttvLeft.SelectionChanged -= OnLeftSelectionChanged;
        m_ttvLeft.BeforeExpand -= OnLeftBeforeExpand;
        m_ttvLeft.BeforeCollapse -= OnLeftBeforeCollapse;
        m_ttvRight.SelectionChanged -= OnRightSelectionChanged;
        m_ttvRight.BeforeExpand -= OnRightBeforeExpand;
        m_ttvRight.BeforeCollapse -= OnRightBeforeCollapse;

        if (components != null)
        {
          components.Dispose();
        }
      }
      base.Dispose(disposing);
    }

    #region Tree Events

    /// <summary>
    /// The partner is the right-hand node at the same row, which relies on FindAndMarkDifferences
    /// having aligned both trees. m_bLeftSel stays set while the partner expands, so
    /// OnRightBeforeExpand, if raised by that Expand, returns at once and doesn't act on the left
    /// tree again.
    /// </summary>
    public void OnLeftBeforeExpand(object sender, TreeTableViewCancelEventArgs e)
    {
      // do nothing when the controls are synchronized currently
      if (m_bRightSel)
        return;

      m_bLeftSel = true;
      TreeTableViewNode partnerNode = m_ttvRight.GetNodeAtRow(m_ttvLeft.GetRowOfNode(e.Node));
      if (e.Action == TreeTableViewAction.Expand)
      {
        partnerNode.Expand();
      }
      m_bLeftSel = false;
    }

    public void OnLeftBeforeCollapse(object sender, TreeTableViewCancelEventArgs e)
    {
      // do nothing when the controls are synchronized currently
      if (m_bRightSel)
        return;

      m_bLeftSel = true;
      TreeTableViewNode partnerNode = m_ttvRight.GetNodeAtRow(m_ttvLeft.GetRowOfNode(e.Node));
      if (e.Action == TreeTableViewAction.Collapse)
      {
        partnerNode.Collapse();
      }
      m_bLeftSel = false;
    }

    /// <summary>
    /// Copies the whole left selection across by row. For example, if left rows 2 and 5 are
    /// selected, the right selection is cleared and right rows 2 and 5 are selected. The flag keeps
    /// OnRightSelectionChanged from clearing the left selection in response.
    /// </summary>
    public void OnLeftSelectionChanged(object sender, EventArgs e)
    {
      // do nothing when the controls are synchronized currently
      if (m_bRightSel)
        return;

      m_bLeftSel = true;

      m_ttvRight.DeselectAll();

      foreach (TreeTableViewNode node in m_ttvLeft.SelectedNodes)
      {
        TreeTableViewNode partnerNode = m_ttvRight.GetNodeAtRow(m_ttvLeft.GetRowOfNode(node));
        partnerNode.Selected = true;
      }

      m_bLeftSel = false;
    }

    public void OnRightBeforeExpand(object sender, TreeTableViewCancelEventArgs e)
    {
      // do nothing when the controls are synchronized currently
      if (m_bLeftSel)
        return;

      m_bRightSel = true;
      // The row is taken from the right tree, where e.Node belongs. Since both trees are
      // aligned row for row, the partner found is the node at that same row.
      TreeTableViewNode partnerNode = m_ttvLeft.GetNodeAtRow(m_ttvRight.GetRowOfNode(e.Node));

      // The Expanded test skips calling Expand on a partner that is already open.
      if (e.Action == TreeTableViewAction.Expand && !partnerNode.Expanded)
      {
        partnerNode.Expand();
      }

      m_bRightSel = false;
    }

    public void OnRightBeforeCollapse(object sender, TreeTableViewCancelEventArgs e)
    {
      // do nothing when the controls are synchronized currently
      if (m_bLeftSel)
        return;

      m_bRightSel = true;
      TreeTableViewNode partnerNode = m_ttvLeft.GetNodeAtRow(m_ttvRight.GetRowOfNode(e.Node));

      // Only a partner that is currently expanded is collapsed.
      if (e.Action == TreeTableViewAction.Collapse && partnerNode.Expanded)
      {
        partnerNode.Collapse();
      }

      m_bRightSel = false;
    }

    public void OnRightSelectionChanged(object sender, EventArgs e)
    {
      // do nothing when the controls are synchronized currently
      if (m_bLeftSel)
        return;

      m_bRightSel = true;

      m_ttvLeft.DeselectAll();

      foreach (TreeTableViewNode node in m_ttvRight.SelectedNodes)
      {
        TreeTableViewNode partnerNode = m_ttvLeft.GetNodeAtRow(m_ttvRight.GetRowOfNode(node));
        partnerNode.Selected = true;
      }

      m_bRightSel = false;
    }

    #endregion
    #region Initialization

    /// <summary>
    /// Can be called more than once, for example by UpdateContents. It resets the counters and
    /// clears both models, so the marks and placeholders from an earlier pass are dropped. Both
    /// sides must be filled completely before comparing, because the comparison inserts
    /// placeholders into either model.
    /// </summary>
    public void FillModelsWithContent()
    {
      m_iDeletions = 0; m_iAdditions = 0; m_iChanges = 0;
      m_ModelLeft.ClearRootNodes();
      m_ModelRight.ClearRootNodes();

      FillModel(m_ModelLeft, m_nLeftProj, m_gdLeftObj);
      FillModel(m_ModelRight, m_nRightProj, m_gdRightObj);

      FindAndMarkDifferences(m_ModelLeft.Sentinel, m_ModelRight.Sentinel);

      // Both trees are fully expanded so that their visible rows match one for one, which the
      // row-based mirroring and navigation depend on.
      m_ttvLeft.ExpandAll();
      AdjustLeftColumns();
      m_ttvRight.ExpandAll();
      AdjustRightColumns();
    }

    /// <summary>
    /// Works recursively on a pair of nodes at the same position, starting with the two sentinels.
    /// A sentinel isn't an IDataElemNode, so the first step only applies below the top level.
    /// Example: left children [a,b] and right [a,c]. The first pass finds no match for b and
    /// inserts a placeholder at right index 1, giving [a,_,c]. The second pass skips the
    /// placeholder, finds no match for c and inserts one at left index 2, giving [a,b,_]. The
    /// recursion then pairs (a,a), (b,_) and (_,c) by index.
    /// </summary>
    public void FindAndMarkDifferences(ITreeTableNode tableNodeLeft, ITreeTableNode tableNodeRight)
    {
      IDataElemNode nodeLeft = tableNodeLeft as IDataElemNode;
      IDataElemNode nodeRight = tableNodeRight as IDataElemNode;

      // if both are left
      if (nodeLeft != null && nodeRight != null)
      {
        //if the properties are equal on both sides
        if (nodeLeft.EqualProps(nodeRight))
        {
          // A mark is set only while both nodes are still Unassigned, so an Addition or Deletion
          // set earlier on a placeholder pair isn't overwritten. A Change is counted once per
          // pair, and only the left node gets a CounterNode.
          if (!nodeLeft.EqualValues(nodeRight))
          {
            if (nodeRight.DiffToCounter == DiffType.Unassigned && nodeLeft.DiffToCounter == DiffType.Unassigned)
            {
              nodeRight.DiffToCounter = DiffType.Change; nodeRight.CounterNode = null;
              nodeLeft.DiffToCounter = DiffType.Change; nodeLeft.CounterNode = nodeRight;

              m_iChanges++;
            }
          }
          else
          {
            if (nodeRight.DiffToCounter == DiffType.Unassigned && nodeLeft.DiffToCounter == DiffType.Unassigned)
            {
              nodeRight.DiffToCounter = DiffType.None; nodeRight.CounterNode = null;
              nodeLeft.DiffToCounter = DiffType.None; nodeLeft.CounterNode = null;
            }
          }
        }
      }

      // find overlapping childs in opposite direction
      for (int n = 0; n < tableNodeLeft.ChildCount; n++)
      {
        IDataElemNode childLeft = tableNodeLeft.GetChild(n) as IDataElemNode;

        // first check if the child is empty -> in that case ignore it
        // otherwise, search for a child that has the same properties on the opposite side
        if (!childLeft.ModuleDataValue.Equals(EMPTYELEM) && !HasEqualPropsChild(tableNodeRight, childLeft))
        {
          IDataElemNode alterNode = new DataElemNode(string.Empty, EMPTYELEM, m_ModelRight, tableNodeRight, DataElemNodeType.None);
          InsertNodeToModel(m_ModelRight, tableNodeLeft.GetIndex(childLeft), alterNode, tableNodeRight);

          // The left child keeps the placeholder as its counterpart, and both are counted as one
          // addition.
          childLeft.DiffToCounter = DiffType.Addition; childLeft.CounterNode = alterNode;
          alterNode.DiffToCounter = DiffType.Addition; alterNode.CounterNode = null;

          m_iAdditions++;
        }
      }

      for (int n = 0; n < tableNodeRight.ChildCount; n++)
      {
        IDataElemNode childRight = tableNodeRight.GetChild(n) as IDataElemNode;

        // first check if the child is empty -> in that case ignore it
        // otherwise, search for a child that has the same properties on the opposite side
        if (!childRight.ModuleDataValue.Equals(EMPTYELEM) && !HasEqualPropsChild(tableNodeLeft, childRight))
        {
          IDataElemNode alterNode = new DataElemNode(string.Empty, EMPTYELEM, m_ModelLeft, tableNodeLeft, DataElemNodeType.None);
          InsertNodeToModel(m_ModelLeft, tableNodeRight.GetIndex(childRight), alterNode, tableNodeLeft);

          childRight.DiffToCounter = DiffType.Deletion; childRight.CounterNode = null;
          alterNode.DiffToCounter = DiffType.Deletion; alterNode.CounterNode = childRight;

          m_iDeletions++;
        }
      }

      // do the whole call back for child nodes too
      for (int n = 0; n < tableNodeLeft.ChildCount; n++)
      {
        // Pairs the children by index using the left child count. This works because the
        // placeholder insertions above give both sides matching positions.
        FindAndMarkDifferences(tableNodeLeft.GetChild(n), tableNodeRight.GetChild(n));
      }
    }

    /// <summary>
    /// Scans the direct children of parent and returns true at the first one whose properties equal
    /// child's. Children that aren't data nodes are ignored, and a parent without children gives
    /// false. Placeholders already inserted under parent are tested as well.
    /// </summary>
    public bool HasEqualPropsChild (ITreeTableNode parent, ITreeTableNode child)
    {
      IDataElemNode childNode = child as IDataElemNode;

      for (int n = 0; n < parent.ChildCount; n++)
      {
        IDataElemNode parentChild = parent.GetChild(n) as IDataElemNode;
        if (parentChild != null)
        {
          if (parentChild.EqualProps(childNode))
          {
            return true;
          }
        }
      }      
      return false;
    }

    /// <summary>
    /// Resolves the object from the project handle and guid and takes its internal dictionary. The
    /// recursion starts with a null parent, so the dictionary becomes a root node of the model
    /// through AddNodeToModel.
    /// </summary>
    public static void FillModel(DefaultTreeTableModel model, int nProj, Guid gdObj)
    {
      ModuleInstanceObject obj = OH.Resolve<ModuleInstanceObject>(nProj, gdObj);
      IModuleDataDict data = (IModuleDataDict) obj.GetInternalDataDict();

      // start recursion
      FillModelWithDataElem(model, Strings.ProjComp_Root, data, null);
    }

    /// <summary>
    /// Checks the type in this order: item, then list, then dictionary. An element of any other
    /// type becomes an error node added at the root of the model, whatever its depth, because
    /// AddNodeToModel is given a null parent.
    /// </summary>
    private static void FillModelWithDataElem(DefaultTreeTableModel model, string stProp, IModuleDataElem data, IDataElemNode parent)
    {
      // check what type we are handling
      if (data is IModuleDataItem)
      {
        FillModelWithDataItem(model, stProp, data as IModuleDataItem, parent);
      }
      else if (data is IModuleDataList)
      {
        FillModelWithDataList(model, stProp, data as IModuleDataList, parent);
      }
      else if (data is IModuleDataDict)
      {
        FillModelWithDataDict(model, stProp, data as IModuleDataDict, parent);
      }
      else
      {
        DataElemNode node = new DataElemNode(string.Format("Internal Error: Unkown data format of {0} with Type {1}", data.ToString (), data.GetType ().ToString ()), EMPTYELEM, model, model.Sentinel, DataElemNodeType.None);
        AddNodeToModel(model, node, null);
      }
     
    }

    /// <summary>
    /// The item is added to parent directly rather than through AddNodeToModel, so parent must be a
    /// real data node. An item can't become a root.
    /// </summary>
    private static void FillModelWithDataItem(DefaultTreeTableModel model, string stProp, IModuleDataItem data, IDataElemNode parent)
    {
      DataElemNode node = new DataElemNode(stProp, data, model, parent, DataElemNodeType.Item);
      parent.AddChild(node);
    }

    private static void FillModelWithDataList(DefaultTreeTableModel model, string stProp, IModuleDataList data, IDataElemNode parent)
    {
      IDataElemNode listRootNode = new DataElemNode(stProp, data, model, parent, DataElemNodeType.List);
      AddNodeToModel(model, listRootNode, parent);

      // go one level deaper an insert it with the generic call function
      foreach (IModuleDataElem dataElem in data.Elems)
      {
        // Each list element is labelled with its index as text, so the third element is shown as
        // "2".
        FillModelWithDataElem(model, data.Elems.IndexOf(dataElem).ToString(), dataElem, listRootNode);
      }
    }

    private static void FillModelWithDataDict(DefaultTreeTableModel model, string stProp, IModuleDataDict data, IDataElemNode parent)
    {
      IDataElemNode dictRootNode = new DataElemNode(stProp, data, model, parent, DataElemNodeType.Dict);
      AddNodeToModel(model, dictRootNode, parent);
      
      // go one level deaper an insert it with the generic call function
      foreach (var dataElem in Fun.Sorted<System.Collections.Generic.KeyValuePair<string, IModuleDataElem>>(CmpElem, data.Elems))
      {
        FillModelWithDataElem(model, dataElem.Key, dataElem.Value, dictRootNode);
      }
    }

    #endregion
    #region Additional Initialize Methods 
    //------------------------
    // Additional Initialize Methods 

    private static int CmpElem(System.Collections.Generic.KeyValuePair<string, IModuleDataElem> elem1, System.Collections.Generic.KeyValuePair<string, IModuleDataElem> elem2)
    {
      // Compares only the keys. The values are never looked at.
      return GenH.StrCmpCI(elem1.Key, elem2.Key);
    }

    /// <summary> Adapts the column widths of left treetableview to the display widths </summary>
    public void AdjustLeftColumns()
    {
      // Goes through every column of the left model.
      for (int n = 0; n < m_ModelLeft.ColumnCount; n++)
      {
        m_ttvLeft.AdjustColumnWidth(n, true);
      }
    }

    /// <summary> Adapts the column widths of right treetableview to the display widths </summary>
    public void AdjustRightColumns()
    {
      // Goes through every column of the right model.
      for (int n = 0; n < m_ModelRight.ColumnCount; n++)
      {
        m_ttvRight.AdjustColumnWidth(n, true);
      }
    }

    private static void AddNodeToModel(DefaultTreeTableModel model, ITreeTableNode node, ITreeTableNode parent)
    {
      // A null or sentinel parent means top level. Any other parent is expected to be an
      // IDataElemNode.
      if (parent == model.Sentinel || parent == null)
      {
        model.AddRootNode(node);
      }
      else
      {
        IDataElemNode dataNode = parent as IDataElemNode;
        dataNode.AddChild(node);
      }
    }

    /// <summary>
    /// Follows the same rule as AddNodeToModel, but inserts at an index. FindAndMarkDifferences
    /// uses it to put a placeholder at its partner's position so that the rows line up.
    /// </summary>
    public void InsertNodeToModel(DefaultTreeTableModel model, int nIndex, ITreeTableNode node, ITreeTableNode parent)
    {
      if (parent == model.Sentinel || parent == null)
      {
        model.InsertRootNode(nIndex, node);
      }
      else
      {
        IDataElemNode dataNode = parent as IDataElemNode;
        dataNode.InsertChild(nIndex, node);
      }
    }
    #endregion
    #region IEmbeddedDiffViewer methods
    public void UpdateContents(bool bOpposeChanges)
    {
      // bOpposeChanges is not read. A full rebuild replaces every node, so marks on the old nodes
      // are discarded.
      FillModelsWithContent();
    }

    public void Finish(bool bCommit)
    {
      // Nothing is written unless committing. The left model's root node becomes a fresh DataDict,
      // and its subtree is rebuilt recursively before the object is resolved with OH.ResolveW and
      // updated inside a CommitWrapper.
      if (bCommit)
      {
        DataDict data = new DataDict();
        FillDataDict(data, m_ModelLeft.Sentinel.GetChild(0));

        ModuleInstanceObject obj = OH.ResolveW<ModuleInstanceObject>(m_nLeftProj, m_gdLeftObj);

        using (new CommitWrapper(obj))
        {
          obj.SetInternalDataDict(data);
        }
      }
    }

    /// <summary>
    /// The type of data decides how the children are attached. If data is neither a writable
    /// dictionary nor a writable list, for example an item, none of its children are written.
    /// </summary>
    public void FillDataDict(IModuleDataElem data, ITreeTableNode node)
    {
      int nListIndex = 0;
      for (int n = 0; n < node.ChildCount; n++)
      {
        // Children of dictionaries are keyed by the text in column 0. Children of lists are
        // appended in order after the entries already written.
        IDataElemNode childNode = node.GetChild(n) as IDataElemNode;

        if (data is IModuleDataDictW)
        {
          // Placeholders and error nodes have type None, so CreateDataElemFromNode returns null
          // for them and they are skipped together with their subtrees. For children [item,
          // placeholder, item] of a list, the two items get indices 0 and 1.
          IModuleDataElem child = CreateDataElemFromNode(childNode);
          if (child != null)
          {
            (data as IModuleDataDictW).Insert((string) childNode.GetValue(0), child);
            FillDataDict(child, childNode);
          }
        }
        else if (data is IModuleDataListW)
        {
          IModuleDataElem child = CreateDataElemFromNode(childNode);
          if (child != null)
          {
            (data as IModuleDataListW).Insert(nListIndex++, child);
            FillDataDict(child, childNode);
          }
        }
      }
    }

    /// <summary>
    /// Dictionaries and lists are created empty and filled by FillDataDict. An item copies Value
    /// from the node's ModuleDataValue. Every other node type gives null.
    /// </summary>
    public IModuleDataElem CreateDataElemFromNode (IDataElemNode node)
    {
      if (node.NodeType == DataElemNodeType.Dict)
      {
        return new DataDict();
      }
      else if (node.NodeType == DataElemNodeType.List)
      {
        return new DataList();
      }
      else if (node.NodeType == DataElemNodeType.Item)
      {
        return new DataItem((node.ModuleDataValue as IModuleDataItem).Value);
      }       
      return null;
    }
    public System.Windows.Forms.Control EmbeddedControl
    {
      get { return this; }
    }

    public System.Windows.Forms.Control[] Panes
    {
      // Each call returns a new array, with the left pane first.
      get { return new Control[2] { m_ttvLeft, m_ttvRight }; }
    }
    #endregion
    #region INextDiffEnabled implementation

    /// <summary>
    /// Walks the visible nodes of the left tree after origin, not including origin itself. Any mark
    /// other than None counts, Unassigned included, so pairs whose properties differ are found as
    /// well. Returns null when nothing follows.
    /// </summary>
    public TreeTableViewNode FindNextChangedNode(TreeTableViewNode origin)
    {
      if (origin == null) return null;

      TreeTableViewNode node = origin.NextVisibleNode;
      while (node != null)
      {
        IDataElemNode elem = m_ttvLeft.GetModelNode(node) as IDataElemNode;
        if (elem != null && elem.DiffToCounter != DiffType.None)
        {
          return node;
        }
        node = node.NextVisibleNode;
      }

      return null;
    }

    public TreeTableViewNode FindPrevChangedNode(TreeTableViewNode origin)
    {
      if (origin == null) return null;

      TreeTableViewNode node = origin.PrevVisibleNode;
      while (node != null)
      {
        IDataElemNode elem = m_ttvLeft.GetModelNode(node) as IDataElemNode;
        if (elem != null && elem.DiffToCounter != DiffType.None)
        {
          return node;
        }
        node = node.PrevVisibleNode;
      }

      return null;
    }

    public TreeTableViewNode FindNextChangedNode()
    {
      TreeTableViewNode node;
      // Starts from the first selected left node, or from the view node of the left root. Because
      // the origin is excluded, the root itself is never returned from that start.
      if (m_ttvLeft.SelectedNodes.Count > 0)
      {
        node = FindNextChangedNode(m_ttvLeft.SelectedNodes[0]);
      }
      else
      {
        node = FindNextChangedNode(m_ttvLeft.GetViewNode(m_ModelLeft.Sentinel.GetChild(0)));
      }
      return node;
    }

    public TreeTableViewNode FindPrevChangedNode()
    {
      TreeTableViewNode node;
      // Starts from the first selected left node, or from the left root, which has no earlier
      // visible rows to search.
      if (m_ttvLeft.SelectedNodes.Count > 0)
      {
        node = FindPrevChangedNode(m_ttvLeft.SelectedNodes[0]);
      }
      else
      {
        node = FindPrevChangedNode(m_ttvLeft.GetViewNode(m_ModelLeft.Sentinel.GetChild(0)));
      }
      return node;
    }

    public bool CanNextDiff
    {
      get
      {
        // Runs the complete search each time the property is read.
        TreeTableViewNode node = FindNextChangedNode();
        if( node == null ) {
          return false;
        } else {
          return true;
        }
      }
    }
    public void NextDiff()
    {
      // search next difference node
      TreeTableViewNode node = FindNextChangedNode();

      // select next difference node
      m_ttvLeft.DeselectAll();
      // Replaces the left selection with the difference that was found.
      node.Selected = true;
    }

    public bool CanPreviousDiff
    {
      get
      {
        // Runs the complete backward search each time the property is read.
        TreeTableViewNode node = FindPrevChangedNode();
        if (node == null)
        {
          return false;
        }
        else
        {
          return true;
        }
      }
    }

    public void PreviousDiff()
    {
      // search prev difference node
      TreeTableViewNode node = FindPrevChangedNode();

      // select prev difference node
      m_ttvLeft.DeselectAll();
      // Replaces the left selection with the difference that was found.
      node.Selected = true;
    }

    #endregion
    #region ISignalsEnabled implementation

    /// <summary>
    /// Expands each marked, selected left node into the run of marked visible neighbours below it
    /// and then above it. The run stops at a None node or at a node already collected, and view
    /// nodes without a data node are stepped over. Example: rows 3 to 6 are marked, rows 2 and 7
    /// are None, and row 4 is selected, which gives the rows in the order 4, 5, 6, 3. Selected
    /// nodes without a mark add nothing.
    /// </summary>
    public TreeTableViewNodeCollection GetSelectedBlock()
    {
      TreeTableViewNodeCollection list = new TreeTableViewNodeCollection();
      if (m_ttvLeft.SelectedNodes.Count == 0)
      {
        return list;
      }

      foreach (TreeTableViewNode selNode in m_ttvLeft.SelectedNodes)
      {
        IDataElemNode elem = m_ttvLeft.GetModelNode(selNode) as IDataElemNode;
        if (elem != null && elem.DiffToCounter != DiffType.None)
        {
          if (!list.Contains(selNode)) list.Add(selNode);

          //find adjacent difference nodes below
          TreeTableViewNode node = selNode.NextVisibleNode;
          while (node != null)
          {
            IDataElemNode nextElem = m_ttvLeft.GetModelNode(node) as IDataElemNode;
            if (nextElem != null)
            {
              if (nextElem.DiffToCounter == DiffType.None || list.Contains(node))
              {
                break;
              }
              list.Add(node);
            }
            node = node.NextVisibleNode;
          }

          //find adjacent difference nodes above
          node = selNode.PrevVisibleNode;

          while (node != null)
          {
            IDataElemNode nextElem = m_ttvLeft.GetModelNode(node) as IDataElemNode;
            if (nextElem != null)
            {
              if (nextElem.DiffToCounter == DiffType.None || list.Contains(node))
              {
                break;
              }
              list.Add(node);
            }
            node = node.PrevVisibleNode;
          }

        }
      }
      return list;
    }

    public bool CanAcceptBlock
    {
      get
      {
        // Builds the whole block just to test whether it is empty.
        const bool b = true; if (GetSelectedBlock().Count > 0) { return b; } return false;
      }
    }

    /// <summary>
    /// Walks up through the data-node ancestors and returns true if any of them is an Addition with
    /// AcceptChange set. The walk ends at the first ancestor that isn't a data node, such as the
    /// sentinel.
    /// </summary>
    public bool IsAdditionParentAccepted (ITreeTableNode node)
    {
      IDataElemNode parentElem = node.Parent as IDataElemNode;
      while (parentElem != null)
      {
        if (parentElem.DiffToCounter == DiffType.Addition && parentElem.AcceptChange)
        {
          return true;
        }
        parentElem = parentElem.Parent as IDataElemNode;
      }
      return false;
    }

    /// <summary>
    /// Calls DoChange on every ancestor that is a Deletion with AcceptChange not set. The walk
    /// continues past ancestors that don't match, so all deleted ancestors up the chain are
    /// handled.
    /// </summary>
    public void AcceptDeletionParents (ITreeTableNode node)
    {
      IDataElemNode parentElem = node.Parent as IDataElemNode;
      while (parentElem != null)
      {
        if (parentElem.DiffToCounter == DiffType.Deletion && !parentElem.AcceptChange)
        {
          parentElem.DoChange(this);
        }
        parentElem = parentElem.Parent as IDataElemNode;
      }
    }

    /// <summary>
    /// Has two modes. When bNeedsState is false, each node is toggled: DoChange if AcceptChange is
    /// false, otherwise DoReChange. When bNeedsState is true, each node gets DoChange if
    /// bNeededState is true and DoReChange if it is false. The Addition skip and the Deletion
    /// ancestor handling apply only in toggle mode.
    /// </summary>
    public void AcceptSelectedChanges(System.Collections.Generic.IList<ITreeTableNode> childs, bool bNeedsState, bool bNeededState)
    {
      foreach (ITreeTableNode child in childs)
      {
        IDataElemNode currNode = child as IDataElemNode;
        if (currNode != null)
        {
          // When an Addition's ancestor is already accepted, this node is skipped. The
          // remaining nodes in the list are still handled.
          if (!bNeedsState && currNode.DiffToCounter == DiffType.Addition && IsAdditionParentAccepted(currNode))
          {
            continue;
          }
          // Before a deletion is toggled, its deleted ancestors that AcceptChange doesn't yet mark
          // are handled through DoChange.
          if (!bNeedsState && currNode.DiffToCounter == DiffType.Deletion)
          {
            AcceptDeletionParents(currNode);
          }

          if (bNeedsState)
          {
            if (bNeededState)
              currNode.DoChange(this);            
            else
              currNode.DoReChange(this);
          }
          else
          {
            if (!currNode.AcceptChange)
              currNode.DoChange(this);
            else
              currNode.DoReChange(this);
          }

          // The children of an Addition or Deletion are forced to the state AcceptChange has after
          // the call above, so the whole subtree follows its parent.
          if (currNode.DiffToCounter == DiffType.Addition || currNode.DiffToCounter == DiffType.Deletion)
          {
            if (currNode.ChildCount > 0)
            {
              AcceptSelectedChanges(currNode.Childs, true, currNode.AcceptChange);
            }
          }
        }
      }
    }

    /// <summary>
    /// Keeps the marked data nodes of the view list, then drops each one whose direct parent is
    /// also kept. Example: a block holding an addition P and its child C returns only P. C is then
    /// reached through the recursion in AcceptSelectedChanges instead of being handled twice.
    /// </summary>
    public System.Collections.Generic.IList<ITreeTableNode> GetAcceptableNodeList(TreeTableViewNodeCollection list)
    {
      System.Collections.Generic.IList<ITreeTableNode> acceptList = new System.Collections.Generic.List<ITreeTableNode>();
      // go through treeview and store the connected nodes and return them - for better calculation of acception events
      System.Collections.Generic.IList<ITreeTableNode> orderList = new System.Collections.Generic.List<ITreeTableNode>();
      foreach (TreeTableViewNode node in list)
      {
        IDataElemNode elem = m_ttvLeft.GetModelNode(node) as IDataElemNode;
        if (elem != null && elem.DiffToCounter != DiffType.None)
        {
          acceptList.Add(elem);
        }
      }
      foreach (ITreeTableNode node in acceptList)
      {
        if (!acceptList.Contains(node.Parent))
        {
          orderList.Add(node);
        }
      }
      return orderList;
    }


    public void AcceptBlock()
    {
      // Toggles the whole block around the selection.
      AcceptSelectedChanges(GetAcceptableNodeList(GetSelectedBlock()), false, false);
    }

    public bool CanAcceptSingle
    {
      get 
      {
        // Returns true when at least one selected left node carries a mark other than None.
        if (m_ttvLeft.SelectedNodes.Count > 0)
        {
          foreach (TreeTableViewNode node in m_ttvLeft.SelectedNodes)
          {
            IDataElemNode elem = m_ttvLeft.GetModelNode(node) as IDataElemNode;
            if (elem != null && elem.DiffToCounter != DiffType.None)
            {
              return true;
            }
          }
        }        
        return false;
      }
    }

    public void AcceptSingle()
    {
      // Toggles only the selected nodes, without adding neighbouring differences.
      AcceptSelectedChanges(GetAcceptableNodeList(m_ttvLeft.SelectedNodes), false, false);
    }

    /// <summary>
    /// These properties read and write the same counters that IsDirty compares with the baseline.
    /// </summary>
    public int AdditionsCount
    {
      get { return m_iAdditions; }
      set { m_iAdditions = value; }
    }

    public int DeletionsCount
    {
      get { return m_iDeletions; }
      set { m_iDeletions = value; }
    }

    public int ChangesCount
    {
      get { return m_iChanges; }
      set { m_iChanges = value; }
    }

    public bool IsDirty()
    {
      // Returns true when any current count differs from the count recorded at construction. For
      // example, if construction found 2 additions and the count later becomes 1, the result is
      // true.
      return m_iOldAdditions != m_iAdditions || m_iOldDeletions != m_iDeletions || m_iOldChanges != m_iChanges;
    }
    #endregion

    #region IPropertyDiffEnabled implementation
    /// <summary>
    /// Gibt true zur√ºck, wenn der IDiffViewer Eigenschaften im Objekt innerhalb seiner
    /// BÔøΩume (als selektiert markiert) akzeptieren darf.
    /// </summary>
    public bool CanAcceptProperties
    {
      // Returns a constant false, and AcceptProperties below has an empty body.
      get { return false; }
    }

    /// <summary>
    /// Akzeptiert alle selektierten Eigenschaften im Objekt innerhalb seiner
    /// BÔøΩume (als selektiert markiert) akzeptieren darf.
    /// </summary>
    public void AcceptProperties()
    {

    }
    #endregion

    #region IOpposeChangesEnabled implementation
    /// <summary>
    /// Gibt true zur√ºck, wenn der IDiffViewer "alle √Ñnderungen ignorieren" darf.
    /// </summary>
    public bool CanOpposeChanges
    {
      // Returns a constant false.
      get { return false; }
    }
    #endregion


    #region ICompareLabelProvider implementation
    /// <summary> 
    /// Liefert das Label f√ºr die linke Seite des DiffViewers. 
    /// </summary> 
    public string LeftLabel { get { return m_stLeftLabel; } }

    /// <summary> 
    /// Liefert das Label f√ºr die rechte Seite des DiffViewers. 
    /// </summary> 
    public string RightLabel { get { return m_stRightLabel; } }
    #endregion

    #region IOptionsEnabled implementation

    /// <summary> Gibt true zur√ºck, wenn der Diff-Viewer in der Lage ist, die Option "F√ºhrende und anh√§ngende Leerzeichen ignorieren" zu behandeln (siehe IDiffViewer.UpdateContents() </summary>
    public bool CanHandleIgnoreWhitespace
    {
      // All three option flags are false, and the constructor doesn't store bIgnoreWhitespace,
      // bIgnoreComments or bIgnoreProperties, so these options have no effect on the comparison.
      get { return false; }
    }

    /// <summary> Gibt true zur√ºck, wenn der Diff-Viewer in der Lage ist, die Option "Kommentare ignorieren" zu behandeln (siehe IDiffViewer.UpdateContents() </summary>
    public bool CanHandleIgnoreComments
    {
      get { return false; }
    }

    /// <summary> Gibt true zur√ºck, wenn der Diff-Viewer in der Lage ist, die Option "Unterschiede in Eigenschaften ignorieren" zu behandeln (siehe IDiffViewer.UpdateContents() </summary>
    public bool CanHandleIgnoreProperties
    {
      get { return false; }
    }

    #endregion

    #region Members

    /// <summary>
    /// The handles and guids identify the two objects. FillModel reads both, and Finish reads the
    /// left pair.
    /// </summary>
    private int m_nLeftProj;
    private int m_nRightProj;
    private Guid m_gdLeftObj;
    private Guid m_gdRightObj;
    private string m_stLeftLabel;
    private string m_stRightLabel;
    private DefaultTreeTableModel m_ModelLeft;
    private DefaultTreeTableModel m_ModelRight;
    /// <summary>
    /// FillModelsWithContent resets these counters to zero, and FindAndMarkDifferences increases
    /// them.
    /// </summary>
    private int m_iDeletions;
    private int m_iAdditions;
    private int m_iChanges;
    /// <summary>
    /// The counts captured at the end of the constructor, which IsDirty compares against.
    /// </summary>
    private int m_iOldDeletions;
    private int m_iOldAdditions;
    private int m_iOldChanges;
    /// <summary>
    /// Each flag is true only while its tree's handler is applying a change to the other tree. The
    /// other tree's handlers test it and return, which stops the change from being sent back.
    /// </summary>
    private bool m_bLeftSel;
    private bool m_bRightSel;

    /// <summary>
    /// One shared empty item used as the value of placeholder and error nodes.
    /// FindAndMarkDifferences compares child values with it to leave placeholders out of matching.
    /// </summary>
    public static IModuleDataElem EMPTYELEM = new DataItem(string.Empty); 
    #endregion

  }
}
