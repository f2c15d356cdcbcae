using System;
using System.Collections.Generic;
using System.Collections;
using System.Windows.Forms;

using PELTELOR.ElreVia;

using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Core.Dialogs;
using PELTELOR.ElreVia.Utilities;

using PELTELOR.ElreVia.ApplicationObject;
using PELTELOR.ElreVia.DeviceObject;

namespace PELTELOR.ElreVia.Composer
{
  #region Model nodes
  // property, instance reference
  public class PropPropertyInstRefNode : ITreeTableNode2
  {
    string m_stProp;
    IList<PropPropertyModuleInstRefNode> m_Children;
    // reference to device tree view needed
    TreeTableView m_ttvDev;
    // reference to property tree view needed
    TreeTableView m_ttvProp;

    /// <summary>
    /// Constructs a property instance reference node.
    /// </summary>
    /// <param name="stProp">property stored in this node</param>
    /// <param name="instRefs">instance references having the property stored in this node</param>
    /// <param name="ttvDev">tree view to query selected device property nodes</param>
    public PropPropertyInstRefNode(string stProp, IList<IGenDevInstRefObj> instRefs,
                                   TreeTableView ttvDev, TreeTableView ttvProp)
    {
      m_stProp = stProp;
      m_Children = new List<PropPropertyModuleInstRefNode>();
      m_ttvDev = ttvDev;
      m_ttvProp = ttvProp;
      // Instance references whose module instance has no MetaData get no child node. Child nodes
      // look up their declaration in that MetaData, and would fail without it.
      foreach (IGenDevInstRefObj instances in instRefs)
        if (instances.ModuleDeviceObj.Instance.MetaData != null)
          m_Children.Add(new PropPropertyModuleInstRefNode(instances, this));
    }

    // knows the device tree view if property offered at least once
    public bool IsPropertyOfferedOnce
    {
      get { return PropertiesDialog.IsPropertyOfferedOnce(m_stProp, m_ttvDev); }
    }

    #region ITreeTableNode Members

    public string GetToolTipText(int nColumnIndex)
    {
      return Strings.DevGen_Dlg_Property;
    }

    public int ChildCount
    {
      get { return m_Children.Count; }
    }

    public ITreeTableNode GetChild(int nIndex)
    {
      // An index out of range returns null instead of throwing.
      if (0 <= nIndex && nIndex < m_Children.Count)
        return m_Children[nIndex];
      else
        return null;
    }

    public int GetIndex(ITreeTableNode node)
    {
      // The cast throws if the node is not a module instance reference node.
      return m_Children.IndexOf((PropPropertyModuleInstRefNode)node);
    }

    public object GetValue(int nColumnIndex)
    {
      switch (nColumnIndex)
      {
        case (int)_ColumnIndicesPropertyEditor.OFFER:
          // check if at least one of the selected devices has the property
          if (m_ttvDev.SelectedNodes.Count > 0)
          {
            // Selected view nodes are mapped to model nodes because the type tests below are done
            // on model objects.
            IEnumerable<ITreeTableNode> nodes = 
              Fun.Map(ndview => m_ttvDev.GetModelNode(ndview), m_ttvDev.SelectedNodes);
            // True when any selected device or lib fb node lists the property. The checkbox shows
            // checked even if only some of the selected nodes offer it. Other node kinds are
            // ignored.
            return Fun.Exists(nodes, nd =>
              nd is PropDeviceNode && (nd as PropDeviceNode).HasDeviceProperty(m_stProp) || 
              nd is PropDeviceLibFBNode && (nd as PropDeviceLibFBNode).HasLibFBProperty(m_stProp));
          }
          return false;
        case (int)_ColumnIndicesPropertyEditor.PROP:
          return m_stProp;
        default:
          return String.Empty;
      }
    }

    public bool HasChildren
    {
      // Always reports children, even if the MetaData filter left the list empty, so the expander
      // may still appear.
      get { return true; }
    }

