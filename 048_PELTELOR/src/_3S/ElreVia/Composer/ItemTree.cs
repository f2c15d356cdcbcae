using System;
using System.Collections.Generic;
using System.Windows.Forms;
using PELTELOR.ElreVia.Controls.Collections;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.Composer
{
   /// <summary>
   /// Control which allows to select between a list of ItemTreeItem
   /// </summary>
   internal partial class ItemTree : UserControl
   {
      /// <summary>
      /// Construct the control
      /// </summary>
      public ItemTree()
      {
         // This call is required by the Windows.Forms Designer.
         InitializeComponent();

         // Column 0 shows icon and name through ItemRenderer, so selectable items are drawn bold.
         // Column 1 shows the type. These indexes must match ItemTreeNode.GetValue.
         m_model = new DefaultTreeTableModel();
         m_model.AddColumn(Strings.Form_ItemTree_Col_Name, HorizontalAlignment.Left, ItemRenderer.Singleton, TextBoxTreeTableViewEditor.TextBox, false);
         m_model.AddColumn(Strings.Form_ItemTree_Col_Type, HorizontalAlignment.Left, LabelTreeTableViewRenderer.NormalString, TextBoxTreeTableViewEditor.TextBox, false);
         m_ttv.Model = m_model;
      }

      /// <summary>The actual control to put in docking; we can Dock it if needed and set the Scrollable properly</summary>
      public Control InnerControl                            { get { return m_ttv; } }

      /// <summary>
      /// Initialize the control based on a list of item
      /// </summary>
      /// <param name="t">Tree of items to fill the control with</param>
      /// <param name="bSelectableOnly">Show only selectable items</param>
      public void Initialize(ITreeOfItems t, bool bSelectableOnly)
      {
         // Clear the old roots first so that calling Initialize again replaces the tree instead of
         // appending to it.
         m_model.ClearRootNodes();

         // Each root builds its whole subtree eagerly. In selectable-only mode, branches with no
         // selectable item are dropped here.
         foreach (ITreeItem itm in t.GetItems())
            m_model.AddRootNode(new ItemTreeNode(m_model.Sentinel, itm, bSelectableOnly));

         // Expand loaded nodes if not selectable only
         if (!bSelectableOnly)
         {
            // With the full tree, only the top level is expanded to keep the view short. The
            // pruned selectable-only tree is expanded completely below.
            foreach (ITreeTableNode nd in GetChildren(m_model.Sentinel))
            {
               TreeTableViewNode view = m_ttv.GetViewNode(nd); 
               view.Expand();
            }
         }
         else
            m_ttv.ExpandAll();
      }

      /// <summary>
      /// Gets/sets the selected item
      /// </summary>
      public ITreeItem SelectedItem
      {
         // Returns an item only when exactly one node is selected and its item is selectable.
         // Otherwise, including a selected non-selectable group node, the result is null.
         get
         {
            SelectedTreeTableViewNodeCollection nds = m_ttv.SelectedNodes;
            if (nds.Count==1)
            {
               TreeTableViewNode view                        = nds[0];
               // Every model node is built as an ItemTreeNode, so the cast holds for nodes of this
               // control.
               ItemTreeNode      model                       = (ItemTreeNode)m_ttv.GetModelNode(view);
               if (model.Item.Selectable)
                  return model.Item;
            }
            return null;
         }
         set
         {
            // Only a value held by a node of this tree can be located in the view. Any other value,
            // including null, clears the selection.
            ItemTreeNode ndValue                            = value!=null ? FindNodeByItem(value) : null;
            if (ndValue!=null)
            {
               TreeTableViewNode view                       = m_ttv.GetViewNode(ndValue);
               ParamEditor.SelectTTVNodeCol(view, 0);
            }
            else
            {
               // Batch the deselection so the view redraws once and not for each node.
               m_ttv.BeginUpdate();
               foreach (TreeTableViewNode nd in m_ttv.SelectedNodes)
                  nd.Selected                               = false;
               m_ttv.EndUpdate();
            }
         }
      }

      /// <summary>
      /// Select the node item by its path
      /// </summary>
      public void SelectItemByPath(DPath path)
      {
         // Fallback order: the deepest node matching the path, then the first selectable node
         // below it in breadth-first order, then the first node of the tree. For example, a path
         // A.B.X where X is missing lands on B. If B is not selectable, its nearest selectable
         // descendant is used instead.
         ItemTreeNode nd                                    = FindClosestNodeByPath(m_ttv, path);
         if (nd==null || !IsSelectable(nd))
            nd                                              = FindNextSelectableNode(nd, m_ttv);
         if (nd==null)
            nd                                              = FindFirstNode(m_ttv);

         // Select column 0 only when some node was found. An empty tree leaves the selection
         // unchanged.
         TreeTableViewNode view                             = nd!=null ? m_ttv.GetViewNode(nd) : null;
         if (view!=null) 
            ParamEditor.SelectTTVNodeCol(view, 0);
      }
      
      /// <summary>
      /// Find next selectable node.
      /// </summary>
      /// <param name="ndCur">Node start search from (default is root node)</param>
      /// <returns>First selectable node in the tree after given node in breadth-first manner; 
      /// can return same node if appropriate</returns>
      private ItemTreeNode FindNextSelectableNode(ItemTreeNode ndCur, TreeTableView m_ttv) 
      {
          // The breadth-first walk includes the start node itself, so a selectable start node is
          // returned as is. The sentinel is not an ItemTreeNode, so it never counts as selectable.
          ITreeTableNode ndStart                            = ndCur!=null ? ndCur : m_ttv.Model.Sentinel;
          ITreeTableNode res                                = Fun.Find(IsSelectable, Fun.BFS(ndStart, GetChildren));
          return res as ItemTreeNode;
      }

      /// <summary>
      /// Find first node.
      /// </summary>
      /// <returns>First node in the tree in depth-first manner; 
      /// can return same node if appropriate</returns>
      private ItemTreeNode FindFirstNode(TreeTableView m_ttv) 
      {
          ITreeTableNode res = Fun.Find(True,
             Fun.DFS(m_ttv.Model.Sentinel, GetChildren, Fun.DFSOrder.Pre));
          return res as ItemTreeNode;
      }
      /// <summary>
      /// Find the node holding the given item, or null if no node holds it.
      /// </summary>
      private ItemTreeNode FindNodeByItem(ITreeItem itm)
      {
          ITreeTableNode res = Fun.Find(nd => nd is ItemTreeNode && ((ItemTreeNode)nd).Item==itm,
             Fun.DFS(m_model.Sentinel, GetChildren, Fun.DFSOrder.Pre));
          return res as ItemTreeNode;
      }

      /// <summary>
      /// Predicate that accepts every node, used to take the first element of a walk.
      /// </summary>
      private static bool True<T>(T t)                      { return true; }

      /// <summary>
      /// Find tree node by path.
      /// </summary>
      /// <param name="path">Node's path.</param>
      /// <returns>The deepest tree node matching the specified path, or null if none matches.</returns>
      private static ItemTreeNode FindClosestNodeByPath(TreeTableView ttv, DPath path)
      {
          // Walk down one path component per level from the sentinel. The walk stops at the first
          // level with no match, and res keeps the deepest node found. An empty path returns null.
          ITreeTableNode nd                                 = ttv.Model.Sentinel;
          ItemTreeNode res                                  = null;

          for (int idx=0; idx!=path.NumComponents  && nd!=null; idx++)
          {
            ItemTreeNode ndMatch                            = null;
            // Names are compared case-insensitively, and the first matching child wins when names
            // repeat.
            for (int i=0, iNumChildren=nd.ChildCount; i!=iNumChildren && ndMatch==null; i++)
            {
               ItemTreeNode ndLevelChild                    = (ItemTreeNode)nd.GetChild(i);
               if (GenH.StrEqCI(path[idx], ndLevelChild.Item.Name))
                  ndMatch                                   = ndLevelChild;
            }

            nd                                              = ndMatch;
            res                                             = ndMatch!=null ? ndMatch : res;
         }
         return res;
      }

      /// <summary>
      /// Handle to event SelectionChanged
      /// </summary>
      public event EventHandlerTT<ITreeItem> SelectionChanged;

      /// <summary>
      /// Raise event SelectionChanged
      /// </summary>
      private void OnSelectionChanged()
      {  
         // Subscribers receive SelectedItem, which is null unless a single selectable item is
         // selected.
         if (SelectionChanged!=null) 
            SelectionChanged(this, new EventArgsT<ITreeItem>(SelectedItem));
      }

      private void m_ttv_SelectionChanged(object sender, EventArgs e)
      {
         OnSelectionChanged();
      }

      private static bool IsSelectable(ITreeTableNode nd)
      {
          ItemTreeNode itemNode                             = nd as ItemTreeNode;
          return itemNode!=null && itemNode.Item.Selectable;
      }

      /// <summary>
      /// ChildCount is read once at the start, and the children are yielded lazily for the Fun
      /// walkers.
      /// </summary>
      private static IEnumerable<ITreeTableNode> GetChildren(ITreeTableNode nd)
      {
         for (int iNumChildren=nd.ChildCount, i=0; i!=iNumChildren; i++) 
            yield return nd.GetChild(i);
      }

      private DefaultTreeTableModel     m_model;
   }

   /// <summary>
   /// A node in the items tree
   /// </summary>
   internal class ItemTreeNode : ITreeTableNode
   {
      /// <summary>
      /// Construct the node
      /// </summary>
      /// <param name="parent">The parent node</param>
      /// <param name="item">The underlying item</param>
      /// <param name="bSelectableOnly">Construct children for selectable nodes only</param>
      public ItemTreeNode(ITreeTableNode parent, ITreeItem item, bool bSelectableOnly)
      {
         // m_item must be set before the children are built, because the lambdas below read it
         // through GetChildren.
         m_parent                                           = parent;
         m_item                                             = item;

         Fun1<ITreeItem, ItemTreeNode> toNode               = itm => new ItemTreeNode(this, itm, bSelectableOnly);
         // In selectable-only mode, a child is kept only if it, or something beneath it, is
         // selectable. In full mode, every child is kept.
         Fun1<ITreeItem, bool> isNonEmptyNode               = itf => !bSelectableOnly || HasSelectableChildren(itf);
         m_children                                         = ListH.Create(Fun.Map(toNode, Fun.Filter(isNonEmptyNode, m_item.GetChildren())));
      }

      /// <summary>
      /// Checks if there are nodes to show
      /// </summary>
      public bool HasSelectableChildren(ITreeItem it)
      {
         // The item itself counts, so the name covers the whole subtree. The recursion walks the
         // full subtree on every call.
         if (it.Selectable) return true;
         foreach (ITreeItem itChild in it.GetChildren())
            if (HasSelectableChildren(itChild))
               return true;
         return false;
      }

      /// <summary>
      /// Gets underlying item
      /// </summary>
      public ITreeItem Item                                 { get { return m_item; } }

      /// <summary>
      /// Returns the number of children of this node
      /// </summary>
      public int ChildCount                                 { get { return m_children.Count; } }

      /// <summary>
      /// Returns a child of this node
      /// </summary>
      /// <param name="nIndex">Index of the child</param>
      /// <returns>The child node</returns>
      public ITreeTableNode GetChild(int nIndex)            { return m_children[nIndex]; }

      /// <summary>
      /// Returns the index of given node in this node.
      /// </summary>
      /// <param name="node">The child for which index is queried</param>
      /// <returns>The index of the child in this node. If the child is not in this node, -1 is returned</returns>
      public int GetIndex(ITreeTableNode node)              { return Fun.FindFirstEqIdx(node, Fun.Cast<ITreeTableNode>(m_children)); }      

      /// <summary>
      /// Returns the value in the given column of this instance.
      /// </summary>
      /// <param name="nColumnIndex">The column number (>0 for value columns).</param>
      /// <returns>The value in given column. The return value can be of type string or of any class implementing the <see cref="ITreeTableViewCellData"/></returns>
      public object GetValue(int nColumnIndex)
      {
         switch (nColumnIndex)
         {
            case 0:
               // A new bitmap is made from the icon handle on each call. Items without an icon
               // show only their name.
               System.Drawing.Image image                   = m_item.Icon == null ? null : System.Drawing.Bitmap.FromHicon(m_item.Icon.Handle);
               return new IconLabelTreeTableViewCellData(image, m_item.Name);
            case 1:
               return m_item.Type;
         }
         // Any column other than 0 or 1 shows an empty string.
         return "";
      }

      /// <summary>
      /// Returns true if this node has any child nodes.
      /// </summary>
      public bool HasChildren                               { get { return m_children.Count != 0; } }

      /// <summary>
      /// Returns if the current node is editable.
      /// </summary>
      /// <param name="nColumnIndex">The column number (>0 for value columns).</param>
      /// <returns>Will always return false</returns>
      public bool IsEditable(int nColumnIndex)              { return false;}

      /// <summary>
      /// Returns the parent node of the current node.
      /// </summary>
      public ITreeTableNode Parent                          { get { return m_parent; } }

      /// <summary>
      /// Sets the value of the current node.
      /// </summary>
      /// <param name="nColumnIndex">The column number (>0 for value columns).</param>
      /// <param name="value">The new value of the column.</param>
      public void SetValue(int nColumnIndex, object value)  { throw new InvalidOperationException("Column is not writable"); }

      /// <summary>
      /// Swap two node in this node
      /// </summary>
      /// <param name="nIndex1">Index of first node.</param>
      /// <param name="nIndex2">Index of second node.</param>
      public void SwapChildren(int nIndex1, int nIndex2)
      {
         // Swaps only the order of the node list. The underlying item is not touched.
         ItemTreeNode ndTmp                                 = m_children[nIndex1];
         m_children[nIndex1]                                = m_children[nIndex2];
         m_children[nIndex2]                                = ndTmp;
      }

      private ITreeTableNode            m_parent;
      private ITreeItem                 m_item;
      private List<ItemTreeNode>        m_children;
   }

   internal class ItemRenderer : IconLabelTreeTableViewRenderer
   {
      public ItemRenderer() : base(false) {}

      /// <summary>
      /// Created lazily on first use and shared by every ItemTree column that uses it.
      /// </summary>
      public static ItemRenderer Singleton
      {
         get
         {
            if (s_inst==null)
               s_inst                                       = new ItemRenderer();
            return s_inst;
         }
      }
      private static ItemRenderer       s_inst;

      protected override System.Drawing.FontStyle GetFontStyle(TreeTableViewNode node, int nColumnIndex) 
      {
         // Cast assumes the view's model is built from ItemTreeNode, as ItemTree sets up.
         ItemTreeNode m                                     = (ItemTreeNode)node.View.GetModelNode(node);
         if (m.Item.Selectable)
            return System.Drawing.FontStyle.Bold;
         else
            return base.GetFontStyle (node, nColumnIndex);
      }
   }
}
