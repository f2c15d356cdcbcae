/*
 * Represents one device object as a leaf row of a two-column tree table, found by its index in the
 * parent type node's DeviceObjs list. Column 0 shows the declared device ID with the module
 * instance name. Column 1 shows the assigned device and version, or the empty marker, and it is
 * the only editable column. An edit reaches SetValue, which calls SetDevice to store the
 * identification, realize the real and hidden devices, record the stored path and raise change
 * events. It then recomputes parent-device links across the view and updates the wildcard
 * standard. All device state lives in the parent node; this row keeps only the index and the view.
 */
namespace PELTELOR.ElreVia.Composer
{
  using System;
  using System.Collections.Generic;

  using PELTELOR.ElreVia.Core.Device;

  using PELTELOR.ElreVia.DeviceObject;

  using PELTELOR.ElreVia.Utilities;
  using PELTELOR.ElreVia.Core;

  using PELTELOR.ElreVia.Controls.Controls;

  public class WildcardDeviceNode : ITreeTableNode2
  {
    private TreeTableView m_ttv;
    private WildcardDeviceTypeNode m_Parent;
    /// <summary>
    /// Position in the parent's DeviceObjs. Every data accessor reads m_Parent.DeviceObjs[m_Index],
    /// so it must stay in range of that list.
    /// </summary>
    private int m_Index;

    public WildcardDeviceNode(WildcardDeviceTypeNode parent, TreeTableView ttv, int index)
    {
      m_Parent = parent;
      m_ttv = ttv;
      m_Index = index;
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
        return (m_Parent.IsWildtype);
      }
    }

    /// <summary>
    /// Reads the map that UpdateInfluencedRec fills and returns null until an update has stored an
    /// entry for this row. The ContainsKey check keeps the indexer from throwing on a missing key.
    /// </summary>
    public ITreeTableNode2 DeviceParentNode
    {
      get
      {
        if(!m_Parent.DeviceParentNodes.ContainsKey(this))
          return(null);
        return(m_Parent.DeviceParentNodes[this]);
      }
    }
    /// <summary>
    /// Same lookup for the row whose device ID matches the declared ParentDeviceID, whether or not
    /// the device match succeeded.
    /// </summary>
    public ITreeTableNode2 PossibleDeviceParentNode
    {
      get
      {
        if (!m_Parent.PossibleDeviceParentNodes.ContainsKey(this))
          return (null);
        return (m_Parent.PossibleDeviceParentNodes[this]);
      }
    }

    public IEnumerable<IGenDevIODecl> IOs
    {
      get
      {
        return Fun.Map<IGenDevIOObj, IGenDevIODecl>(delegate(IGenDevIOObj giod) { return giod.Decl; }, m_Parent.DeviceObjs[m_Index].IOs);

      }
    }

    public IGenDevDeviceObj DeviceObj
    {
      get
      {
        return(m_Parent.DeviceObjs[m_Index]);
      }
    }

    #region ITreeTableNode2 Members

    public int ChildCount
    {
      get
      {
        return(0);
      }
    }

    public ITreeTableNode GetChild(int nIndex)
    {
      return(null);
    }

    public int GetIndex(ITreeTableNode node)
    {
      return(-1);
    }

    public object GetValue(int nColumnIndex)
    {
      switch (nColumnIndex)
      {
        case 0:
          return(m_Parent.DeviceObjs[m_Index].Decl.DeviceID + " (" + m_Parent.DeviceObjs[m_Index].ModuleDeviceObj.Instance.InstanceName + ")");
        case 1:
          // Column 1 checks in order: a realized device (name plus version), then the empty
          // marker, then an empty string.
          if (m_Parent.DeviceObjs[m_Index].GetDevice(true) != null)
            return (m_Parent.DeviceObjs[m_Index].GetDevice(true).DeviceInfo.Name + " (" + m_Parent.DeviceObjs[m_Index].GetDevice(true).DeviceIdentification.Version + ")");
          if (m_Parent.DeviceObjs[m_Index].IsEmpty)
            return (Strings.DevGen_Dlg_Wildcard_Empty);
          return (string.Empty);
        default:
          return(string.Empty);
      }
    }

    public bool HasChildren
    {
      get
      {
        return(false);
      }
    }

    public bool IsEditable(int nColumnIndex)
    {
      switch (nColumnIndex)
      {
        case 0: //DevName
          return(false);
        case 1: //Connected device
          return(true);
        default:
          return(false);
      }
    }

    public ITreeTableNode Parent
    {
      get
      {
        return(m_Parent);
      }
    }

