/*
 * Pairs nodes of a composer tree with the nodes they connect to, either in a configuration tree or
 * elsewhere in the composer tree, and draws those pairings as lines on a mapping panel between the
 * two views. CalcConnections walks the composer model recursively and fills a composer-to-target
 * dictionary and a reverse dictionary built from it. Links are also written both ways into each
 * node's LinkedNodes. DrawConnections turns each dictionary pair into panel line segments and
 * repaints only when the lines change. RefillAll chains a reload of both tree models with a
 * recalculation, so the dictionaries reflect the freshly filled models.
 */
using PELTELOR.ElreVia.Controls.Controls;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms.Design;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.ApplicationObject;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.PlcLogicObject;
using PELTELOR.ElreVia.LibManObject;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.ImagePool;
using PELTELOR.ElreVia.LanguageModelUtilities;

namespace PELTELOR.ElreVia.Composer
{
  public class ConnectionsModel
  {
    #region members

    private TreeTableView _treeConfig;
    private TreeTableView _treeComposer;
    private MappingControl _panelConnections;

    /// <summary>
    /// Key is a composer node; value is its partner, which is normally a configuration node but,
    /// for direct connections, another composer node.
    /// </summary>
    private Dictionary<TreeNode, TreeNode> _diLinkedComp = new Dictionary<TreeNode, TreeNode>();
    /// <summary>
    /// Reverse of _diLinkedComp (target to composer node); it is rebuilt from _diLinkedComp at the
    /// end of every CalcConnections.
    /// </summary>
    private Dictionary<TreeNode, TreeNode> _diLinkedConf = new Dictionary<TreeNode, TreeNode>();

    #endregion

    #region constructor

    public ConnectionsModel(TreeTableView treeConfig, TreeTableView treeComposer, MappingControl panelConnections)
    {
      _treeConfig = treeConfig;
      _treeComposer = treeComposer;
      _panelConnections = panelConnections;
    }

    #endregion

    #region operations

    /// <summary>
    /// Any exception is caught and dropped, so a failure partway can leave one model refilled and
    /// the dictionaries from the previous calculation.
    /// </summary>
    internal void RefillAll()
    {
      try
      {
        _ = _treeConfig.TopNode;
        (_treeConfig.Model as MappingViewModel).RefillTree();
        (_treeComposer.Model as MappingViewModel).RefillTree();
        CalcConnections();
      }
      catch { }
    }

    // get node in a tree for a given device path
    private ITreeTableNode FindConfigNode(string stDevPath)
    {
      // Searches the roots of the configuration view one by one, depth first, and returns the
      // first model node whose DevPath matches; null if none does.
      foreach (TreeTableViewNode ttNode in _treeConfig.Nodes)
      {
        ITreeTableNode res = FindConfigNode(stDevPath, _treeConfig.GetModelNode(ttNode));
        if (res != null)
          return res;
      }
      return null;
    }

    // get node in a tree for a given channel link
    private ITreeTableNode FindConfigNode(IoChannelLink channel)
    {
      foreach (TreeTableViewNode ttNode in _treeConfig.Nodes)
      {
        ITreeTableNode res = FindConfigNode(channel, _treeConfig.GetModelNode(ttNode));
        if (res != null)
          return res;
      }
      return null;
    }

    private ITreeTableNode FindConfigNode(IoChannelLink channel, ITreeTableNode node)
    {
      if (node != null)
      {
        // A null channel matches nothing, so the whole subtree is walked and null is returned.
        if ((node is DataElementNode) && channel != null && channel.DataElement == (node as DataElementNode).DataElement)
          return node;
        if (node.HasChildren)
        {
          for (int i = 0; i < node.ChildCount; i++)
          {
            ITreeTableNode result = FindConfigNode(channel, node.GetChild(i));
            if (result != null)
              return result;
          }
        }
      }
      return null;
    }

    // get node in a tree for a given device path
    private ITreeTableNode FindConfigNode(string stDevPath, ITreeTableNode node)
    {
      if (node != null)
      {
        if ((node as TreeNode).DevPath == stDevPath)
          return node;
        if (node.HasChildren)
        {
          for (int i = 0; i < node.ChildCount; i++)
          {
            ITreeTableNode result = FindConfigNode(stDevPath, node.GetChild(i));
            if (result != null)
              return result;
          }
        }
      }
      return null;
    }