    public bool IsEditable(int nColumnIndex)
    {
      switch (nColumnIndex)
      {
        case (int)_ColumnIndicesPropertyEditor.OFFER:
        return true;
        default:
        return false;
      }
    }

    public ITreeTableNode Parent
    {
      // Property nodes are roots of the property tree.
      get { return null; }
    }

    public void SetValue(int nColumnIndex, object value)
    {
      switch (nColumnIndex)
      {
        case (int)_ColumnIndicesPropertyEditor.OFFER:
        // set the property of all selected device property nodes
        foreach (ITreeTableNode nd in Fun.Map(ndview => m_ttvDev.GetModelNode(ndview), m_ttvDev.SelectedNodes))
          // device node?
          if (nd is PropDeviceNode)
          {
            // Only lib fb children of a device receive the property. A change event is raised for
            // every child, including children that did not change, so each row repaints.
            foreach (ITreeTableNode2 child in (nd as PropDeviceNode).Children)
            {
              if (child is PropDeviceLibFBNode)
                (child as PropDeviceLibFBNode).SetProperty((bool)value, m_stProp);
              m_ttvDev.Model.RaiseChanged(new TreeTableModelEventArgs(nd, nd.GetIndex(child), child));
            }
            // A second event with a null parent and index -1 is raised for the node itself, so the
            // node is refreshed apart from its position under a parent.
            m_ttvDev.Model.RaiseChanged(new TreeTableModelEventArgs(null, -1, nd));
          }
          // lib fb?
          else if (nd is PropDeviceLibFBNode)
          {
            (nd as PropDeviceLibFBNode).SetProperty((bool)value, m_stProp);
            // Assumes a directly selected lib fb node always has a device parent, because Parent
            // is used without a null check.
            m_ttvDev.Model.RaiseChanged(new TreeTableModelEventArgs(nd.Parent, nd.Parent.GetIndex(nd), nd));
            m_ttvDev.Model.RaiseChanged(new TreeTableModelEventArgs(null, -1, nd));
          }

        // The property row is refreshed as well, because its OFFER value comes from the device
        // selection that just changed.
        m_ttvProp.Model.RaiseChanged(new TreeTableModelEventArgs(null, -1, this));
        // Column widths are recalculated because the changed checkbox state can change row
        // content.
        PropertiesDialog.AdjustColumns(m_ttvProp);
        break;
        default:
        // not editable
        break;
      }
    }
    #endregion ITreeTableNode Members

    public void SwapChildren(int nIndex1, int nIndex2)
    {
      // No range check is done here. Both indices must be valid or the list indexer throws.
      PropPropertyModuleInstRefNode tmp = m_Children[nIndex1];
      m_Children[nIndex1] = m_Children[nIndex2];
      m_Children[nIndex2] = tmp;
    }
  }

  // property, io
  public class PropPropertyIONode : ITreeTableNode2
  {
    string m_stProp;
    IList<PropPropertyModuleIONode> m_Children;
    // reference to device tree view needed
    TreeTableView m_ttvDev;
    // reference to property tree view needed
    TreeTableView m_ttvProp;

    /// <summary>
    /// Constructs a property io node.
    /// </summary>
    /// <param name="stProp">property stored in this node</param>
    /// <param name="ios">io-objects having the property stored in this node</param>
    /// <param name="ttvDev">tree view to query selected device property nodes</param>
    public PropPropertyIONode(string stProp, IList<IGenDevIOObj> ios,
                              TreeTableView ttvDev, TreeTableView ttvProp)
    {
      m_stProp = stProp;
      m_Children = new List<PropPropertyModuleIONode>();
      m_ttvDev = ttvDev;
      m_ttvProp = ttvProp;
      // create children
      foreach (IGenDevIOObj io in ios)
        if (io.ModuleDeviceObj.Instance.MetaData != null)
          m_Children.Add(new PropPropertyModuleIONode(io, this));
    }

    // knows the device tree view if property offered at least once
    public bool IsPropertyOfferedOnce
    {
      get { return PropertiesDialog.IsPropertyOfferedOnce(m_stProp, m_ttvDev); }
    }

