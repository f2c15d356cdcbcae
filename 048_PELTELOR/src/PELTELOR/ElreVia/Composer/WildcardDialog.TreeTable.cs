namespace PELTELOR.ElreVia.Composer
{
  using PELTELOR.ElreVia.Utilities;
  using Controls = PELTELOR.ElreVia.Controls.Controls;
 
  /// <summary>
  /// TreeTableViewEditor for wildcardedit
  /// </summary>
  public class WildcardDlgTreeTableViewEditor : PELTELOR.ElreVia.Controls.Controls.ITreeTableViewEditor2
  {

    #region Konstruktor

    /// <summary>
    /// Constructor
    /// </summary>
    /// <param name="ttv">WildCard-Dialog-TreeTableView</param>
    /// <param name="dc">Device Catalogue for the Edit-Context</param>
    public WildcardDlgTreeTableViewEditor(Controls.TreeTableView ttv, PELTELOR.ElreVia.DeviceObject.IDeviceCatalogue5 dc)
    {
      m_ttv = ttv;
      m_dc = dc;
    }

    #endregion //Konstruktor

    #region Attribute

    /// <summary>
    /// Attribute: WildCard-Dialog-TreeTableView
    /// </summary>
    private Controls.TreeTableView m_ttv;

    /// <summary>
    /// Attribute: Device Catalogue
    /// </summary>
    private PELTELOR.ElreVia.DeviceObject.IDeviceCatalogue5 m_dc;

    #endregion

    #region ITreeTableViewEditor2 Members

    /// <summary>
    /// not used
    /// </summary>
    /// <param name="control"></param>
    /// <returns></returns>
    public long GetPositionOffset(System.Windows.Forms.Control control)
    {
      return 0;
    }
    ///<summary>
    ///see <see cref="SetPositionOffset(long,System.Windows.Forms.Control)"/>
    ///</summary>
    public void SetPositionOffset(long lPositionOffset, System.Windows.Forms.Control control)
    { }

    /// <summary>
    /// Gets the the accepted device identification
    /// </summary>
    /// <param name="node">Wildcard-TreeTable-Node</param>
    /// <param name="control">TextBox-like control tobe used for accepting editing</param>
    /// <returns></returns>
    public object AcceptEdit(Controls.TreeTableViewNode node, System.Windows.Forms.Control control)
    {
      // Only the first selected catalogue entry is used. An empty selection returns null, and both
      // SetValue methods treat null differently.
      if (m_dc.SelectedDeviceIds.Length > 0)
        return m_dc.SelectedDeviceIds[0];
      return null;
    }


    /// <summary>
    /// Handles double clicks for the <see cref="WildcardDialog"/>
    /// </summary>
    public System.Windows.Forms.Control BeginEdit(Controls.TreeTableViewNode node, int nColumnIndex, char cImmediate, ref bool bEditComplete)
    {
      Controls.ITreeTableNode modelNode = node.View.GetModelNode(node);
      if (modelNode is WildcardDeviceTypeNode) // device type node
      { // only wildcards are editable
        // Returning null keeps rows that are not wildcards read-only, even though IsEditable
        // reports column 1 as editable for every node.
        if (!(modelNode as WildcardDeviceTypeNode).IsWildtype)
          return null;
      }
      else if (modelNode is WildcardDeviceNode)
        if (!(modelNode as WildcardDeviceNode).IsWildtype)
          return null;
      // The hidden, zero-sized TextBox only exists to satisfy the editor contract. Setting
      // bEditComplete ends the edit at once, so AcceptEdit reads the catalogue selection and never
      // reads the control.
      bEditComplete = true;
      return new System.Windows.Forms.TextBox() { Visible = false, Size = new System.Drawing.Size(0, 0) };
    }

    /// <summary>
    /// Always returns false, cause no one-click editing in the tree table
    /// </summary>
    /// <param name="node"></param>
    /// <param name="nColumnIndex"></param>
    /// <returns></returns>
    public bool OneClickEdit(Controls.TreeTableViewNode node, int nColumnIndex)
    {
      return false;
    }

    #endregion
  }


  /// <summary>
  /// <see cref="Controls.LabelTreeTableViewRenderer"/>
  /// </summary>
  public class WildcardDlgTreeTableViewRenderer : PELTELOR.ElreVia.Controls.Controls.LabelTreeTableViewRenderer
  {
    #region Constructor

    /// <summary>
    /// default constructor
    /// </summary>
    public WildcardDlgTreeTableViewRenderer()
      : base(false)
    { }
    #endregion

    #region static Member

    /// <summary>
    /// instance for the wildcardrenderer
    /// </summary>
    private static WildcardDlgTreeTableViewRenderer s_WildcardRenderer
        = new WildcardDlgTreeTableViewRenderer();

    /// <summary>
    /// gets the wildcardrenderer
    /// </summary>
    static public WildcardDlgTreeTableViewRenderer WildcardDlg
    {
      get { return s_WildcardRenderer; }
    }
    #endregion

    #region Rendering

    /// <summary>
    /// Draws relations between the parent deviceobject and his children(line between columns)
    /// </summary>
    /// <param name="node"></param>
    /// <param name="nColumnIndex"></param>
    /// <param name="g"></param>
    public override void DrawCell(Controls.TreeTableViewNode node, int nColumnIndex, System.Drawing.Graphics g)
    {
      // Column 2 is drawn entirely by this method and shows only the parent arrows. All other
      // columns use the label rendering of the base class.
      if (nColumnIndex == 2)
      {
        Controls.ITreeTableNode model = node.View.GetModelNode(node);
        System.Collections.Generic.IList<WildcardDeviceNode> deviceNodes = new System.Collections.Generic.List<WildcardDeviceNode>();
        // A type row draws an arrow for every device it contains, so a collapsed group still shows
        // where its devices are attached.
        if (model is WildcardDeviceTypeNode) // device type node
          foreach (WildcardDeviceNode devNode in (model as WildcardDeviceTypeNode).Children)
            deviceNodes.Add(devNode);
        else
          deviceNodes.Add((WildcardDeviceNode)model);

        foreach (WildcardDeviceNode devNode in deviceNodes)
        {
          bool possible = false;
          Controls.TreeTableViewNode parentnode = null;
          if (devNode.DeviceParentNode != null)
          {
            // While the parent's type group is collapsed, the arrow points at the group row,
            // because the device row itself has no visible bounds. The arrow is only redirected to
            // the device row once the group is expanded.
            parentnode = node.View.GetViewNode(devNode.DeviceParentNode.Parent);
            if (parentnode.Expanded)
              parentnode = node.View.GetViewNode(devNode.DeviceParentNode);
          }
          else if (devNode.PossibleDeviceParentNode != null)
          {
            possible = true;
            parentnode = node.View.GetViewNode(devNode.PossibleDeviceParentNode.Parent);
            if (parentnode.Expanded)
              parentnode = node.View.GetViewNode(devNode.PossibleDeviceParentNode);
          }
          if (null == parentnode)
            continue;

          // When a type row is expanded, its children draw their own arrows, so drawing them here
          // as well would duplicate them.
          if (node.Expanded)
            return;

          System.Drawing.Rectangle recTo = node.GetBounds(nColumnIndex, Controls.CellBoundsPortion.Text);
          System.Drawing.Rectangle recFrom = parentnode.GetBounds(nColumnIndex, Controls.CellBoundsPortion.Text);
          int iRow = node.View.GetRowOfNode(parentnode);
          // Twenty pixels are reserved for the cell's left and right padding. A column narrower
          // than this leaves no room for a lane and would make the modulo below divide by zero.
          int nColumnWidth = node.View.Columns[nColumnIndex].Width - 20; // minus the left and right spacing

          if (nColumnWidth <= 0)
            return;

          int y = 7;
          // The lane offset staggers arrows by the parent's row so that several arrows in one
          // column stay apart; for example, row 5 in a 100-pixel column gives 7 + 35 % 100 = 42.
          // Multiplication binds before the modulo, so the product is what gets wrapped.
          int x = 7 + iRow*7 % nColumnWidth;
          // Each channel is derived from the parent's row and kept in the range 50 to 249, so that
          // arrows to the same parent share a colour and no arrow gets too dark. For example, row
          // 3 gives the colour (173, 101, 161).
          using (System.Drawing.SolidBrush brush = new System.Drawing.SolidBrush(System.Drawing.Color.FromArgb(50 + iRow*41 % 200, 50 + iRow*17 % 200, 50 + iRow*37 % 200)))
          using (System.Drawing.Pen penStyle = new System.Drawing.Pen(brush, 3))
          {
            penStyle.StartCap = System.Drawing.Drawing2D.LineCap.RoundAnchor;
            penStyle.EndCap = System.Drawing.Drawing2D.LineCap.ArrowAnchor;
            if (possible)
            {
              penStyle.DashStyle = System.Drawing.Drawing2D.DashStyle.Dot;
              penStyle.Width = 2;
            }
            // The arrow starts at the parent cell, near its bottom edge, and runs to the child
            // cell, near its top edge. The horizontal leg at the lane offset keeps the vertical
            // parts of different arrows from overlapping.
            g.DrawLines(penStyle, new System.Drawing.Point[]{ 
              new System.Drawing.Point(recTo.Left, recTo.Top + y), 
              new System.Drawing.Point(recTo.Left + x, recTo.Top + y), 
              new System.Drawing.Point(recFrom.Left + x, recFrom.Bottom - y), 
              new System.Drawing.Point(recFrom.Left, recFrom.Bottom - y) 
            });
          }
        }
      }
      else
        base.DrawCell(node, nColumnIndex, g);
    }

    /// <summary>
    /// Coloring represents:<br/>
    /// green: resolved wildcard device<br/>
    /// lightgreen: static/autoin device<br/>
    /// red: selected unresolved wildcard device<br/>
    /// indianred: unselected unresolved wildcard device<br/>
    /// </summary>
    /// <param name="node"></param>
    /// <param name="nColumnIndex"></param>
    /// <returns></returns>
    protected override System.Drawing.Brush GetBackColorBrush(Controls.TreeTableViewNode node, int nColumnIndex)
    {
      Controls.ITreeTableNode model = node.View.GetModelNode(node);

      if (model is WildcardDeviceTypeNode) // device type node
      {
        WildcardDeviceTypeNode devTypeNode = model as WildcardDeviceTypeNode;
        if (devTypeNode.IsWildtype)
        {
          // A wildcard type row turns red as soon as any one of its device objects has no resolved
          // device. It is green only when every wildcard object has been resolved.
          if (Fun.Exists(devTypeNode.DeviceObjs, (IGenDevDeviceObj gdo) =>
          {
            return gdo is IGenDevWildcardObj && (gdo as IGenDevWildcardObj).GetDevice(true) == null;
          }))
          {
            if (node.Selected)
              return new System.Drawing.SolidBrush(System.Drawing.Color.Red);
            else
              return new System.Drawing.SolidBrush(System.Drawing.Color.IndianRed);
          }
        }
        if (node.Selected)
          return new System.Drawing.SolidBrush(System.Drawing.Color.Green);
        else
          return new System.Drawing.SolidBrush(System.Drawing.Color.LightGreen);
      }
      else if (model is WildcardDeviceNode)
      {
        WildcardDeviceNode devNode = model as WildcardDeviceNode;
        // A non-wildcard device is always green, even if GetDevice returns null, because it is not
        // the user's job to resolve it.
        if (devNode.IsWildtype && devNode.DeviceObj.GetDevice(true) == null)
        {
          if (node.Selected)
            return new System.Drawing.SolidBrush(System.Drawing.Color.Red);
          else
            return new System.Drawing.SolidBrush(System.Drawing.Color.IndianRed);
        }
        else
        {
          if (node.Selected)
            return new System.Drawing.SolidBrush(System.Drawing.Color.Green);
          else
            return new System.Drawing.SolidBrush(System.Drawing.Color.LightGreen);
        }

      }
      else 
        return base.GetBackColorBrush(node, nColumnIndex);
    }

    /// <summary>
    /// Typegroup bold, wildcardtype italic
    /// </summary>
    /// <param name="node"></param>
    /// <param name="nColumnIndex"></param>
    /// <returns></returns>
    protected override System.Drawing.FontStyle GetFontStyle(Controls.TreeTableViewNode node, int nColumnIndex)
    {
      Controls.ITreeTableNode model = node.View.GetModelNode(node);
      if (model is WildcardDeviceTypeNode) // device type node
      {
        // This goes against the summary: a non-wildcard type row is bold italic, a wildcard type
        // row is only bold, and a non-wildcard device row is italic.
        if (!(model as WildcardDeviceTypeNode).IsWildtype)
          return System.Drawing.FontStyle.Bold | System.Drawing.FontStyle.Italic;
        return System.Drawing.FontStyle.Bold;
      }
      else if (model is WildcardDeviceNode)
      {
        if (!(model as WildcardDeviceNode).IsWildtype)
          return System.Drawing.FontStyle.Italic;
        return base.GetFontStyle(node, nColumnIndex);
      }
      else
        return base.GetFontStyle(node, nColumnIndex);
    }
    #endregion
  }

  /// <summary>
  /// Devicenode of <see cref="WildcardDeviceTypeNode"/>
  /// </summary>
  public class WildcardDeviceNode : PELTELOR.ElreVia.Controls.Controls.ITreeTableNode2
  {
    /// <summary>
    /// Constructor
    /// </summary>
    /// <param name="parent">Device type node(must be TreeTableNode2)</param>
    /// <param name="ttv">Treetableview</param>
    /// <param name="index">Index os the <see cref="WildcardDeviceTypeNode.DeviceObjs"/></param>
    public WildcardDeviceNode(WildcardDeviceTypeNode parent, PELTELOR.ElreVia.Controls.Controls.TreeTableView ttv, int index)
    {
      m_Parent = parent;
      m_ttv = ttv;
      m_Index = index;
    }

    public string GetToolTipText(int nColumnIndex)
    {
      switch (nColumnIndex)
      {
        case WildcardDialog.nColDevice:
          return Strings.DevGen_Dlg_WildType;
        case WildcardDialog.nColType:
          return Strings.DevGen_Dlg_SelDev;
        default:
          return string.Empty;
      }
    }

    /// <summary>
    /// Attribut
    /// </summary>
    private PELTELOR.ElreVia.Controls.Controls.TreeTableView m_ttv;
    /// <summary>
    /// Attribute
    /// </summary>
    private WildcardDeviceTypeNode m_Parent;
    /// <summary>
    /// Attribute
    /// </summary>
    private int m_Index;

    /// <summary>
    /// gets if the wildcard-device-object belongs to a wildtypegroup
    /// </summary>
    public bool IsWildtype
    {
      get { return m_Parent.IsWildtype; }
    }

    /// <summary>
    /// gets the devicenode of this device(<see cref="WildcardDeviceTypeNode.DeviceParentNodes"/>)
    /// </summary>
    public PELTELOR.ElreVia.Controls.Controls.ITreeTableNode2 DeviceParentNode
    {
      get 
      {
        if (!m_Parent.DeviceParentNodes.ContainsKey(this))
          return null;
        return m_Parent.DeviceParentNodes[this];
      }
    }
    /// <summary>
    /// gets the devicenode(possibleparent) of this device(<see cref="WildcardDeviceTypeNode.PossibleDeviceParentNodes"/>)
    /// </summary>
    public PELTELOR.ElreVia.Controls.Controls.ITreeTableNode2 PossibleDeviceParentNode
    {
      get
      {
        if (!m_Parent.PossibleDeviceParentNodes.ContainsKey(this))
          return null;
        return m_Parent.PossibleDeviceParentNodes[this];
      }
    }

    /// <summary>
    /// The iodeclaration contained in the devicetreenode
    /// </summary>
    public System.Collections.Generic.IEnumerable<IGenDevIODecl> IOs
    {
      get { return Fun.Map((IGenDevIOObj giod) => { return giod.Decl; }, m_Parent.DeviceObjs[m_Index].IOs); }
    }

    /// <summary>
    /// The devicedeclabration contained in the devicetreenode
    /// </summary>
    public IGenDevDeviceObj DeviceObj
    {
      get
      {
        return m_Parent.DeviceObjs[m_Index];
      }
    }

    #region ITreeTableNode Members

    /// <summary>
    /// allways 0
    /// </summary>
    public int ChildCount { get { return 0; } }

    /// <summary>
    /// not used
    /// </summary>
    /// <param name="nIndex"></param>
    /// <returns></returns>
    public PELTELOR.ElreVia.Controls.Controls.ITreeTableNode GetChild(int nIndex)
    {      
      return null;
    }

    /// <summary>
    /// not used
    /// </summary>
    /// <param name="node"></param>
    /// <returns></returns>
    public int GetIndex(PELTELOR.ElreVia.Controls.Controls.ITreeTableNode node)
    {
      return -1;
    }

    /// <summary>
    /// gets the value of the column, if possible
    /// </summary>
    /// <param name="nColumnIndex">index of the column</param>
    /// <returns></returns>
    public object GetValue(int nColumnIndex)
    {
      switch (nColumnIndex)
      {
        case WildcardDialog.nColDevice:
          return m_Parent.DeviceObjs[m_Index].Decl.DeviceID + " (" + m_Parent.DeviceObjs[m_Index].ModuleDeviceObj.Instance.InstanceName + ")";
        case WildcardDialog.nColType:
          if (m_Parent.DeviceObjs[m_Index].GetDevice(true) != null)
            return m_Parent.DeviceObjs[m_Index].GetDevice(true).DeviceInfo.Name + " (" + m_Parent.DeviceObjs[m_Index].GetDevice(true).DeviceIdentification.Version + ")";
          return string.Empty;
        default:
          return string.Empty;
      }
    }

    /// <summary>
    /// always false
    /// </summary>
    public bool HasChildren { get { return false; } }

    /// <summary>
    /// Editable column is the typecolumn
    /// </summary>
    /// <param name="nColumnIndex"></param>
    /// <returns></returns>
    public bool IsEditable(int nColumnIndex)
    {
      switch (nColumnIndex)
      {
        case WildcardDialog.nColDevice:
          return false;
        case WildcardDialog.nColType:
          return true;
        default:
          return false;
      }
    }

    /// <summary>
    /// gets the parent of this node(all-types)
    /// </summary>
    public PELTELOR.ElreVia.Controls.Controls.ITreeTableNode Parent
    {
      get { return m_Parent; }
    }

    /// <summary>
    /// sets the deviceidentification of __all__ devices contained in the <see cref="WildcardDeviceTypeNode"/>.<br/>
    /// If passed null the devicetype will automatically be selected
    /// </summary>
    /// <param name="devId"></param>
    public void SetDevice(PELTELOR.ElreVia.Core.Device.IDeviceIdentification devId)
    {
      if (devId != null)
        m_Parent.DeviceObjs[m_Index].DeviceIdentification = devId;
      else
        m_Parent.DeviceObjs[m_Index].DeviceIdentification = null;

      string error;
      // The first call resolves the device used for display and storage. The second call produces
      // a device whose contents are copied into the first one when both have the same
      // identification. Null from the first call removes the stored path instead of setting it.
      PELTELOR.ElreVia.DeviceObject.IDeviceObject devInfo = m_Parent.DeviceObjs[m_Index].SetDevice(true, true, out error);
      PELTELOR.ElreVia.DeviceObject.IDeviceObject devToCopy = m_Parent.DeviceObjs[m_Index].SetDevice(false, false, out error);
      if (devInfo != null)
        m_Parent.DeviceObjs[m_Index].StoredDevTree(true).Set(new GenDevStoredDevicePath(m_Parent.DeviceObjs[m_Index]), devInfo.MetaObject.ObjectGuid);
      else
        m_Parent.DeviceObjs[m_Index].StoredDevTree(true).Remove(new GenDevStoredDevicePath(m_Parent.DeviceObjs[m_Index]));

      if (devInfo != null && devToCopy != null && null != devInfo.MetaObject && null != devToCopy.MetaObject
        && DGH.DevIdEq(devInfo.DeviceIdentification, devToCopy.DeviceIdentification))
        GenDevice.CloneInHiddenDevice(devToCopy, ref devInfo);

      // Two change events are raised: one for this row, and one for the type row, because the
      // summary text of the type row in column 1 is built from all of its children.
      m_ttv.Model.RaiseChanged(new PELTELOR.ElreVia.Controls.Controls.TreeTableModelEventArgs(m_Parent, m_Index, this));
      m_ttv.Model.RaiseChanged(new PELTELOR.ElreVia.Controls.Controls.TreeTableModelEventArgs(null, -1, m_Parent));
      WildcardDialog.AdjustColumns(m_ttv);
    }

    /// <summary>
    /// Sets the wildcardstandard(used with selected device at wildcardtype)<br/>
    /// If chosen type is uninstalled, it __won't__ not be set
    /// </summary>
    /// <param name="value"></param>
    public void SetWildcardStandard(PELTELOR.ElreVia.Core.Device.IDeviceIdentification value)
    {
      if (IsWildtype && value != null)
      {
        // The key combines the type group and the declaration ID, so the same device ID in
        // different type groups keeps separate defaults.
        string DeviceTypeAndId = m_Parent.DevType + ":" + m_Parent.DeviceObjs[m_Index].Decl.DeviceID;
        // Storing and refreshing only happen when the value differs, which avoids rebuilding the
        // view when the user picks the type that is already the default.
        if (!DGH.DevIdEq(value, DevGenWildcardOptions.GetWildcardTypeDevice(DeviceTypeAndId)))
        {
          DevGenWildcardOptions.SetWildcardTypeDevice(DeviceTypeAndId, value);
          WildcardDialog.UpdateTreeTableView(m_ttv, m_Parent.DevType, m_Parent.DeviceObjs[m_Index].Decl.DeviceID);
        }
      }
    }

    /// <summary>
    /// sets the value, if possible(_and implements it if neccessary_)
    /// </summary>
    /// <param name="nColumnIndex">index of the column</param>
    /// <param name="value">identification of the device</param>
    public void SetValue(int nColumnIndex, object value)
    {
      switch (nColumnIndex)
      {
        case WildcardDialog.nColType:
          if (value == null)
            return;
          // The device is set again if the type changed or if it is still unresolved, so choosing
          // the current type again still retries a device that failed to resolve.
          if (!DGH.DevIdEq((PELTELOR.ElreVia.Core.Device.IDeviceIdentification)value, m_Parent.DeviceObjs[m_Index].DeviceIdentification)
            || m_Parent.DeviceObjs[m_Index].GetDevice(true) == null)
          {
            SetDevice((PELTELOR.ElreVia.Core.Device.IDeviceIdentification)value);
            using (LengthyOperation LO = new LengthyOperation())
            {
              LO.ProgressCallback.NextTask((string)this.GetValue(WildcardDialog.nColDevice),-1,"");
              // Only the devices with this type and declaration ID are updated, because only their
              // module subtrees can have parent links that depend on the new choice.
              WildcardDeviceTypeNode.UpdateAllParentDeviceNodes(m_ttv, m_Parent.DevType, m_Parent.DeviceObjs[m_Index].Decl.DeviceID, LO.ProgressCallback);
            }
          }
          // Even an unchanged choice is stored as the default. SetWildcardStandard itself ignores
          // null values and devices that are not wildcards.
          SetWildcardStandard((PELTELOR.ElreVia.Core.Device.IDeviceIdentification)value);
          break;
      }
    }

    /// <summary>
    /// not used
    /// </summary>
    /// <param name="nIndex1"></param>
    /// <param name="nIndex2"></param>
    public void SwapChildren(int nIndex1, int nIndex2)
    {
    }
    #endregion

    #region ITreeTableNode2 Members

      
    #endregion
  }

  /// <summary>
  /// typenode of <see cref="WildcardDeviceNode"/>
  /// </summary>
  public class WildcardDeviceTypeNode : PELTELOR.ElreVia.Controls.Controls.ITreeTableNode2
  {
    #region Constructor

    /// <summary>
    /// Constructor
    /// </summary>
    /// <param name="stdevtype">Name of the devicetype(from the devicedecl)</param>
    /// <param name="devObjs">Reference to the list from the <see cref="DeviceObjs"/></param>
    /// <param name="ttv"></param>
    public WildcardDeviceTypeNode(string stdevtype, System.Collections.Generic.IList<IGenDevDeviceObj> devObjs, PELTELOR.ElreVia.Controls.Controls.TreeTableView ttv)
    {
      m_DeviceObjs = devObjs;
      m_ttv = ttv;
      m_Children = new System.Collections.Generic.List<PELTELOR.ElreVia.Controls.Controls.ITreeTableNode2>();
      m_DeviceParentNodes = new System.Collections.Generic.Dictionary<PELTELOR.ElreVia.Controls.Controls.ITreeTableNode2, PELTELOR.ElreVia.Controls.Controls.ITreeTableNode2>();
      m_PossibleDeviceParentNodes = new System.Collections.Generic.Dictionary<PELTELOR.ElreVia.Controls.Controls.ITreeTableNode2, PELTELOR.ElreVia.Controls.Controls.ITreeTableNode2>();
      m_stDevType = stdevtype;
      // A group is a wildcard type unless its name matches one of the two localized labels for
      // static and auto-inserted devices, so renaming those strings changes this classification.
      m_bIsWildtype = (!stdevtype.Equals(Strings.DevGen_Dlg_StaticInserted)
        && !stdevtype.Equals(Strings.DevGen_Dlg_AutoInserted));
      // Each child holds only an index into devObjs, so the list must not be reordered or shrunk
      // while the nodes exist.
      for (int index = 0; index < m_DeviceObjs.Count; index++)
      {
        WildcardDeviceNode node = new WildcardDeviceNode(this, m_ttv, index);
        m_Children.Add(node);
      }
    }

    #endregion 

    #region static Methods     

    /// <summary>
    /// Start update
    /// </summary>
    /// <param name="ttv"></param>
    /// <param name="stDevType"></param>
    /// <param name="stDevName"></param>
    /// <param name="cb"></param>
    public static void UpdateAllParentDeviceNodes(PELTELOR.ElreVia.Controls.Controls.TreeTableView ttv, string stDevType, string stDevName, PELTELOR.ElreVia.Core.IProgressCallback cb)
    {
      foreach (Controls.TreeTableViewNode node in ttv.Nodes)
      {
        // The cast assumes that every root row of the view is a type node, and the same holds for
        // FindGeneratedDeviceNode.
        WildcardDeviceTypeNode typeNode = (WildcardDeviceTypeNode)node.View.GetModelNode(node);
        cb.TaskProgress((string)typeNode.GetValue(WildcardDialog.nColDevice));
        // A null type or name means no filter. Names are compared without regard to case.
        if ((stDevType == null || GenH.StrEqCI(stDevType, typeNode.DevType)))
          foreach (WildcardDeviceNode devNode in typeNode.Children)
          {
              cb.TaskProgress((string)devNode.GetValue(WildcardDialog.nColDevice));
              if ( (stDevName == null || GenH.StrEqCI(stDevName, devNode.DeviceObj.Decl.DeviceID)))
                UpdateInfluencedRec(devNode.DeviceObj.ModuleDeviceObj, ttv, cb);
          }
      }
      ttv.Refresh();
    }

    /// <summary>
    /// Recursive updates
    /// </summary>
    /// <param name="mdo"></param>
    /// <param name="ttv"></param>
    /// <param name="cb"></param>
    public static void UpdateInfluencedRec(IGenDevModuleObj mdo, Controls.TreeTableView ttv, PELTELOR.ElreVia.Core.IProgressCallback cb)
    {
      // The devices of one module are processed in the order given by SortedDevices, and then the
      // child modules are processed recursively. The order of this work matters because later
      // parent matches call GetDevice on devices that were already set here.
      CompareLocalDeviceHistory LDevHist = new CompareLocalDeviceHistory(mdo.Devices.Values);
      foreach (IGenDevDeviceObj gdo in LDevHist.SortedDevices)
      {
        WildcardDeviceNode wildNode = FindGeneratedDeviceNode(gdo, ttv);
        if (wildNode != null)
        {
          WildcardDeviceTypeNode typeNode = wildNode.Parent as WildcardDeviceTypeNode;
          if (typeNode != null)
          {
            string error;
            // The device is resolved again before its parent is searched, so that the match uses
            // the current selection. Any error text is ignored.
            gdo.SetDevice(true, true, out error);
            Pair<WildcardDeviceNode, WildcardDeviceNode> DeviceParent = GetParentDeviceNode(wildNode.DeviceObj, ttv, cb);
            typeNode.DeviceParentNodes[wildNode] = DeviceParent.first;
            typeNode.PossibleDeviceParentNodes[wildNode] = DeviceParent.second;
          }
        }
      }
      foreach (IGenDevModuleObj mdoChild in mdo.Children)
      {
        UpdateInfluencedRec(mdoChild, ttv, cb);
      }
    }

    /// <summary>
    /// Gets the node of the matching parent device and the node of the possible parent device
    /// </summary>
    /// <param name="gdo"></param>
    /// <param name="ttv"></param>
    /// <param name="cb"></param>
    /// <returns></returns>
    public static Pair<WildcardDeviceNode, WildcardDeviceNode> GetParentDeviceNode(IGenDevDeviceObj gdo, Controls.TreeTableView ttv, PELTELOR.ElreVia.Core.IProgressCallback cb)
    {
      IGenDevDeviceObj possibleparent = null;
      // With an explicit parent ID, the search starts in the device's own module, and only devices
      // with that ID are considered. Without one, the search starts in the parent module, and any
      // device there can match.
      IGenDevModuleObj tplMdo = gdo.ModuleDeviceObj.Parent;
      if (null != gdo.Decl.ParentDeviceID)
        tplMdo = gdo.ModuleDeviceObj;

      while (null != tplMdo)
      {
        foreach (IGenDevDeviceObj gdoTry in new System.Collections.Generic.List<IGenDevDeviceObj>(tplMdo.Devices.Values))
        {
          if (gdo != gdoTry)
          {
            if (null != gdo.Decl.ParentDeviceID)
            {
              if (!GenH.StrEqCI(gdoTry.Decl.DeviceID, gdo.Decl.ParentDeviceID))
                continue;
              // The last device that matches the ID is remembered as the possible parent, even if
              // its type fails the compatibility check. The arrow for it is drawn dotted.
              possibleparent = gdoTry;
            }
            // Both devices must be resolved before compatibility can be checked. Unresolved
            // devices move on toward the top module without a match.
            if (gdoTry.GetDevice(true) != null && gdo.GetDevice(true) != null)
            {
              DevChecker dc = new DevChecker(gdoTry.GetDevice(true),true);
              if (dc.Match(gdo, true))
              {
                return new Pair<WildcardDeviceNode, WildcardDeviceNode>(FindGeneratedDeviceNode(gdoTry, ttv), FindGeneratedDeviceNode(possibleparent, ttv));
              }
            }
          }
        }
        tplMdo = tplMdo.Parent;
      }
      // Having no compatible parent still returns the possible parent, or null if no device
      // carried the ID.
      return new Pair<WildcardDeviceNode, WildcardDeviceNode>(null, FindGeneratedDeviceNode(possibleparent, ttv));
    }

    /// <summary>
    /// Finds the devicenode which holds the given device object
    /// </summary>
    /// <param name="genDevObj"></param>
    /// <param name="ttv"></param>
    /// <returns></returns>
    public static WildcardDeviceNode FindGeneratedDeviceNode(IGenDevDeviceObj genDevObj, Controls.TreeTableView ttv)
    {
      // This is a linear search across all type groups, compared by reference. A null device gives
      // null, because no child holds null.
      return 
        Fun.Find((WildcardDeviceNode wildNode) => { return wildNode != null ? wildNode.DeviceObj == genDevObj : false; },
          Fun.Join(Fun.Map((Controls.TreeTableViewNode node) => { return (node.View.GetModelNode(node) as WildcardDeviceTypeNode).Children; }, ttv.Nodes)));
    }

    #endregion

    public System.Collections.Generic.IDictionary<PELTELOR.ElreVia.Controls.Controls.ITreeTableNode2, PELTELOR.ElreVia.Controls.Controls.ITreeTableNode2> DeviceParentNodes
    {
      get { return m_DeviceParentNodes; }
    }

    public System.Collections.Generic.IDictionary<PELTELOR.ElreVia.Controls.Controls.ITreeTableNode2, PELTELOR.ElreVia.Controls.Controls.ITreeTableNode2> PossibleDeviceParentNodes
    {
      get { return m_PossibleDeviceParentNodes; }
    }

    #region ITreeTableNode Members

    public string GetToolTipText(int nColumnIndex)
    {
      switch (nColumnIndex)
      {
        case WildcardDialog.nColDevice:
          return Strings.DevGen_Dlg_WildType;
        case WildcardDialog.nColType:
          return Strings.DevGen_Dlg_SelDev;
        default:
          return string.Empty;
      }
    }
    /// <summary>
    /// Gets whether this wildcardtypenode is a wildtype
    /// </summary>
    public bool IsWildtype { get { return m_bIsWildtype; } }

    /// <summary>
    /// Gets the reference to the containerlist of <see cref="IGenDevDeviceObj"/>
    /// </summary>
    public System.Collections.Generic.IList<IGenDevDeviceObj> DeviceObjs { get { return (m_DeviceObjs as System.Collections.Generic.List<IGenDevDeviceObj>).AsReadOnly(); } }
    #endregion

    #region ITreeTableNode2 Members

    public int ChildCount { get { return m_DeviceObjs.Count; } }

    public System.Collections.Generic.IEnumerable<WildcardDeviceNode> Children
    {
      get
      {
        return Fun.Cast<WildcardDeviceNode>(m_Children);
      }
    }

    public PELTELOR.ElreVia.Controls.Controls.ITreeTableNode GetChild(int nIndex)
    {
      if (nIndex >= 0 && nIndex < m_Children.Count)
        return m_Children[nIndex];
      return null;
    }

    public int GetIndex(PELTELOR.ElreVia.Controls.Controls.ITreeTableNode node)
    {
      return m_Children.IndexOf((Controls.ITreeTableNode2)node);
    }
    /// <summary>
    /// Gets the name of the typegroup in WildcardDlg
    /// </summary>
    public string DevType { get { return m_stDevType; } }
    /// <summary>
    /// The coloumn-value of the node.
    /// Coloumn1: Name of the typegroup
    /// Coloumn2: All names of the device-declarations, which are contained by this node.
    /// </summary>
    /// <param name="nColumnIndex"></param>
    /// <returns></returns>
    public object GetValue(int nColumnIndex)
    {
      switch (nColumnIndex)
      {
        case WildcardDialog.nColDevice:
          return "Type: " + DevType;
        case WildcardDialog.nColType:
          {
            Fun1<IGenDevDeviceObj, string> pj = (IGenDevDeviceObj devObj) =>
              {
                // gets the DeviceIdentification witch is set as the declaration
                PELTELOR.ElreVia.Core.Device.IDeviceIdentification devId = devObj.DeviceIdentification;
                if (devId == null) // if there is no declaration
                {
                  if (devObj.ModuleDeviceObj is IGenDevToplevelModuleObj) // gets the name of the current device
                    return devObj.GetDevice(true).DeviceInfo.Name;
                  else
                    return string.Empty;
                }
                else // if there is some declaration
                {
                  // gets the device description from the devicerepository
                  PELTELOR.ElreVia.DeviceObject.IDeviceDescription devDesc = DGH.DeviceRepository.GetDevice(devId);
                  // if the requested desctiption was found
                  if (devDesc != null)
                  {
                    // The separator is omitted only for the object at index 0. If that entry
                    // produces an empty name, the text starts with " | ".
                    if (m_DeviceObjs.IndexOf(devObj) == 0)
                      return devDesc.DeviceInfo.Name;
                    else
                      return " | " + devDesc.DeviceInfo.Name;
                  }
                  else
                    return string.Empty;
                }
              };
            return string.Concat(Fun.Map(pj, m_DeviceObjs));
          }
        default:
          return string.Empty;
      }
    }

    public bool HasChildren { get { return true; } }

    public bool IsEditable(int nColumnIndex)
    {
      switch (nColumnIndex)
      {
        case WildcardDialog.nColDevice:
          return false;
        case WildcardDialog.nColType:
          return true;
        default:
          return false;
      }
    }

    public PELTELOR.ElreVia.Controls.Controls.ITreeTableNode Parent
    {
      get { return null; }
    }
    /// <summary>
    /// first the value set on this Node, then the values set on Children
    /// </summary>
    /// <param name="nColumnIndex"></param>
    /// <param name="value"></param>
    public void SetValue(int nColumnIndex, object value)
    {
      switch (nColumnIndex)
      {
        case WildcardDialog.nColType:
          {
            foreach (WildcardDeviceNode child in this.Children)
            {
              // Setting the device and the default for each child, one child after another,
              // triggers an update of the view for each child inside SetWildcardStandard. After
              // that, the parent links of the whole type group are refreshed once.
              child.SetDevice((PELTELOR.ElreVia.Core.Device.IDeviceIdentification)value);
              child.SetWildcardStandard((PELTELOR.ElreVia.Core.Device.IDeviceIdentification)value);
            }
            m_ttv.Model.RaiseChanged(new PELTELOR.ElreVia.Controls.Controls.TreeTableModelEventArgs(null, -1, this));
            WildcardDialog.AdjustColumns(m_ttv);
            using (LengthyOperation LO = new LengthyOperation())
            {
              LO.ProgressCallback.NextTask((string)this.GetValue(WildcardDialog.nColDevice),-1,"");
              UpdateAllParentDeviceNodes(m_ttv, this.DevType, null, LO.ProgressCallback);
            }
            break;
          }
      }
    }

    /// <summary>
    /// Only the order of the child nodes changes. Each node keeps its index into DeviceObjs, so its
    /// device stays the same.
    /// </summary>
    public void SwapChildren(int nIndex1, int nIndex2)
    {
      PELTELOR.ElreVia.Controls.Controls.ITreeTableNode2 tmp = m_Children[nIndex1];
      m_Children[nIndex1] = m_Children[nIndex2];
      m_Children[nIndex2] = tmp;
    }
    #endregion

    #region Members

    /// <summary>
    /// Attribut
    /// </summary>
    Controls.TreeTableView m_ttv;
    /// <summary>
    /// Attribut
    /// </summary>
    System.Collections.Generic.IList<IGenDevDeviceObj> m_DeviceObjs;
    /// <summary>
    /// Attribut
    /// </summary>
    System.Collections.Generic.IList<Controls.ITreeTableNode2> m_Children;
    /// <summary>
    /// Attribut
    /// </summary>
    System.Collections.Generic.IDictionary<Controls.ITreeTableNode2, Controls.ITreeTableNode2> m_DeviceParentNodes;
    /// <summary>
    /// Attribut
    /// </summary>
    System.Collections.Generic.IDictionary<Controls.ITreeTableNode2, Controls.ITreeTableNode2> m_PossibleDeviceParentNodes;
    /// <summary>
    /// Attribut
    /// </summary>
    private string m_stDevType;

    /// <summary>
    /// Attribut
    /// </summary>
    bool m_bIsWildtype;

    #endregion
  }

}//END_NAMESPACE