    // Fill the connection dictionaries with connections found in the tree
    private void FillConnectionList(ITreeTableNode node)
    {
      // Depth first: every child is inspected and then recursed into at the end of the loop, so
      // links are collected for the whole subtree.
      if (node.HasChildren)
      {
        for (int i = 0; i < node.ChildCount; i++)
        {
          ITreeTableNode child = node.GetChild(i);
          // check if the child is an "Application.Device.SoftMotion General Axis Pool" or only an Application
          if (child is ObjectNode)
          {
            ObjectNode ondChild = child as ObjectNode;
            Type objType = ondChild.ObjectType;
            // Module instances are linked through their top-level home location to an axis pool
            // node under a device's PLC logic.
            if (typeof(IModuleInstanceObject).IsAssignableFrom(objType))
            {
              // Find the PLC-Logic
              IMetaObject mo = SystemInstances.ObjectMgr.GetObjectToRead(ondChild.ProjectHandle, ondChild.ObjectGuid);
              IModuleInstanceObject moct = mo.Object as IModuleInstanceObject;
              if (moct.ToplevelInfo != null)
              {
                string stFullId = string.Empty;
                string stHomeLoc = moct.ToplevelInfo.HomeLocation;
                // Other Location than "POU Pool" are not supported now only for tests
                if (!string.IsNullOrEmpty(stHomeLoc) && stHomeLoc != "POU Pool")
                {
                  // "HomeLocation" should have the form [Device Instance Path].[axis list]
                  string[] parts = stHomeLoc.Trim().Split('.');
                  // Only a two-part location is used, e.g. "Dev.Axes" gives ["Dev","Axes"];
                  // "Dev.Sub.Axes" splits into three parts and yields no link.
                  if (parts.Length == 2)
                  {
                    // The device has to be in the current application
                    TreeNode nd = FindConfigNode(parts[0]) as TreeNode;
                    if (nd != null)
                    {
                      // The loop does not stop at a match, so if several children are PLC logic
                      // objects the last one decides stFullId, e.g. "Dev.Plc" + "." + "Axes" gives
                      // "Dev.Plc.Axes".
                      for (int j = 0; j < nd.ChildCount; j++)
                      {
                        // Find the child node of the device, here the PLC-Logic is expected
                        TreeNode ndCh = nd.GetChild(j) as TreeNode;
                        if (typeof(IPlcLogicObject).IsAssignableFrom(ndCh.ObjectType))
                        {
                          // build the id of the axis groups pool
                          stFullId = ndCh.DevPath + "." + parts[1];
                        }
                      }
                    }
                  }
                }
                if (!string.IsNullOrEmpty(stFullId))
                {
                  // the device path is unique and can be used to find the node in the tree
                  ITreeTableNode confNode = FindConfigNode(stFullId);
                  if (confNode != null)
                  {
                    TreeNode tn = confNode as TreeNode;
                    // Insert the links
                    tn.LinkedNodes.Add(child as TreeNode);
                    ondChild.LinkedNodes.Add(tn);
                    // Dictionary.Add throws if this composer node is already a key.
                    _diLinkedComp.Add(child as TreeNode, tn);
                  }
                }
              }
            }
          }
          if (child is ComposerNode)
          {
            ComposerNode cnd = child as ComposerNode;
            // Connections of the DirectIO type are skipped; other connections are resolved as a
            // direct connection, a channel, or both.
            if (cnd.Connection.ConnectionType != EIoConnectionType.DirectIO)
            {
              if (cnd.Connection is IIoDirectConnection)
              {
                IIoDirectConnection dc = cnd.Connection as IIoDirectConnection;
                // The other instance path is '/'-separated and is resolved relative to this node's
                // object, starting from the top-level object.
                DPath dp = new DPath(dc.OtherInstancePath, '/');
                IMetaObjectStub mos = SystemInstances.ObjectMgr.GetMetaObjectStub(cnd.ProjectHandle, cnd.ObjectGuid);
                if (mos != null)
                {
                  IModuleInstance mi = PathH.FollowRelativePath(GenH.GetToplevelU(cnd.ProjectHandle), mos, dp);
                  if (mi != null)
                  {
                    string stFullPath = SystemInstances.ObjectMgr.GetDottedFullName(cnd.ProjectHandle, mi.InstanceGuid)
                                            + "." + dc.OtherIoId;
                    // The partner is a node of the composer tree itself, found by its dotted full
                    // name plus the other IO id.
                    TreeNode ndComposer = (_treeComposer.Model as MappingViewModel).DevPath2Node[stFullPath];
                    if (ndComposer != null)
                    {
                      // A pair is recorded once: when the partner is visited later and points
                      // back, it is already a key, so the reverse link is not added again.
                      if (!_diLinkedComp.ContainsKey(child as TreeNode) && !_diLinkedComp.ContainsKey(ndComposer))
                      {
                        ndComposer.LinkedNodes.Add(child as TreeNode);
                        (child as TreeNode).LinkedNodes.Add(ndComposer);
                        _diLinkedComp.Add(child as TreeNode, ndComposer);
                      }
                    }
                  }
                }
              }
              if (cnd.Connection is IIoChannel)
              {
                string name;
                // The project handle comes from the parent node being iterated, not from the
                // child.
                IoChannelLink link = IOH.GetChannelLink((node as ObjectNode).ProjectHandle, cnd.Connection as IIoChannel, out name);
                ITreeTableNode confNode = FindConfigNode(link);
                if (confNode != null)
                {
                  TreeNode tn = confNode as TreeNode;
                  // Insert the links
                  tn.LinkedNodes.Add(child as TreeNode);
                  cnd.LinkedNodes.Add(tn);
                  _diLinkedComp.Add(child as TreeNode, tn);
                }
              }
            }
          }
          FillConnectionList(child);
        }
      }
    }