    #region ITreeTableNode Members

    public string GetToolTipText(int nColumnIndex)
    {
      return Strings.DevGen_Dlg_Property;
    }

    public int ChildCount
    {
      get { return m_Children.Count; }
    }

    public ITreeTableNode GetChild(int nIndex)
    {
      if (0 <= nIndex && nIndex < m_Children.Count)
        return m_Children[nIndex];
      else
        return null;
    }

    public int GetIndex(ITreeTableNode node)
    {
      return m_Children.IndexOf((PropPropertyModuleIONode)node);
    }

    public object GetValue(int nColumnIndex)
    {
      switch (nColumnIndex)
      {
        case (int)_ColumnIndicesPropertyEditor.OFFER:
        // check if at least one of the selected devices has the property
        if (m_ttvDev.SelectedNodes.Count > 0)
        {
          IEnumerable<ITreeTableNode> nodes =
            Fun.Map(ndview => m_ttvDev.GetModelNode(ndview), m_ttvDev.SelectedNodes);
          return Fun.Exists(nodes, nd =>
            nd is PropDeviceNode && (nd as PropDeviceNode).HasDeviceProperty(m_stProp) ||
            nd is PropDeviceDataElementNode && (nd as PropDeviceDataElementNode).HasDataElementProperty(m_stProp));
        }
        else
          return false;
        case (int)_ColumnIndicesPropertyEditor.PROP:
        return m_stProp;
        default:
        return String.Empty;
      }
    }

    public bool HasChildren
    {
      get { return true; }
    }

    public bool IsEditable(int nColumnIndex)
    {
      switch (nColumnIndex)
      {
        case (int)_ColumnIndicesPropertyEditor.OFFER:
        return true;
        default:
        return false;
      }
    }

    public ITreeTableNode Parent
    {
      get { return null; }
    }

    public void SetValue(int nColumnIndex, object value)
    {
      switch (nColumnIndex)
      {
        case (int)_ColumnIndicesPropertyEditor.OFFER:
        // set the property of all selected device property nodes
        foreach (ITreeTableNode nd in Fun.Map(ndview => m_ttvDev.GetModelNode(ndview), m_ttvDev.SelectedNodes))
          // device node?
          if (nd is PropDeviceNode)
          {
            foreach (ITreeTableNode2 child in (nd as PropDeviceNode).Children)
            {
              // Only data element children of a device receive the property. The event is still
              // raised for every child.
              if (child is PropDeviceDataElementNode)
                (child as PropDeviceDataElementNode).SetProperty((bool)value, m_stProp);
              m_ttvDev.Model.RaiseChanged(new TreeTableModelEventArgs(nd, nd.GetIndex(child), child));
            }
            m_ttvDev.Model.RaiseChanged(new TreeTableModelEventArgs(null, -1, nd));
          }
          // data element?
          else if (nd is PropDeviceDataElementNode)
          {
            (nd as PropDeviceDataElementNode).SetProperty((bool)value, m_stProp);
            // Data element nodes always get a parent in their constructor, so Parent here is
            // assumed to be non-null.
            m_ttvDev.Model.RaiseChanged(new TreeTableModelEventArgs(nd.Parent, nd.Parent.GetIndex(nd), nd));
            m_ttvDev.Model.RaiseChanged(new TreeTableModelEventArgs(null, -1, nd));
          }
        m_ttvProp.Model.RaiseChanged(new TreeTableModelEventArgs(null, -1, this));
        PropertiesDialog.AdjustColumns(m_ttvProp);
        break;
      }
    }

    #endregion ITreeTableNode Members

    public void SwapChildren(int nIndex1, int nIndex2)
    {
      PropPropertyModuleIONode tmp = m_Children[nIndex1];
      m_Children[nIndex1] = m_Children[nIndex2];
      m_Children[nIndex2] = tmp;
    }

  }