    /// <summary>
    /// Sets IsEmpty before realizing, so the SetDevice calls below see the new flag. A null devId
    /// clears the identification.
    /// </summary>
    public void SetDevice(IDeviceIdentification devId, bool bEmpty)
    {
      m_Parent.DeviceObjs[m_Index].IsEmpty = bEmpty;
      if (devId != null)
        m_Parent.DeviceObjs[m_Index].DeviceIdentification = devId;
      else
        m_Parent.DeviceObjs[m_Index].DeviceIdentification = null;
      string dontcare; 
      // Realizes the real device and then the hidden one. Their status text is discarded.
      IDeviceObject io_real_device = m_Parent.DeviceObjs[m_Index].SetDevice(true, true, out dontcare);
      IDeviceObject io_hidden_device = m_Parent.DeviceObjs[m_Index].SetDevice(false, false, out dontcare);
      // Keeps the stored-device tree in step with the result: it maps this device's path to the
      // real object's GUID, or removes the path when nothing was realized.
      if (io_real_device != null)
        m_Parent.DeviceObjs[m_Index].StoredDevTree(true).Set(new GenDevStoredDevicePath(m_Parent.DeviceObjs[m_Index]), io_real_device.MetaObject.ObjectGuid);
      else
        m_Parent.DeviceObjs[m_Index].StoredDevTree(true).Remove(new GenDevStoredDevicePath(m_Parent.DeviceObjs[m_Index]));
      // Clones the hidden device into the real one only when both exist, both have metadata and
      // DGH.DevIdEq finds their identifications equal.
      if(io_real_device != null && io_hidden_device != null && io_real_device.MetaObject != null && io_hidden_device.MetaObject != null && DGH.DevIdEq(io_real_device.DeviceIdentification,io_hidden_device.DeviceIdentification))
        GenDevice.CloneInHiddenDevice(io_hidden_device, ref io_real_device);

      // Two events are raised: one for this row at its index, and one for the type row, which has
      // no parent. The type row's column 1 joins the children's names, so it must be redrawn too.
      m_ttv.Model.RaiseChanged(new TreeTableModelEventArgs(m_Parent, m_Index, this));
      m_ttv.Model.RaiseChanged(new TreeTableModelEventArgs(null, -1, m_Parent));
      WildcardDialog.AdjustColumns(m_ttv);
    }

    /// <summary>
    /// Only wildtype rows store a standard. The key has the form "DevType:DeviceID". The option is
    /// written, and the view rebuilt, only when the value differs from the stored one.
    /// </summary>
    public void SetWildcardStandard(IDeviceIdentification value)
    {
      if (IsWildtype)
      {
        string st = m_Parent.DevType + ":" + m_Parent.DeviceObjs[m_Index].Decl.DeviceID;
        bool bWasSet;
        DevGenWildcardOptions dgwo = ObjHelper.GetGeneratorData(m_Parent.ProjectHandle).WildcardOptions;
        if (!DGH.DevIdEq(value,dgwo.GetWildcardTypeDevice(st, out bWasSet)))
        {
          dgwo.SetWildcardTypeDevice(st, value);
          m_Parent.Dialog.UpdateTreeTableView(m_ttv, m_Parent.DevType, m_Parent.DeviceObjs[m_Index].Decl.DeviceID);
        }
      }
    }

    /// <summary>
    /// Null values are ignored. The device is applied again only when the identification changed or
    /// no real device exists yet, and the current IsEmpty flag is kept. Parent links are then
    /// recomputed for this type and device ID, with progress labelled by column 0. The wildcard
    /// standard is updated even when the device was unchanged.
    /// </summary>
    public void SetValue(int nColumnIndex, object value)
    {
      switch (nColumnIndex)
      {
        case 1: //Connected device
          if (value == null)
            return;
          if (!DGH.DevIdEq((IDeviceIdentification)value, m_Parent.DeviceObjs[m_Index].DeviceIdentification) || m_Parent.DeviceObjs[m_Index].GetDevice(true) == null)
          {
            SetDevice((IDeviceIdentification)value, m_Parent.DeviceObjs[m_Index].IsEmpty);
            using (LengthyOperation lo = new LengthyOperation())
            {
              lo.ProgressCallback.NextTask((string)GetValue(0), -1, "");
              WildcardDeviceTypeNode.UpdateAllParentDeviceNodes(m_ttv, m_Parent.DevType, m_Parent.DeviceObjs[m_Index].Decl.DeviceID, lo.ProgressCallback);
            }
          }
          SetWildcardStandard((IDeviceIdentification)value);
          break;
      }
      
    }

    /// <summary>
    /// A leaf row has no children, so there is nothing to swap.
    /// </summary>
    public void SwapChildren(int nIndex1, int nIndex2)
    {
    }
    public bool IsEmpty
    {
      get
      {
        return(m_Parent.DeviceObjs[m_Index].IsEmpty);
      }
      set
      {
        m_Parent.DeviceObjs[m_Index].IsEmpty = value;
      }
    }
    #endregion
  }
}