    /// <summary>
    /// Must run after both models are filled, because the lookups go through the current model
    /// nodes and the composer model's DevPath2Node map.
    /// </summary>
    internal void CalcConnections()
    {
      _diLinkedComp.Clear();
      _diLinkedConf.Clear();
      // Starts from the top-level view nodes of the composer tree; the reverse dictionary is
      // derived only after every link has been collected.
      foreach (TreeTableViewNode ttNode in _treeComposer.Nodes)
      {
        ITreeTableNode node = _treeComposer.GetModelNode(ttNode);
        FillConnectionList(node);
      }
      // The second dictionary is the vice versa one
      _diLinkedConf = Fun.DictFromPairs(Fun.Map<TreeNode, Pair<TreeNode, TreeNode>>(nd => new Pair<TreeNode, TreeNode>(_diLinkedComp[nd], nd), _diLinkedComp.Keys));
    }

    /// <summary>
    /// Returns null when the node has no link; a null argument makes Dictionary.TryGetValue throw.
    /// </summary>
    public TreeNode GetLinkedComposerNode(TreeNode confNode)
    {
      TreeNode res = null;
      _diLinkedConf.TryGetValue(confNode, out res);
      return res;
    }

    public TreeNode GetLinkedConfigNode(TreeNode compNode)
    {
      TreeNode res = null;
      _diLinkedComp.TryGetValue(compNode, out res);
      return res;
    }

