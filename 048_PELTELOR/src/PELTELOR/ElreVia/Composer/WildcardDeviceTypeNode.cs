/*
 * Groups the device objects of one device type under a top-level tree-table row and creates one
 * WildcardDeviceNode per object at construction. It owns the device list and two maps from child
 * rows to their resolved and possible parent-device rows. UpdateAllParentDeviceNodes walks every
 * row, filters by case-insensitive type and device ID, and calls UpdateInfluencedRec on each
 * matching device's module. That call re-realizes every device in the module subtree and refills
 * the maps through GetParentDeviceNode. FindGeneratedDeviceNode maps a device object back to its
 * row. Editing column 1 assigns one identification to every child.
 */
namespace PELTELOR.ElreVia.Composer
{
  using System;
  using System.Collections.Generic;
  using System.Windows.Forms;

  using PELTELOR.ElreVia.Core;
  using PELTELOR.ElreVia.Core.Device;
  using PELTELOR.ElreVia.Core.Objects;
  using PELTELOR.ElreVia.DeviceObject;

  using PELTELOR.ElreVia.Utilities;
  using PELTELOR.ElreVia.Controls.Controls;

  public class WildcardDeviceTypeNode : ITreeTableNode2
  {
    private TreeTableView m_ttv;
    private IList<IGenDevDeviceObj> m_DeviceObjs;
    private IList<ITreeTableNode2> m_Children;
    private IDictionary<ITreeTableNode2, ITreeTableNode2> m_DeviceParentNodes;
    private IDictionary<ITreeTableNode2, ITreeTableNode2> m_PossibleDeviceParentNodes;
    private string m_stDevType;
    private bool m_bIsWildtype;
    private int m_nProj;
    private WildcardDialog m_Dlg;

    public WildcardDeviceTypeNode(int nProj, WildcardDialog dlg, string stdevtype, IList<IGenDevDeviceObj> devObjs, TreeTableView ttv)
    {
      m_DeviceObjs = devObjs;
      m_ttv = ttv;
      m_Children = new List<ITreeTableNode2>();
      m_DeviceParentNodes = new Dictionary<ITreeTableNode2, ITreeTableNode2>();
      m_PossibleDeviceParentNodes = new Dictionary<ITreeTableNode2, ITreeTableNode2>();
      m_stDevType = stdevtype;
      // Rows for the static-inserted and auto-inserted labels are not wildtype. Their children
      // skip SetWildcardStandard, and the renderer draws them in italics.
      m_bIsWildtype = !stdevtype.Equals(Strings.DevGen_Dlg_StaticInserted) && !stdevtype.Equals(Strings.DevGen_Dlg_AutoInserted);
      m_nProj = nProj;
      m_Dlg = dlg;
      // Each child's index equals its position in m_DeviceObjs, so that list must not change after
      // construction.
      for (int nI = 0; nI < m_DeviceObjs.Count; nI++)
      {
        WildcardDeviceNode cn = new WildcardDeviceNode(this, m_ttv, nI);
        m_Children.Add(cn);
      }
    }

    public WildcardDialog Dialog
    {
      get
      {
        return (m_Dlg);
      }
    }

    public int ProjectHandle
    {
      get
      {
        return m_nProj;
      }
    }
    /// <summary>
    /// A null stDevType or stDevName means no filter at that level. Every top-level view node's
    /// model is cast to WildcardDeviceTypeNode. Progress is reported for every row visited,
    /// including rows that are skipped.
    /// </summary>
    public static void UpdateAllParentDeviceNodes(TreeTableView ttv, string stDevType, string stDevName, IProgressCallback cb)
    {
      foreach (TreeTableViewNode node in ttv.Nodes)
      {
        WildcardDeviceTypeNode dtn = (WildcardDeviceTypeNode)node.View.GetModelNode(node);
        cb.TaskProgress((string)dtn.GetValue(0));
        if (stDevType != null)
          if (!GenH.StrEqCI(stDevType, dtn.DevType))
            continue;
        
        foreach (WildcardDeviceNode wdn in dtn.Children)
        {
          cb.TaskProgress((string)wdn.GetValue(0));

          if (stDevName != null)
            if (!GenH.StrEqCI(stDevName, wdn.DeviceObj.Decl.DeviceID))
              continue;
          UpdateInfluencedRec(wdn.DeviceObj.ModuleDeviceObj, ttv,cb);
        }
      }
      ttv.Refresh();
    }