  /// <summary>
  /// Instance reference node with module device as parent.
  /// </summary>
  public class PropPropertyModuleInstRefNode : ITreeTableNode2
  {
    IGenDevInstRefObj m_InstRefObj;
    IModuleInstRefDecl m_InstRefDecl;
    /// <summary>
    /// Parent of this node.
    /// </summary>
    PropPropertyInstRefNode m_Parent;


    /// <summary>
    /// Constructs a module device node to display an instance reference.
    /// </summary>
    /// <param name="instRefObj">instance reference object</param>
    public PropPropertyModuleInstRefNode(IGenDevInstRefObj instRefObj, PropPropertyInstRefNode parent)
    {
      m_Parent = parent;
      m_InstRefObj = instRefObj;
      // Matches the declaration id against the InstRefID without regard to case. If nothing
      // matches, m_InstRefDecl is whatever Fun.Find returns on no match, and GetValue reads its
      // Id.
      m_InstRefDecl = Fun.Find(dcl =>
        GenH.StrEqCI(dcl.Id, instRefObj.Decl.InstRefID),
        instRefObj.ModuleDeviceObj.Instance.MetaData.InstanceRefs);
    }

    #region ITreeTableNode Members

    public String GetToolTipText(int nColumnIndex)
    {
      return Strings.DevGen_Dlg_InstRef;
    }

    public int ChildCount
    {
      get { return 0; }
    }

    public ITreeTableNode GetChild(int nIndex)
    {
      return null;
    }

    public int GetIndex(ITreeTableNode node)
    {
      return -1;
    }

    public object GetValue(int nColumnIndex)
    {
      switch (nColumnIndex)
      {
        case (int)_ColumnIndicesPropertyEditor.OFFER:
        // Leaf rows never appear as offered, and they cannot be edited.
        return false;
        case (int)_ColumnIndicesPropertyEditor.PROP:
        // Shown as "declId (instanceName)". The module instance is expected to be castable to
        // IModuleInstance.
        return m_InstRefDecl.Id + " (" + ((IModuleInstance)m_InstRefObj.ModuleDeviceObj.Instance).InstanceName + ")";
        default:
        return String.Empty;
      }
    }

    public bool HasChildren
    {
      get { return false; }
    }

    public bool IsEditable(int nColumnIndex)
    {
      return false;
    }

    public ITreeTableNode Parent
    {
      get { return m_Parent;  }
    }

    public void SetValue(int nColumnIndex, object value)
    {
    }

    #endregion


    #region ITreeTableNode Members


    public void SwapChildren(int nIndex1, int nIndex2)
    {
    }

    #endregion

  }

  /// <summary>
  /// Io node with module device as parent.
  /// </summary>
  public class PropPropertyModuleIONode : ITreeTableNode2
  {
    IGenDevIOObj m_IOObj;
    IModuleIoDecl m_IODecl;
    /// <summary>
    /// Parent of this node.
    /// </summary>
    PropPropertyIONode m_Parent;


    /// <summary>
    /// Constructs a module device node to display io.
    /// </summary>
    /// <param name="ioObj">io object</param>
    public PropPropertyModuleIONode(IGenDevIOObj ioObj, PropPropertyIONode parent)
    {
      m_Parent = parent;
      m_IOObj = ioObj;
      // Matches the io declaration without regard to case against IOID. GetValue reads DisplayName
      // from the result.
      m_IODecl = Fun.Find(dcl =>
        GenH.StrEqCI(dcl.Id, ioObj.Decl.IOID),
        ioObj.ModuleDeviceObj.Instance.MetaData.Ios);
    }

    #region ITreeTableNode Members

    public String GetToolTipText(int nColumnIndex)
    {
      return Strings.DevGen_Dlg_IO;
    }

    public int ChildCount
    {
      get { return 0; }
    }

    public ITreeTableNode GetChild(int nIndex)
    {
      return null;
    }

    public int GetIndex(ITreeTableNode node)
    {
      return -1;
    }