    /// <summary>
    /// Builds the complete line list first and replaces the panel's lines only if something
    /// differs, which avoids needless repaints.
    /// </summary>
    internal void DrawConnections()
    {
      // new routing style : go left and back right
      bool repaint = false;
      int cntr = 0;
      List<MappingLines> mls = new List<MappingLines>();
      int vert = 10;
      foreach (KeyValuePair<TreeNode, TreeNode> pair in _diLinkedComp)
      {
        bool first_invis = false, second_invis = false;
        TreeTableViewNode ndt1 = _treeComposer.GetViewNode(pair.Key);
        TreeTableViewNode ndt2 = _treeConfig.GetViewNode(pair.Value);
        // The value is first looked up in the configuration view; if absent there it is taken from
        // the composer view, and second_invis then means both ends lie in the same tree.
        if (ndt1 == null || ndt2 == null)
        {
          if (ndt2 == null)
          {
            second_invis = true;
            // try another tree
            ndt2 = _treeComposer.GetViewNode(pair.Value);
          }
          if (ndt1 == null || ndt2 == null)
            continue;
        }
        // A hidden end is drawn at its parent, one level only; if the parent is also hidden or
        // missing the pair is not drawn. first_invis is set for either end and suppresses the
        // input/output flags below.
        if (!ndt1.Visible)
        {
          first_invis = true;
          ndt1 = ndt1.Parent;
          if (ndt1 == null || !ndt1.Visible)
            continue;
        }
        if (!ndt2.Visible)
        {
          first_invis = true;
          ndt2 = ndt2.Parent;
          if (ndt2 == null || !ndt2.Visible)
            continue;
        }
        // Two views: one straight line from just inside the panel's left edge to just inside its
        // right edge, at the vertical middle of each row, e.g. Top 40 and Height 20 give y = 50.
        if (!second_invis)
        {
          // cells are in two different views
          Rectangle rc1 = ndt1.GetBounds(0, CellBoundsPortion.Content);
          Rectangle rc2 = ndt2.GetBounds(0, CellBoundsPortion.Content);
          MappingLines ml = new MappingLines();
          ml.StartPoint = new System.Drawing.Point(_panelConnections.ClientRectangle.Left + 1, rc1.Top + rc1.Height / 2);
          ml.EndPoint = new System.Drawing.Point(_panelConnections.ClientRectangle.Right - 1, rc2.Top + rc2.Height / 2);
          TreeNode t1nd = ndt1.View.GetModelNode(ndt1) as TreeNode;
          TreeNode t2nd = ndt2.View.GetModelNode(ndt2) as TreeNode;
          // compute the selected state of the connection based on the selection states of its ends
          if (t2nd != null && t1nd != null)
          {
            // A line counts as selected only when both ends are drawn selected.
            ml.bSelected = t1nd.DrawSelected & t2nd.DrawSelected;
            if (!first_invis)
            {
              ml.bIsInput = t2nd.IsInput & t1nd.IsInput;
              ml.bIsOutput = t2nd.IsOutput & t1nd.IsOutput;
              ml.bTopLevelPouPool = t1nd.TopLevelPOUPool;
            }
          }
          mls.Add(ml);
        }
        else
        {
          // cells are in the same tree
          bool sel = false; // State selected depending on high light of trees
          TreeNode t1nd = ndt1.View.GetModelNode(ndt1) as TreeNode;
          TreeNode t2nd = ndt2.View.GetModelNode(ndt2) as TreeNode;
          if (t2nd != null && t1nd != null)
          {
            sel = t1nd.DrawSelected & t2nd.DrawSelected;
          }

          // The app-boundary check is made only when the first end is a ComposerNode.
          bool crosses = false;

          if (t1nd is ComposerNode)
            crosses = DirectConnectionCrossesApps((ComposerNode)t1nd);

          Rectangle rc1 = ndt1.GetBounds(0, CellBoundsPortion.Content);
          Rectangle rc2 = ndt2.GetBounds(0, CellBoundsPortion.Content);

          System.Drawing.Point corner;

          // Same tree: three segments form a bracket from the left edge out to x = Left + vert,
          // down or up to the second row, and back to the left edge.
          MappingLines ml = new MappingLines();
          ml.StartPoint = new System.Drawing.Point(_panelConnections.ClientRectangle.Left, rc1.Top + rc1.Height / 2);
          corner = new System.Drawing.Point(_panelConnections.ClientRectangle.Left + vert, rc1.Top + rc1.Height / 2);
          ml.EndPoint = corner;
          ml.bSelected = sel;
          ml.bCrossesAppBoundary = crosses;
          mls.Add(ml);

          ml = new MappingLines();
          ml.StartPoint = corner;
          corner = new System.Drawing.Point(_panelConnections.ClientRectangle.Left + vert, rc2.Top + rc2.Height / 2);
          ml.EndPoint = corner;
          ml.bSelected = sel;
          ml.bCrossesAppBoundary = crosses;
          mls.Add(ml);

          ml = new MappingLines();
          ml.StartPoint = corner;
          ml.EndPoint = new System.Drawing.Point(_panelConnections.ClientRectangle.Left, rc2.Top + rc2.Height / 2);
          ml.bSelected = sel;
          ml.bCrossesAppBoundary = crosses;
          mls.Add(ml);

          // Each same-tree bracket sits 5 pixels further right than the last, e.g. 10, 15, 20, so
          // nested brackets stay apart.
          vert += 5;
        }
        // cntr persists across pairs, so each index is compared once; only endpoints and the
        // selected state are compared, not the other flags.
        while (_panelConnections.Lines.Count > cntr && mls.Count > cntr)
        {
          if (_panelConnections.Lines[cntr].EndPoint != mls[cntr].EndPoint ||
              _panelConnections.Lines[cntr].StartPoint != mls[cntr].StartPoint ||
              _panelConnections.Lines[cntr].bSelected != mls[cntr].bSelected)
          {
            repaint = true;
          }
          cntr++;
        }
      }
      // A count difference covers lines added or removed beyond the compared range.
      if (repaint || _panelConnections.Lines.Count != mls.Count)
      {
        _panelConnections.Lines.Clear();
        _panelConnections.Lines.AddRange(mls);
        _panelConnections.Refresh();
      }
    }