    /// <summary>
    /// Walks the module tree depth first: devices of this module in CompareLocalDeviceHistory's
    /// sorted order, then each child module. Devices without a row are skipped.
    /// </summary>
    public static void UpdateInfluencedRec(IGenDevModuleObj mdo, TreeTableView ttv, IProgressCallback cb)
    {
      CompareLocalDeviceHistory cldh = new CompareLocalDeviceHistory(mdo.Devices.Values);
      foreach (IGenDevDeviceObj gdo in cldh.SortedDevices)
      {
        WildcardDeviceNode deviceNode = FindGeneratedDeviceNode(gdo, ttv);
        if (deviceNode != null)
        {
          WildcardDeviceTypeNode typeNode = deviceNode.Parent as WildcardDeviceTypeNode;
          if (typeNode != null)
          {
            string stBearbeitung;
            // Re-realizes the device before searching, so the parent match below sees its current
            // device.
            gdo.SetDevice(true, true, out stBearbeitung);
            Pair<WildcardDeviceNode, WildcardDeviceNode> pairNodes = GetParentDeviceNode(deviceNode.DeviceObj, ttv, cb);

            typeNode.DeviceParentNodes[deviceNode] = pairNodes.first;
            typeNode.PossibleDeviceParentNodes[deviceNode] = pairNodes.second;
          }
        }
      }
      foreach (IGenDevModuleObj gdmo in mdo.Children)
      {
        UpdateInfluencedRec(gdmo, ttv, cb);
      }
    }

    /// <summary>
    /// Returns a pair: the row of the first ancestor device whose DevChecker matches gdo, and the
    /// row of the device named by ParentDeviceID. When nothing matches, the first item is null.
    /// </summary>
    public static Pair<WildcardDeviceNode,WildcardDeviceNode> GetParentDeviceNode(IGenDevDeviceObj gdo, TreeTableView ttv, IProgressCallback cb)
    {
      IGenDevDeviceObj gdo_possible = null;
      IGenDevModuleObj gdmo_parent = gdo.ModuleDeviceObj.Parent;

      // A declared ParentDeviceID makes the search start in the device's own module instead of its
      // parent module. The loop then climbs through every ancestor.
      if (gdo.Decl.ParentDeviceID != null)
        gdmo_parent = gdo.ModuleDeviceObj;

      while (gdmo_parent != null)
      {
        // Loops over a copy of the values, so the loop is not affected if the dictionary changes
        // while it runs.
        foreach (IGenDevDeviceObj gdo_device in new List<IGenDevDeviceObj>(gdmo_parent.Devices.Values))
        {
          if (gdo != gdo_device)
          {
            // With ParentDeviceID set, only devices with that ID are candidates. The last one seen
            // is remembered as the possible parent even if its match fails.
            if (gdo.Decl.ParentDeviceID != null)
            {
              if (!GenH.StrEqCI(gdo_device.Decl.DeviceID, gdo.Decl.ParentDeviceID))
                continue;
              else
                gdo_possible = gdo_device;
            }
            // Both sides need a realized device; the checker is built from the candidate's device
            // and tested against gdo.
            if (gdo_device.GetDevice(true) != null && gdo.GetDevice(true) != null)
            {
              DevChecker dc_Check = new DevChecker(gdo_device.GetDevice(true), true);
              if (dc_Check.Match(gdo, true))
                return new Pair<WildcardDeviceNode, WildcardDeviceNode>(FindGeneratedDeviceNode(gdo_device, ttv), FindGeneratedDeviceNode(gdo_possible, ttv));
            }
          }
        }
        gdmo_parent = gdmo_parent.Parent;
      }
      return (new Pair<WildcardDeviceNode, WildcardDeviceNode>(null, FindGeneratedDeviceNode(gdo_possible, ttv)));
    }

    /// <summary>
    /// Flattens the children of all top-level rows and returns the first whose DeviceObj is the
    /// same reference. Callers treat null as not found.
    /// </summary>
    public static WildcardDeviceNode FindGeneratedDeviceNode(IGenDevDeviceObj genDevObj, TreeTableView ttv)
    {

      return (Fun.Find<WildcardDeviceNode>(
                                      delegate(WildcardDeviceNode wildNode) {return wildNode != null && wildNode.DeviceObj == genDevObj;},
                                      Fun.Join<WildcardDeviceNode>(Fun.Map<TreeTableViewNode, IEnumerable<WildcardDeviceNode>>(delegate(TreeTableViewNode node) { return((WildcardDeviceTypeNode)node.View.GetModelNode(node)).Children;}, ttv.Nodes))
                                      )
              );
    }

    public IDictionary<ITreeTableNode2, ITreeTableNode2> DeviceParentNodes
    {
      get
      {
        return m_DeviceParentNodes;
      }
    }
    public IDictionary<ITreeTableNode2, ITreeTableNode2> PossibleDeviceParentNodes
    {
      get
      {
        return m_PossibleDeviceParentNodes;
      }
    }

    public string GetToolTipText(int nColumnIndex)
    {
      switch (nColumnIndex)
      {
        case 0:
          return (Strings.DevGen_Dlg_WildType);
        case 1:
          return (Strings.DevGen_Dlg_SelDev);
        default:
          return (string.Empty);
      }
    }

    public bool IsWildtype
    {
      get
      {
        return(m_bIsWildtype);
      }
    }