    public object GetValue(int nColumnIndex)
    {
      switch (nColumnIndex)
      {
        case (int)_ColumnIndicesPropertyEditor.OFFER:
        return false;
        case (int)_ColumnIndicesPropertyEditor.PROP:
        return m_IODecl.DisplayName + " (" + ((IModuleInstance)m_IOObj.ModuleDeviceObj.Instance).InstanceName + ")";
        default:
        return String.Empty;
      }
    }

    public bool HasChildren
    {
      get { return false; }
    }

    public bool IsEditable(int nColumnIndex)
    {
      return false;
    }

    public ITreeTableNode Parent
    {
      get { return m_Parent; }
    }

    public void SetValue(int nColumnIndex, object value)
    {
    }

    #endregion


    #region ITreeTableNode Members


    public void SwapChildren(int nIndex1, int nIndex2)
    {
    }

    #endregion

  }
  #endregion

  // device data element in tree of properties dialog
  public class PropDeviceDataElementNode : ITreeTableNode2
  {
    IDataElement m_DataElem;
    TreeTableView m_ttvDev;
    IList<PropDeviceDataElementNode> m_Children;
    ITreeTableNode2 m_Parent;
    PropDeviceNode m_DeviceParent;
    int? m_ConnectorId;

    /// <summary>
    /// Constructs a device data element node for the properties dialog.
    /// </summary>
    /// <param name="dataElem">the data element to display</param>
    /// <param name="ttvDev">the device tree view item</param>
    /// <param name="parent">the parent tree view item</param>
    /// <param name="devParent">the device tree view item which owns the data element</param>
    public PropDeviceDataElementNode(IDataElement dataElem, int? connectorId, TreeTableView ttvDev, 
      ITreeTableNode2 parent, PropDeviceNode devParent)
    {
      m_DataElem = dataElem;
      m_ttvDev = ttvDev;
      m_Parent = parent;
      m_DeviceParent = devParent;
      m_ConnectorId = connectorId;
      m_Children = new List<PropDeviceDataElementNode>();
      // create children
      foreach (IDataElement dataElemChild in (IEnumerable)m_DataElem.SubElements)
        m_Children.Add(new PropDeviceDataElementNode(dataElemChild, m_ConnectorId, m_ttvDev, this, m_DeviceParent));
    }

    // knows the device tree view if data element is known by the generating engine
    public bool IsDataElementKnown
    {
      get
      {
        // An unknown device counts as knowing none of its data elements, so the generated
        // properties are never looked up for it.
        if (!m_DeviceParent.IsDeviceKnown)
          return false;
        IDictionary<string, IList<string>> sorted = GeneratedDeviceProperties.SortedPropertiesOfDevId(m_DeviceParent.DeviceIdentification);
        string stId = GetPropertyId();
        IList<string> args = null;
        // Known means an entry exists under the element's property id, even if its list is empty.
        return sorted.TryGetValue(stId, out args);
      }
    }

    // knows the device tree view if property offered at least once
    public bool HasDataElementProperty(string stProp)
    {
      if (!m_DeviceParent.IsDeviceKnown)
        return false;
      IDictionary<string, IList<string>> sorted = GeneratedDeviceProperties.SortedPropertiesOfDevId(m_DeviceParent.DeviceIdentification);
      string stId = GetPropertyId();
      IList<string> args = null;
      if (!sorted.TryGetValue(stId, out args))
        return false;
      // Exact, case-sensitive list match on the property name.
      return args.Contains(stProp);
    }

    public IDataElement DataElement
    {
      get { return m_DataElem; }
    }

    public IList<PropDeviceDataElementNode> Children
    {
      get { return m_Children; }
    }

    public PropDeviceNode DeviceNodeParent
    {
      get { return m_DeviceParent; }
    }

    public bool IsParameter
    {
      get { return m_DataElem is IParameter; }
    }

    public int? GetConnectorId
    {
      get { return m_ConnectorId; }
    }

    #region ITreeTableNode Members

    public string GetToolTipText(int nColumnIndex)
    {
      return Strings.DevGen_Dlg_ParDataElem;
    }

