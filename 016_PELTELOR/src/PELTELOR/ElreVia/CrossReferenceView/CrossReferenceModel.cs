/*
 * Holds the results of a cross-reference search as rows of a tree table, and also serves as the
 * printable object for them. Searches run in a CrossReferenceSearchAgent. Its Done event rebuilds
 * the root nodes on the UI thread, and its Cancelled event or a switch of the primary project
 * empties the table. Moving to the next or previous row opens an editor at the stored source
 * position. Sort column and direction are kept in OptionsHelper, and Caption is built from Symbol,
 * which SetCaption derives for symbol searches. CrossRefColumnComparer orders rows by the string
 * value of one column.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using PELTELOR.ElreVia.Controls.Collections;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Printing;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.LanguageModelUtilities;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.CrossReferenceView
{
  /// <summary>
  /// Used both as the model behind the TreeTableView and as the object handed to printing; all rows
  /// come from root nodes delivered by the search agent.
  /// </summary>
  internal class CrossReferenceModel : DefaultTreeTableModel, IPrintableObject
  {
    private TreeTableView _treeTableView;
    private CrossReferenceView _crossRefView;
    private CrossReferenceSearchAgent _agent;
    public CrossReferenceModel(TreeTableView treeTableView, CrossReferenceView crossRefView)
    {
      if (treeTableView == null)
      {
        throw new ArgumentNullException("treeTableView");
      }
      if (crossRefView == null)
      {
        throw new ArgumentNullException("crossRefView");
      }
      _treeTableView = treeTableView;
      _crossRefView = crossRefView;
      // Columns are added in the order of Common.Columns, so the column indexes used by sorting
      // and by CrossRefColumnComparer are positions in that array.
      for (int iPos = 0; iPos < Common.Columns.Length; iPos++)
      {
        this.AddColumn(Common.Columns[iPos], HorizontalAlignment.Left, 
                       LabelTreeTableViewRenderer.NormalString,
                       TextBoxTreeTableViewEditor.TextBox, false);
      }
      // A switch of the primary project empties the table and stops progress through Clear, so
      // results from the previous project do not stay on screen.
      APEnvironment.Engine.Projects.PrimaryProjectSwitched += (p1, p2) =>
      {
        Clear();
      };
      // OnSearchDone is subscribed here, before any handler added through the SearchDone event, so
      // it runs first when Done is raised.
      _agent = new CrossReferenceSearchAgent();
      _agent.Cancelled += OnCancel;
      _agent.Done += OnSearchDone;
    }

    /// <summary>
    /// For a text search this is the trimmed search string; for a symbol search SetCaption builds
    /// it from the first entry.
    /// </summary>
    internal string Symbol { get; private set; }

    internal Progress Progress
    {
      get
      {
        return _agent.Progress;
      }
    }

    /// <summary>
    /// Chooses which format string Caption uses.
    /// </summary>
    internal bool IsTextSearch { get; private set; }

    private void OnSearchDone()
    {
      this.UpdateRootNodes(_agent.RootNodes);
    }

    internal void Cancel()
    {
      _agent.CancelSearch();
    }

    private void OnCancel()
    {
      this.Clear();
    }

    /// <summary>
    /// Counts visible rows only, so the answer depends on what the table currently shows.
    /// </summary>
    internal bool ItemsFound()
    {
      return _treeTableView.VisibleRowCount > 0;
    }

    /// <summary>
    /// Returns null when there are no rows or SelectedNodes is null; with an empty selection it
    /// selects row 0 as a side effect and returns it.
    /// </summary>
    private TreeTableViewNode GetSelectedTreeTableViewNode()
    {
      if (_treeTableView.SelectedNodes == null || _treeTableView.VisibleRowCount < 1)
      {
        return null;
      }
      TreeTableViewNode node;
      if (_treeTableView.SelectedNodes.Count == 0)
      {
        node = _treeTableView.GetNodeAtRow(0);
        this.SelectNode(node);
      }
      else
      {
        node = _treeTableView.SelectedNodes[0];
      }
      return node;
    }
    private CrossRefNode GetSelectedModelNode()
    {
      TreeTableViewNode node = this.GetSelectedTreeTableViewNode();
      if (node == null)
      {
        return null;
      }
      // The as cast yields null when the row's model node is not a CrossRefNode.
      return _treeTableView.GetModelNode(node) as CrossRefNode;
    }
    private ICrossReferenceNode GetSelectedNode()
    {
      CrossRefNode node = this.GetSelectedModelNode();
      if (node == null)
      {
        return null;
      }
      return node.Node;
    }
    /// <summary>
    /// Every previously selected row is deselected first, leaving exactly one selected row.
    /// </summary>
    private void SelectNode(TreeTableViewNode node)
    {
      foreach (TreeTableViewNode oldNode in _treeTableView.SelectedNodes)
      {
        oldNode.Selected = false;
      }
      node.Selected = true;
    }
    /// <summary>
    /// Steps the selection one visible row and wraps at both ends; with 5 rows, forward from row 4
    /// goes to row 0 and reverse from row 0 goes to row 4. The current row is expanded first, so
    /// its children become the next visible rows and forward steps walk into them.
    /// </summary>
    internal void ShowNext(bool reverse)
    {
      if (_treeTableView.VisibleRowCount < 1)
      {
        return;
      }
      TreeTableViewNode ttvNode = this.GetSelectedTreeTableViewNode();
      if (ttvNode == null)
      {
        // Reached only when SelectedNodes is null, because the row count was checked above and an
        // empty selection already yields row 0.
        ttvNode = reverse ? _treeTableView.GetNodeAtRow(0) : _treeTableView.GetNodeAtRow(_treeTableView.VisibleRowCount - 1);
      }
      ttvNode.Expand();
      TreeTableViewNode node = null;
      if (reverse)
      {
        node = ttvNode.PrevVisibleNode;
        if (node == null)
        {
          node = _treeTableView.GetNodeAtRow(_treeTableView.VisibleRowCount - 1);
          Debug.Assert(node != null);
        }
      }
      else
      {
        node = ttvNode.NextVisibleNode;
        if (node == null)
        {
          node = _treeTableView.GetNodeAtRow(0);
          Debug.Assert(node != null);
        }
      }
      this.SelectNode(node);
      node.EnsureVisible(0);
      this.ShowSourceCodePosition();
    }

    /// <summary>
    /// Each missing piece (no selection, no access info, no position, no object, no stub, no
    /// editor) ends the method silently. Precompile nodes are located by their MessageGuid instead
    /// of ObjectGuid. The editor opened is the default one for the stub's object type and embedded
    /// types, and the selection spans pos.Length characters from PositionCombination.
    /// </summary>
    internal void ShowSourceCodePosition()
    {
      ICrossReferenceNode node = this.GetSelectedNode();
      if (node == null)
      {
        return;
      }
      if (node.AccessInfo == null)
      {
        return;
      }
      ISourcePosition pos = node.AccessInfo.Position;
      if (pos == null)
      {
        return;
      }
      int iPrjHandle = pos.ProjectHandle;
      Guid id = node is IPrecompileCrossReferenceNode ? (node as IPrecompileCrossReferenceNode).MessageGuid : node.ObjectGuid;
      if (!APEnvironment.ObjectMgr.ExistsObject(iPrjHandle , id))
      {
        return;
      }
      IMetaObjectStub stub = APEnvironment.ObjectMgr.GetMetaObjectStub(iPrjHandle, id);
      if (stub == null)
      {
        return;
      }
      Guid viewId = APEnvironment.Engine.Frame.ViewFactoryManager.GetDefaultEditorViewFactory(stub.ObjectType, stub.EmbeddedObjectTypes);
      IEditorView iev = APEnvironment.Engine.Frame.OpenEditorView(stub, viewId, null);
      if (iev == null)
      {
        return;
      }
      iev.Select(pos.PositionCombination, (int)pos.Length);
      Common.RecordCurrentSelectionForAutoUpdate();
    }

    /// <summary>
    /// Starts a new symbol search limited to the selected row's signature and variable; the as
    /// casts pass null when the node's objects do not implement ISignature6 or IVariable4.
    /// </summary>
    internal void FilterCurrentSelection()
    {
      ICrossReferenceNode node = this.GetSelectedNode();
      if (node == null)
      {
        return;
      }
      SearchEntry[] signatures = 
        {
          new SearchEntry(node.Signature as ISignature6, node.Variable as IVariable4)
        };

      UpdateCrossReferencesForSymbols(signatures);
    }

    /// <summary>
    /// Sort state lives in OptionsHelper rather than in fields, so it outlasts each search and the
    /// rebuilt rows.
    /// </summary>
    private int LastSortedColumn
    {
      get
      {
        return OptionsHelper.LastSortedColumn;
      }
      set
      {
        OptionsHelper.LastSortedColumn = value;
      }
    }

    private bool LastSortedAscending
    {
      get
      {
        return OptionsHelper.LastSortOrderAscending;
      }
      set
      {
        OptionsHelper.LastSortOrderAscending = value;
      }
    }

    /// <summary>
    /// A column click on the already sorted column toggles the direction, while a call with
    /// bSortRequestByColumnClick false keeps it. A new column starts ascending and clears the old
    /// header icon. Example: column 2 ascending, click column 2 gives descending, then click column
    /// 0 gives ascending with column 2's icon removed. A negative index or an empty table changes
    /// nothing.
    /// </summary>
    public void SortByColumn(int iColumnIndex, bool bSortRequestByColumnClick)
    {
      if ((iColumnIndex < 0) || (_treeTableView.Nodes.Count < 1))
      {
        return;
      }
      if (this.LastSortedColumn == iColumnIndex)
      {
        if (bSortRequestByColumnClick)
        {
          this.LastSortedAscending = !this.LastSortedAscending;
        }
      }
      else
      {
        this.LastSortedAscending = true;
        if (this.LastSortedColumn >= 0)
        {
          _treeTableView.SetColumnHeaderSortOrderIcon(LastSortedColumn, SortOrder.None);
        }
      }
      if (LastSortedAscending)
      {
        _treeTableView.SetColumnHeaderSortOrderIcon(iColumnIndex, SortOrder.Ascending);
      }
      else
      {
        _treeTableView.SetColumnHeaderSortOrderIcon(iColumnIndex, SortOrder.Descending);
      }
      //Begin Update of TreeTableView is required to reduce "flicker" and to update immediately. 
      try
      {
        _treeTableView.BeginUpdate();
        // Sorting starts at Sentinel, the model's root above all root nodes.
        this.Sort(Sentinel, true, new CrossRefColumnComparer(iColumnIndex, LastSortedAscending));
      }
      finally
      {
        _treeTableView.EndUpdate();
      }
      // Stored only after sorting, so the comparison above still sees the previously sorted
      // column.
      LastSortedColumn = iColumnIndex;
    }

    private void Clear()
    {
      this.ClearRootNodes();
      this.Progress.Stop();
    }

    /// <summary>
    /// Replaces every existing root node with the given ones in array order.
    /// </summary>
    private void SetRootNodes(ITreeTableNode[] nodes)
    {
      this.ClearRootNodes();
      foreach (ITreeTableNode node in nodes)
      {
        this.AddRootNode(node);
      }
    }

    private void UpdateRootNodes(ITreeTableNode[] rootNodes)
    {
      if (!_crossRefView.Control.IsHandleCreated)
      {
        return;
      }
      if (rootNodes == null || rootNodes.Count() < 1)
      {
        rootNodes = new ITreeTableNode[0];
      }
      // Marshals onto the UI thread with Invoke, since the agent's Done event can be raised from
      // another thread. The handle check above matters because Invoke throws when the control has
      // no window handle. Empty or null results clear the previous rows from the table.
      _crossRefView.Control.Invoke((Action)(() =>
      {
        this.SetRootNodes(rootNodes);
        // DoEvents processes pending window messages, so the new rows are painted before Invoke
        // returns.
        Application.DoEvents();
      }));
    }

    private int CountNodes()
    {
      return 0;
    }

    /// <summary>
    /// Handlers go straight onto the agent's Done event. Because Invoke is synchronous and
    /// OnSearchDone was subscribed first, the new rows are already in the table when these handlers
    /// run.
    /// </summary>
    public event SearchDone SearchDone
    {
      add
      {
        _agent.Done += value;
      }
      remove
      {
        _agent.Done -= value;
      }
    }
    public event ProgressUpdated ProgressUpdated
    {
      add
      {
        _agent.Progress.Updated += value;
      }
      remove
      {
        _agent.Progress.Updated -= value;
      }
    }

    /// <summary>
    /// Symbol is set before the search starts, so Caption shows the trimmed text while the search
    /// runs.
    /// </summary>
    internal void UpdateCrossReferences(string searchString)
    {
      IsTextSearch = true;
      searchString = searchString.Trim();
      Symbol = searchString;
      if (searchString == null)
      {
        return;
      }
      _agent.Search(searchString);
    }

    /// <summary>
    /// The agent receives the current Caption before SetCaption changes Symbol, so it gets the
    /// caption of the previous search.
    /// </summary>
    internal void UpdateCrossReferencesForSymbols(IEnumerable<SearchEntry> symbols)
    {
      IsTextSearch = false;
      _agent.SearchCrossReferencesForSymbols(this.Caption, symbols);
      this.SetCaption(symbols);
    }

    /// <summary>
    /// Each path element (precompile id, variable id) yields that variable's name, and the first
    /// element also yields its signature's name first. The entry's own variable comes last.
    /// Example: path [(A,x),(B,y)] with variable z yields A, x, y, z, which SetCaption joins to
    /// "A.x.y.z".
    /// </summary>
    private static IEnumerable<Tuple<ISignature, string>> GetInstancePath(SearchEntry entry)
    {
      for (int iPos = 0; iPos < entry.InstancePath.Length; iPos++)
      {
        int precompileId = entry.InstancePath[iPos].Item1;
        int varId = entry.InstancePath[iPos].Item2;
        ISignature sign = APEnvironment.LanguageModelMgr.GetSignatureForPrecompileID(precompileId);

        IVariable var = sign[varId];
        if (iPos == 0)
        {
          yield return new Tuple<ISignature, string>(sign, sign.OrgName);
        }
        yield return new Tuple<ISignature, string>(sign, var.OrgName);
        sign = null;
        var = null;
      }
      if (entry.Variable != null)
      {
        yield return new Tuple<ISignature, string>(entry.Signature, entry.Variable.OrgName);
      }
    }

    /// <summary>
    /// Builds the qualifying prefix with a trailing dot. An accessor whose Name starts with "__GET"
    /// or "__SET" is replaced by its parent signature, whose name is kept. Parents are then
    /// followed through PrecompileParentId while it is non-negative, and the names are reversed so
    /// the outermost comes first. Example: accessor of property P inside FB collects [P, FB] and
    /// gives "FB.P.".
    /// </summary>
    private string GetPrefixForSignature(ISignature sign)
    {
      if (sign == null)
      {
        return string.Empty;
      }
      IPreCompileContext precompileContext = APEnvironment.LanguageModelMgr.GetPrecompileContextOfSignature(sign);
      if (precompileContext == null)
      {
        return string.Empty;
      }
      string append = string.Empty;

      ISignature6 property = sign as ISignature6;
      if (property != null)
      {
        LList<string> orgNames = new LList<string>();

        if (property.Name.StartsWith("__GET") || property.Name.StartsWith("__SET"))
        {
          Guid parentId = property.ParentObjectGuid;
          property = precompileContext.GetSignature(parentId) as ISignature6;
          if (property != null)
          {
            orgNames.Add(property.OrgName);
          }
        }

        while (property != null && property.PrecompileParentId >= 0)
        {
          property = APEnvironment.LanguageModelMgr.GetSignatureForPrecompileID(property.PrecompileParentId);

          orgNames.Add(property.OrgName);
        }

        if (orgNames.Any())
        {
          orgNames.Reverse();
          append = string.Join(".", orgNames) + ".";
        }
      }

      // Application code is prefixed with the application path, but only while a primary project
      // with a non-negative handle exists. Library code without a path gets "__POOL.", and library
      // code with a namespace gets the namespace. Any other case returns empty and drops the
      // collected names.
      if (precompileContext.ApplicationGuid != Guid.Empty)
      {
        IProject project = APEnvironment.Engine.Projects.PrimaryProject;
        if (project != null && project.Handle >= 0)
        {
          string appPath = Common.GetAppPath(project.Handle, precompileContext.ApplicationGuid);
          return appPath + append;
        }
      }
      else
      {
        if (string.IsNullOrWhiteSpace(precompileContext.LibraryPath))
        {
          return "__POOL." + append;
        }
        if (!string.IsNullOrWhiteSpace(precompileContext.Namespace))
        {
          return precompileContext.Namespace + "." + append;
        }
      }


      return string.Empty;
    }

    /// <summary>
    /// Only the first entry is used. With an instance path, the caption is the prefix of the path's
    /// first signature plus the joined path. Otherwise an accessor named "__get" or "__set" plus
    /// the variable name, compared case-insensitively, is shown as the variable alone; for example
    /// "__getSpeed" with "Speed" gives "Speed".
    /// </summary>
    private void SetCaption(IEnumerable<SearchEntry> symbols)
    {
      string symbol = string.Empty;
      string variable = string.Empty;
      if (symbols != null && symbols.First() != null)
      {
        Symbol = string.Empty;
        SearchEntry entry = symbols.First();

        ISignature sign = entry.Signature;
        if (entry.HasInstancePath)
        {
          IEnumerable<Tuple<ISignature, string>> instanceCrossRefs = GetInstancePath(entry);
          string symbolPath = string.Join(".", instanceCrossRefs.Select(x => x.Item2));
          if (instanceCrossRefs.Any() && instanceCrossRefs.First().Item1 != null)
          {
            sign = instanceCrossRefs.First().Item1;
          }

          string append = GetPrefixForSignature(sign);

          Symbol = append + symbolPath;
          return;
        }

        string prefix = GetPrefixForSignature(entry.Signature);

        symbol = entry.Signature != null ? entry.Signature.OrgName : string.Empty;
        variable = entry.Variable != null ? entry.Variable.OrgName : string.Empty;
        if (symbol.Equals("__get" + variable, StringComparison.OrdinalIgnoreCase)
          ||
          symbol.Equals("__set" + variable, StringComparison.OrdinalIgnoreCase))
        {
          symbol = variable;
          variable = string.Empty;
        }
        // No variable, or the signature's implicit return variable, shows only the signature name;
        // otherwise the result is "signature.variable".
        if (string.IsNullOrEmpty(variable) || Common.IsImplicitReturnVariable(entry.Signature, entry.Variable))
        {
          Symbol = prefix + symbol;
        }
        else
        {
          Symbol = prefix + symbol + "." + variable;
        }
      }
    }

    internal void ExpandAll()
    {
      _treeTableView.ExpandAll();
    }

    /// <summary>
    /// Fits each column to its content, and only when rows exist.
    /// </summary>
    internal void AdjustColumnWidths()
    {
      if (_treeTableView.VisibleRowCount < 1)
      {
        return;
      }
      for (int iPos = 0; iPos < Common.Columns.Count(); iPos++)
      {
        _treeTableView.AdjustColumnWidth(iPos, true);
      }
    }

    /// <summary>
    /// Passes false so the stored sort is reapplied without toggling its direction, then expands
    /// every row and fits the columns.
    /// </summary>
    internal void UpdateTableView(bool doSort)
    {
      if (doSort)
      {
        this.SortByColumn(LastSortedColumn, false);
      }
      _treeTableView.ExpandAll();
      this.AdjustColumnWidths();
    }

    #region implement IPrintableObject
    public IPrintPainter CreatePrintPainter(bool bSelectionOnly)
    {
      return new CrossRefPainter(this, bSelectionOnly, _treeTableView.Font, new SolidBrush(Color.Black));
    }

    /// <summary>
    /// The format string depends on IsTextSearch, and both insert Symbol.
    /// </summary>
    public string Caption
    {
      get
      {
        if (this.IsTextSearch)
        {
          return string.Format(Strings.CrossRefPrintCaptionString, Symbol);
        }
        return string.Format(Strings.CrossRefPrintCaptionVar, Symbol);
      }
    }
    public bool AllowSelection()
    {
      return true;
    }

    /// <summary>
    /// Depth-first and pre-order: each child is checked for selection through its view node before
    /// its own children are searched.
    /// </summary>
    private IEnumerable<CrossRefNode> GetSelectedSubNodes(CrossRefNode parent)
    {
      for (int i = 0; i < parent.ChildCount; i++)
      {
        CrossRefNode el = parent.GetChild(i) as CrossRefNode;
        if (_treeTableView.GetViewNode(el).Selected)
        {
          yield return el;
        }
        if (!el.HasChildren)
        {
          continue;
        }
        foreach (CrossRefNode node in this.GetSelectedSubNodes(el))
        {
          yield return node;
        }
      }
    }
    /// <summary>
    /// For all nodes, everything is expanded first so that row positions reach every node; the
    /// count comes from GetNodeCount(true).
    /// </summary>
    public IEnumerable<CrossRefNode> GetNodes(bool selectedOnly)
    {
      if (!selectedOnly)
      {
        this.ExpandAll();
        for (int i = 0; i < _treeTableView.GetNodeCount(true); i++)
        {
          TreeTableViewNode ttvNode = _treeTableView.GetNodeAtRow(i);
          CrossRefNode node = _treeTableView.GetModelNode(ttvNode) as CrossRefNode;
          yield return node;
        }
        yield break;
      }
      // Checks the selection row by row and also descends into the children of each row. A
      // selected child that has its own row is yielded only once.
      HashSet<CrossRefNode> yielded = new HashSet<CrossRefNode>();
      for (int i = 0; i < _treeTableView.GetNodeCount(false); i++)
      {
        TreeTableViewNode ttvNode = _treeTableView.GetNodeAtRow(i);
        CrossRefNode node = _treeTableView.GetModelNode(ttvNode) as CrossRefNode;
        if (ttvNode.Selected && yielded.Add(node))
        {
          yield return node;
        }
        foreach (CrossRefNode el in this.GetSelectedSubNodes(node))
        {
          if (yielded.Add(el))
          {
            yield return el;
          }
        }
      }
    }
    #endregion
  }


  /// <summary>
  /// Orders CrossRefNodes by the string value of one column and negates the result for descending
  /// order, so "a" before "b" becomes "b" before "a".
  /// </summary>
  internal class CrossRefColumnComparer : IComparer
  {
    private int _iColumn = -1;
    private bool _bAscending = true;
    public CrossRefColumnComparer(int iColumnIndex, bool bAscending)
    {
      _iColumn = iColumnIndex;
      _bAscending = bAscending;
    }
    public int Compare(object o1, object o2)
    {
      // The same reference, including two nulls, compares equal.
      if (o1 == o2)
      {
        return 0;
      }
      CrossRefNode node1 = o1 as CrossRefNode;
      CrossRefNode node2 = o2 as CrossRefNode;
      if ((o1 == null) || (o2 == null))
      {
          return -1;
      }
      // String.CompareTo is culture-sensitive, so the order follows the current culture's rules.
      int iEquality = node1.GetStringValue(_iColumn, true).CompareTo(node2.GetStringValue(_iColumn, true));
      if (!_bAscending)
      {
        iEquality *= -1;
      }
      return iEquality;
    }
  }
}