    /// <summary>
    /// The list given to the constructor must be a List&lt;IGenDevDeviceObj&gt; for the cast to
    /// work. The wrapper blocks changes to the list, not to the device objects it holds.
    /// </summary>
    public IList<IGenDevDeviceObj> DeviceObjs
    {
      get
      {
        return ((m_DeviceObjs as List<IGenDevDeviceObj>).AsReadOnly());
      }
    }

    #region ITreeTableNode2 Members

    public int ChildCount
    {
      get
      {
        return (m_DeviceObjs.Count);
      }
    }

    public IEnumerable<WildcardDeviceNode> Children
    {
      get
      {
        return (Fun.Cast<WildcardDeviceNode>(m_Children));
      }
    }

    public ITreeTableNode GetChild(int nIndex)
    {
      if(nIndex >= 0 && nIndex < m_Children.Count)
        return(m_Children[nIndex]);
      return(null);
    }

    public int GetIndex(ITreeTableNode node)
    {
      return(m_Children.IndexOf(node as ITreeTableNode2));
    }

    public string DevType
    {
      get
      {
        return(m_stDevType);
      }
    }

    public object GetValue(int nColumnIndex)
    {
      switch (nColumnIndex)
      {
        case 0: // Type
          return ("Type: " + DevType);
        case 1: // List of devices
          // Joins the child summaries with " | " before every one except the object at position 0
          // of m_DeviceObjs. For example, children named A, (no ID, not empty) and B give "A" + ""
          // + " | B" = "A | B". An identification unknown to the repository adds nothing.
          return(string.Concat(Fun.Map<ITreeTableNode2, string>(
            delegate(ITreeTableNode2 nd)
            {
              if (!(nd is WildcardDeviceNode))
                return(string.Empty);
              IGenDevDeviceObj gkdo = (nd as WildcardDeviceNode).DeviceObj;
              IDeviceIdentification idid_device = gkdo.DeviceIdentification;
              if (idid_device == null)
              {
                // A top-level module object without an identification shows the name of its
                // realized device.
                if (gkdo.ModuleDeviceObj is IGenDevToplevelModuleObj)
                  return(gkdo.GetDevice(true).DeviceInfo.Name);
                if(!(nd as WildcardDeviceNode).IsEmpty)
                  return(string.Empty);
                if (m_DeviceObjs.IndexOf(gkdo) == 0)
                  return (Strings.DevGen_Dlg_Wildcard_Empty);
                return (" | " + Strings.DevGen_Dlg_Wildcard_Empty);
              }else
              {
                IDeviceDescription idd = DGH.DeviceRepository.GetDevice(idid_device);
                if(idd != null)
                {
                  if (m_DeviceObjs.IndexOf(gkdo) == 0)
                    return (idd.DeviceInfo.Name);
                  return (" | " + idd.DeviceInfo.Name);
                }
              }
              return(string.Empty);

            }
            , m_Children)));
        default:
          return(string.Empty);
      }
    }

    public bool HasChildren
    {
      get
      {
        return(true);
      }
    }

    public bool IsEditable(int nColumnIndex)
    {
      switch (nColumnIndex)
      {
        case 0: //Type
          return(false);
        case 1: //Connected devices
          return(true);
        default:
          return(false);
      }
    }

    public ITreeTableNode Parent
    {
      get
      {
        return(null);
      }
    }

    public void SetValue(int nColumnIndex, object value)
    {
      switch (nColumnIndex)
      {
        case 1: // List of devices
          // Assigning from the type row always clears the empty flag on every child.
          SetAllDevices(value, false);
          break;
        default:
          break;
      }
    }

    /// <summary>
    /// Each child raises its own change events in SetDevice and may rebuild the view in
    /// SetWildcardStandard. This row then raises one more event and recomputes parent links for the
    /// whole type without a device ID filter.
    /// </summary>
    public void SetAllDevices(object value, bool bEmpty)
    {
      foreach (WildcardDeviceNode wdn in this.Children)
      {
        wdn.SetDevice((IDeviceIdentification)value, bEmpty);
        wdn.SetWildcardStandard((IDeviceIdentification)value);
        wdn.IsEmpty = bEmpty;
      }
      m_ttv.Model.RaiseChanged(new TreeTableModelEventArgs(null, -1, this));
      WildcardDialog.AdjustColumns(m_ttv); 
      using(LengthyOperation lo = new LengthyOperation())
      {
        lo.ProgressCallback.NextTask((string)GetValue(0), -1, "");
        UpdateAllParentDeviceNodes(m_ttv, DevType, null, lo.ProgressCallback);
      }
    }

    /// <summary>
    /// Only m_Children is swapped. m_DeviceObjs and each child's m_Index stay unchanged, so each
    /// row keeps its device object.
    /// </summary>
    public void SwapChildren(int nIndex1, int nIndex2)
    {
      ITreeTableNode2 node = m_Children[nIndex1];
      m_Children[nIndex1] = m_Children[nIndex2];
      m_Children[nIndex2] = node;
    }

    #endregion
  }
}