    /// <summary>
    /// Casts the node's connection to a direct connection, so it throws for nodes whose connection
    /// is not one.
    /// </summary>
    static bool DirectConnectionCrossesApps(ComposerNode nd)
    {
      // determine if a direct connection crosses app boundaries.

      IIoDirectConnection conn = (IIoDirectConnection)nd.Connection;
      int proj = nd.ProjectHandle;
      IModuleInstanceObject metaNode = OH.Resolve<IModuleInstanceObject>(proj, nd.ObjectGuid);

      EDirectIoTargetStats stat = IOH.CheckDirectIoTarget(GenH.GetToplevelU(proj), ModuleRepository.Singleton, metaNode, conn);

      // Only a RemoteApp target status counts as crossing; every other status returns false.
      return stat == EDirectIoTargetStats.RemoteApp;
    }

    /// <summary>
    /// Both outputs stay null when no drag node is found or any step throws.
    /// </summary>
    internal void GetDragData(System.Windows.Forms.DragEventArgs e, out TreeNode dragNode, out TreeNode destNode)
    {
      dragNode = null;
      destNode = null;
      try
      {
        // bit tricky because drag sources are local
        // while we should determine the target node after drop over the other node
        if (e.Data != null)
        {
          string[] dataFormats = e.Data.GetFormats();
          if (dataFormats.Length > 0)
          {
            // Only the first data format offered is read as the dragged node.
            dragNode = e.Data.GetData(dataFormats[0]) as TreeNode;
          }
          if (dragNode != null)
          {
            // e.X and e.Y are screen coordinates and are mapped to each tree's client area before
            // hit-testing; the configuration tree takes priority.
            System.Drawing.Point pt = _treeConfig.PointToClient(new System.Drawing.Point(e.X, e.Y));
            TreeTableViewNode idx = _treeConfig.GetNodeAt(pt.X, pt.Y);
            if (idx != null)
              destNode = _treeConfig.GetModelNode(idx) as TreeNode;
            else
            {
              // If the composer tree has no node at the point either, the lookup with a null view
              // node lands in the catch and destNode stays null.
              pt = _treeComposer.PointToClient(new System.Drawing.Point(e.X, e.Y));
              idx = _treeComposer.GetNodeAt(pt.X, pt.Y);
              destNode = _treeComposer.GetModelNode(idx) as TreeNode;
            }
          }
        }
      }
      catch { }
    }

    /// <summary>
    /// Builds "param::{device}:{connector}:{id}{identifiers}:{names}", e.g. device "App.Dev",
    /// connector 10, lId 255 and two elements give "param::App.Dev:a:ff.x:Rec.Sub".
    /// </summary>
    public static string GetParamName(int nProj, Guid gdDevice, int? iConnectorId, long lId, IDataElement4[] elemPath)
    {
      string stName = SystemInstances.ObjectMgr.GetDottedFullName(nProj, gdDevice);
      // The connector id is written in lowercase hex; without one a "/" stands in that position.
      string stConnPath = iConnectorId.HasValue ? iConnectorId.Value.ToString("x") : "/";
      string stRecordId = "";
      // The first element contributes only its visible name, never its identifier; an empty
      // elemPath throws here.
      string stRecordName = elemPath[0].VisibleName;
      for (int i = 1; i < elemPath.Length; i++)
      {
        stRecordId += "." + elemPath[i].Identifier;
        stRecordName += "." + elemPath[i].VisibleName;
      }
      string res = string.Format("param::{0}:{1}:{2:x}{3}:{4}", stName, stConnPath, lId, stRecordId, stRecordName);
      return res;
    }

    #endregion
  }
}