    public int ChildCount
    {
      get { return m_Children.Count; }
    }

    public ITreeTableNode GetChild(int nIndex)
    {
      if (0 <= nIndex && nIndex < m_Children.Count)
        return m_Children[nIndex];
      else
        return null;
    }

    public int GetIndex(ITreeTableNode node)
    {
      return m_Children.IndexOf((PropDeviceDataElementNode)node);
    }

    public object GetValue(int nColumnIndex)
    {
      // Every column shows the same "VisibleName (Identifier)" text.
      return m_DataElem.VisibleName + " (" + m_DataElem.Identifier + ")";
    }

    public bool HasChildren
    {
      get { return m_Children.Count > 0; }
    }

    public bool IsEditable(int nColumnIndex)
    {
      return false; 
    }

    public ITreeTableNode Parent
    {
      get { return m_Parent; }
    }

    public void SetValue(int nColumnIndex, object value)
    {
    }
    #endregion ITreeTableNode Members

    #region ITreeTableNode2 Members
    /// <summary>
    /// Adds or removes property from all child nodes.
    /// </summary>
    /// <param name="bAdd">add?</param>
    /// <param name="stProp">property</param>
    public void SetProperty(bool bAdd, string stProp)
    {
      // The lists in the sorted dictionary are changed in place. A data element with no entry yet
      // gets a fresh list stored under its id, so a later IsDataElementKnown call returns true for
      // it.
      IDictionary<string, IList<string>> sorted = GeneratedDeviceProperties.SortedPropertiesOfDevId(m_DeviceParent.DeviceIdentification);
      string stId = GetPropertyId();
      IList<string> args = null;
      if (!sorted.TryGetValue(stId, out args))
      {
        args = new List<string>();
        sorted[stId] = args;
      }
      // Adding does not check for duplicates, so setting the offer twice stores the property
      // twice. Removing takes out only one copy. Contains answers true while any copy remains.
      if (bAdd)
        args.Add(stProp);
      else if (args.Contains(stProp))
        args.Remove(stProp);
      // Recursion applies the same change to every sub element. Each sub element writes under its
      // own id, because GetPropertyId walks from that child.
      foreach (PropDeviceDataElementNode child in Children)
        child.SetProperty(bAdd, stProp);
    }
  
    // found property path: 
    // search for the parent parameter, build the
    // parameter id string and create a dpath of short names of parameters in between
    public string GetPropertyId()
    {
      // Collects Identifier values from this node up to the nearest parameter ancestor. A stack is
      // used so the path reads from the parameter downward. Example: for a parameter P with child
      // A and grandchild B, calling this on B pushes B then A, and the DPath is built as A, B.
      Stack<string> revId = new Stack<string>();
      ITreeTableNode nd = this;
      PropDeviceDataElementNode parParent = null;
      for(; nd is PropDeviceDataElementNode; nd = nd.Parent)
      {
        // data element is parameter?
        if ((nd as PropDeviceDataElementNode).IsParameter)
        {
          parParent = (PropDeviceDataElementNode)nd;
          break;
        }
        // push the data element id, which is the short name of its parameter
        else
          revId.Push((nd as PropDeviceDataElementNode).DataElement.Identifier);
      }

      // call the helper function
      return DGH.BuildDataElementIdString(m_ConnectorId,
                  (parParent.DataElement as IParameter).Id, new DPath(revId));
    }

    #endregion

    #region ITreeTableNode2 Members


    public void SwapChildren(int nIndex1, int nIndex2)
    {
      PropDeviceDataElementNode tmp = m_Children[nIndex1];
      m_Children[nIndex1] = m_Children[nIndex2];
      m_Children[nIndex2] = tmp;
    }

    #endregion
  }

  /// <summary>
  /// Node representing a lib fb with optional device or device data element as parent.
  /// </summary>
  public class PropDeviceLibFBNode : ITreeTableNode2
  {
    TreeTableView m_ttvDev;
    PropDeviceNode m_DeviceParent;
    IRequiredLib m_ReqLib;
    IFbInstance m_FBInst;

    /// <summary>
    /// Constructs a lib fb node.
    /// </summary>
    /// <param name="reqLib">required lib</param>
    /// <param name="fbInst">fb instance</param>
    /// <param name="ttvDev">the device tree view item</param>
    /// <param name="devParent">the device tree view item which owns this node</param>
    public PropDeviceLibFBNode(IRequiredLib reqLib, IFbInstance fbInst,
                               TreeTableView ttvDev, PropDeviceNode devParent)
    {
      m_ttvDev = ttvDev;
      m_DeviceParent = devParent;
      m_ReqLib = reqLib;
      m_FBInst = fbInst;
    }

    // knows the device tree view if lib FB is known by the generating engine
    public bool IsLibFBKnown
    {
      get
      {
        // An unknown device makes every lib fb under it unknown as well.
        if (!m_DeviceParent.IsDeviceKnown)
          return false;
        IDictionary<string,IList<string>> sorted = GeneratedDeviceProperties.SortedPropertiesOfDevId(m_DeviceParent.DeviceIdentification);
        string stId = DGH.BuildLibFBIdString(m_ReqLib, m_FBInst);
        IList<string> args = null;
        return sorted.TryGetValue(stId, out args);
      }
    }

    // knows the device tree view if property offered at least once
    public bool HasLibFBProperty(string stProp)
    {
      if (!m_DeviceParent.IsDeviceKnown)
        return false;
      IDictionary<string,IList<string>> sorted = GeneratedDeviceProperties.SortedPropertiesOfDevId(m_DeviceParent.DeviceIdentification);
      string stId = DGH.BuildLibFBIdString(m_ReqLib, m_FBInst);
      IList<string> args = null;
      if (!sorted.TryGetValue(stId, out args))
        return false;
      return args.Contains(stProp);
    }

    #region ITreeTableNode Members

    public string GetToolTipText(int nColumnIndex)
    {
      return Strings.DevGen_Dlg_LibFbNode;
    }

    public int ChildCount
    {
      get { return 0; }
    }

    public ITreeTableNode GetChild(int nIndex)
    {
      return null;
    }

    public int GetIndex(ITreeTableNode node)
    {
      return -1;
    }

    public object GetValue(int nColumnIndex)
    {
      switch (nColumnIndex)
      {
        case (int)_ColumnIndicesPropertyEditor.OFFER:
        // Label is "LibName.FbName", placed in the OFFER column. The PROP column stays empty.
        return m_ReqLib.LibName + "." + m_FBInst.FbName;
        default:
        return String.Empty;
      }
    }

    public bool HasChildren
    {
      get { return false; }
    }

    public bool IsEditable(int nColumnIndex)
    {
      return false;
    }

    public ITreeTableNode Parent
    {
      // Lib fb nodes always hang directly under their device node.
      get { return m_DeviceParent; }
    }

    public void SetValue(int nColumnIndex, object value)
    {
    }
    #endregion ITreeTableNode Members

    #region ITreeTableNode2 Members
    public void SetProperty(bool bAdd, string stProp)
    {
      // Works like the data element version but without recursion, since lib fb nodes have no
      // children. The id comes from the required lib and fb instance, not from a parameter path.
      IDictionary<string, IList<string>> sorted = GeneratedDeviceProperties.SortedPropertiesOfDevId(m_DeviceParent.DeviceIdentification);
      string stId = DGH.BuildLibFBIdString(m_ReqLib, m_FBInst);
      IList<string> args = null;
      if (!sorted.TryGetValue(stId, out args))
      {
        args = new List<string>();
        sorted[stId] = args;
      }
      if (bAdd)
        args.Add(stProp);
      else if (args.Contains(stProp))
        args.Remove(stProp);
    }

    #endregion

    #region ITreeTableNode2 Members


    public void SwapChildren(int nIndex1, int nIndex2)
    {
    }

    #endregion
  }
}
