/*
 * Lets the user pick one online device from a tree of gateways and the devices behind them, and
 * hands the choice back through read-only properties. Init builds a NetworkModel and binds it to
 * the tree view. In simple communication mode it adds the given gateway, selects it and starts a
 * silent scan, falling back to the full editor if that throws. A scan starts in
 * TriggerNetworkScan; DeviceCallback adds each reported device and ScanComplete refreshes the
 * gateway row. UpdateControlStates runs on selection changes and fills the property pane and
 * button states, while only _okButton_Click sets the results.
 */
using System;
using System.Diagnostics;
using System.Collections.Generic;
using System.Threading;
using System.Windows.Forms;
using System.Drawing;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Controls.Collections;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Controls;
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.DeviceObject;

namespace PELTELOR.ElreVia.DeviceCommunicationEditor
{
  [System.Diagnostics.CodeAnalysis.SuppressMessage("AP.Patterns", "Pat002", Justification=" No F1 help required")]
  public class SelectOnlineDeviceDialog : System.Windows.Forms.Form
  {
    /// <summary>
    /// Stays Guid.Empty unless OK is accepted for a device that has a gateway ancestor.
    /// </summary>
    private Guid _guidGateway = Guid.Empty;

    private NetworkModel _networkModel;
    private string _stGateway;
    private IGateway _gwToUse;
    private IDeviceAddress _address;
    private ITargetDescription2 _targetDesc;
    IDeviceIdentification _deviceIdent;
    private System.Windows.Forms.Button _cancelButton;
    private System.Windows.Forms.Button _okButton;
    private System.Windows.Forms.Label _divider;
    private System.Windows.Forms.Button _scanNetworkButton;
    private System.Windows.Forms.Button _addDeviceButton;
    private System.Windows.Forms.Button _addGatewayButton;
    private System.Windows.Forms.Label label1;
    private System.Windows.Forms.Panel panel1;
    private PELTELOR.ElreVia.Controls.Controls.TreeTableView _networkPathTreeTableView;
    private System.Windows.Forms.Splitter splitter1;
    private System.Windows.Forms.RichTextBox _networkPathRichTextBox;
    /// <summary>
    /// Created in Init, started and stopped as the form shows and hides, and released when the
    /// handle is destroyed; each tick refreshes the model's online state.
    /// </summary>
    System.Windows.Forms.Timer _updateTimer;
    /// <summary>
    /// Identity that scanned devices are checked against in DeviceCallback; when null, every device
    /// counts as matching.
    /// </summary>
    IDeviceIdentification _devidToMatch;
    System.ComponentModel.IContainer components;
    private System.Windows.Forms.ImageList _networkImageList;
    private System.Windows.Forms.Button _deletePathButton;
    /// <summary>
    /// Set by Initialize but cleared by Init if adding or scanning the given gateway throws; it
    /// also gates the Delete key, double-click acceptance and FinishResolveOperation on teardown.
    /// </summary>
    bool _bIsSimpleComMode;
    /// <summary>
    /// When true, devices that fail the identity check are left out entirely; when false they are
    /// added but marked as dummy, so they cannot be accepted.
    /// </summary>
    bool _bFilterByTargetID;
    private System.Windows.Forms.Button _btnWink;

    public SelectOnlineDeviceDialog(IDeviceIdentification devidToMatch, IGateway gwToUse, bool bIsSimpleComMode)
    {
      // Takes the target ID filter from OptionsHelper; the other constructor takes it explicitly.
      Initialize(devidToMatch, gwToUse, bIsSimpleComMode, OptionsHelper.FilterByTargetID);
    }

    public SelectOnlineDeviceDialog(IDeviceIdentification devidToMatch, IGateway gwToUse, bool bIsSimpleComMode, bool bFilterByTargetID)
    {
      Initialize(devidToMatch, gwToUse, bIsSimpleComMode, bFilterByTargetID);
    }

    /// <summary>
    /// The fields must be set before Init runs, because Init reads _bIsSimpleComMode and _gwToUse
    /// to decide whether to add and scan the gateway.
    /// </summary>
    internal void Initialize(IDeviceIdentification devidToMatch, IGateway gwToUse, bool bIsSimpleComMode, bool bFilterByTargetID)
    {
      _devidToMatch = devidToMatch;
      _bIsSimpleComMode = bIsSimpleComMode;
      _bFilterByTargetID = bFilterByTargetID;
      _gwToUse = gwToUse;
      Init();
    }

    /// <summary>
    /// Leaves every option field at its default, so Init takes the non-simple path and no identity
    /// filter applies.
    /// </summary>
    public SelectOnlineDeviceDialog()
    {
      Init();
    }

    void Init()
    {
      // Must run first, since the image list and the tree view used below are created here.
      InitializeComponent();

      _networkModel = new NetworkModel(_networkImageList, -1, -1);
      // BeginUpdate and EndUpdate bracket the model changes made in the branches below.
      _networkPathTreeTableView.BeginUpdate();
      _networkPathTreeTableView.Model = _networkModel;

      if (_bIsSimpleComMode)
      {
        try
        {
          // The gateway has to be in the model and selected first, because TriggerNetworkScan
          // scans whatever node is selected.
          GatewayNetworkNode gwNode = _networkModel.AddGateway(_gwToUse);
          SelectedNetworkNode = gwNode;
          // Trigger Scan automatically
          TriggerNetworkScan(true);
          // Adapt Labels and button visibility
          _scanNetworkButton.Location = _addGatewayButton.Location;
          // The scan button takes the gateway button's slot and wink takes the device button's
          // slot; wink stays disabled until a device is selected.
          _addDeviceButton.Visible = false;
          _addGatewayButton.Visible = false;
          _deletePathButton.Visible = false;
          _btnWink.Visible = true;
          _btnWink.Enabled = false;
          _btnWink.Location = _addDeviceButton.Location;
        }
        catch (Exception)
        {
          // Reached only from AddGateway, the selection or the scan call, which all run before the
          // buttons are changed, so the other buttons keep their designed visibility and only wink
          // is hidden.
          _networkModel.Rebuild();
          _bIsSimpleComMode = false;
          _btnWink.Visible = false;
        }
      }
      else
      {
        _networkModel.Rebuild();
      }

      _networkPathTreeTableView.EndUpdate();

      // Giving the timer the components container means it is disposed along with the form in
      // Dispose.
      _updateTimer = new System.Windows.Forms.Timer(components);
      _updateTimer.Tick += new System.EventHandler(_updateTimer_Tick);

      // Selects the first row if there is one, so a fresh dialog never starts without a selection.
      if (_networkPathTreeTableView.GetNodeCount(true) > 0)
        _networkPathTreeTableView.GetNodeAtRow(0).Selected = true;
      // Added after the first row is selected, so that initial selection reaches only the handler
      // wired in InitializeComponent.
      _networkPathTreeTableView.SelectionChanged += new System.EventHandler(OnTreeTableViewSelectionChanged);
    }

    /// <summary>
    /// This and the four properties below are set only in _okButton_Click; before that, or after
    /// Cancel, they hold null or Guid.Empty.
    /// </summary>
    public string GetSelectedGateway
    {
      get { return _stGateway; }
    }

    public System.Guid GetSelectedGatewayGuid
    {
      get
      {
        return _guidGateway;
      }
    }

    public IDeviceAddress GetSelectedDeviceAddress
    {
      get { return _address; }
    }

    public IDeviceIdentification GetSelectedDeviceIdent
    {
      get { return _deviceIdent; }
    }

    public ITargetDescription2 GetSelectedTargetDesc
    {
      get { return _targetDesc; }
    }

    /// <summary>
    /// On OK the form's gateway node is selected, which raises SelectionChanged and refreshes the
    /// buttons and the property pane.
    /// </summary>
    private void _addGatewayButton_Click(object sender, System.EventArgs e)
    {
      GatewayForm gwForm = new GatewayForm();
      gwForm.Initialize(_networkModel, null);

      if (gwForm.ShowDialog(this) == DialogResult.OK)
      {
        SelectedNetworkNode = gwForm.GatewayNetworkNode;
      }
    }

    /// <summary>
    /// AddDeviceForm gets the model and the current selection; the tracking mode it returns decides
    /// whether the device is added by name or by system address.
    /// </summary>
    private void _addDeviceButton_Click(object sender, System.EventArgs e)
    {
      AddDeviceForm addDeviceForm = new AddDeviceForm((CommunicationPage)null);
      addDeviceForm.Initialize(_networkModel, SelectedNetworkNode);

      if (addDeviceForm.ShowDialog(this) == DialogResult.OK)
      {
        try
        {
          if (addDeviceForm.TrackingMode == DeviceTrackingMode.NAME_TRACKING)
          {
            AddDeviceByName(addDeviceForm.DeviceName);
          }
          else if (addDeviceForm.TrackingMode == DeviceTrackingMode.SYSTEM_TRACKING)
          {
            AddDeviceBySystemAddress(addDeviceForm.SystemAddress);
          }
          // The new device is now selected, so TriggerNetworkScan first test-connects it and then
          // scans its gateway, reporting errors because bSilent is false.
          UpdateControlStates();
          TriggerNetworkScan(false);
        }
        catch (Exception ex)
        {
          // Any failure while adding, refreshing or scanning is shown as a message, and the dialog
          // stays open.
          APEnvironment.MessageService.Error(ex.Message, "Error_AddDeviceFailed");
        }
      }
    }

    /// <summary>
    /// Finds the gateway for the selection, which is either the selection itself or its gateway
    /// ancestor. It then adds a device with an unresolved address that carries only the name and
    /// selects the new node. Does nothing when no gateway is found.
    /// </summary>
    private void AddDeviceByName(string stName)
    {
      GatewayNetworkNode gw = null;
      Debug.Assert(SelectedNetworkNode != null);
      if (SelectedNetworkNode is GatewayNetworkNode)
      {
        gw = (GatewayNetworkNode)SelectedNetworkNode;
      }
      else
      {
        gw = NetworkModelHelper.GetGatewayNode(SelectedNetworkNode);
      }

      if (gw != null)
      {
        IDeviceAddress devAddr = gw.Gateway.Driver.CreateDeviceAddress(AddressMode.UNRESOLVED_ADDRESS);
        IDeviceAddress gwAddr = gw.Gateway.Driver.CreateDeviceAddress();
        ITargetDescription tg = APEnvironment.OnlineMgr.CreateTargetDescription(devAddr, gwAddr, stName);
        SelectedNetworkNode = _networkModel.AddDevice(gw, tg);
      }
    }

    /// <summary>
    /// Connects to the device to read its node name from configuration, falling back to
    /// Strings.NewDevice if the name is absent. If connecting fails, the device is still added with
    /// that default name after an error message.
    /// </summary>
    private void AddDeviceBySystemAddress(string stSystemAddress)
    {
      GatewayNetworkNode gw = null;
      Debug.Assert(SelectedNetworkNode != null);
      if (SelectedNetworkNode is GatewayNetworkNode)
      {
        gw = (GatewayNetworkNode)SelectedNetworkNode;
      }
      else
      {
        gw = NetworkModelHelper.GetGatewayNode(SelectedNetworkNode);
      }

      if (gw != null)
      {
        IDeviceAddress devAddr = gw.Gateway.Driver.CreateDeviceAddress(stSystemAddress);
        IOnlineDevice5 dev = (IOnlineDevice5)APEnvironment.OnlineMgr.CreateOnlineDevice(gw.Name, devAddr);

        // An invalid address stops here with a message and adds nothing; this return comes before
        // the try, so the finally block does not run.
        if (!DeviceAddressHandler.CheckIfValidAddressForConnection(devAddr))
        {
          APEnvironment.MessageService.Error(Strings.InvalidAddressSpecification, "Error_InvalidAddressSpecification");
          return;
        }
        // try connect and get correct infos
        try
        {
          // The cursor is reset here on success and in the catch when Connect throws.
          this.Cursor = Cursors.WaitCursor;
          dev.Connect();
          this.Cursor = Cursors.Default;
          string nodeName = ConfigHelper.ReadConfigString(dev, "SysTarget", "NodeName");
          if (nodeName == null)
          {
            nodeName = Strings.NewDevice;
          }
          IDeviceAddress gwAddr = gw.Gateway.Driver.CreateDeviceAddress();
          ITargetDescription tg = APEnvironment.OnlineMgr.CreateTargetDescription(devAddr, gwAddr, nodeName);
          // A null result from AddDevice is followed by a lookup of the existing node by gateway
          // GUID and the typed address string, and that node is selected instead.
          DeviceNetworkNode node = _networkModel.AddDevice(gw, tg);
          if (node == null)
          {
            node = _networkModel.FindDevice(gw.Gateway.GatewayGuid, stSystemAddress);
          }
          SelectedNetworkNode = node;
        }
        catch
        {
          this.Cursor = Cursors.Default;
          APEnvironment.MessageService.Error(Strings.NoConnection, "Error_NoConnection");
          IDeviceAddress gwAddr = gw.Gateway.Driver.CreateDeviceAddress();
          ITargetDescription tg = APEnvironment.OnlineMgr.CreateTargetDescription(devAddr, gwAddr, Strings.NewDevice);
          SelectedNetworkNode = _networkModel.AddDevice(gw, tg);
        }
        finally
        {
          // Disconnects only when the connection was actually made.
          if (dev != null)
          {
            if (dev.IsConnected)
            {
              dev.Disconnect();
            }
          }
        }
      }
    }

    private void _scanNetworkButton_Click(object sender, System.EventArgs e)
    {
      TriggerNetworkScan(false);
    }

    private void OnTreeTableViewSelectionChanged(object sender, EventArgs e)
    {
      UpdateControlStates();
    }

    /// <summary>
    /// Finds the gateway for the selection and starts a scan on it. A selected device is first
    /// test-connected, and the scan is abandoned if that fails. bSilent mutes only the
    /// scan-already-running error; the other errors are always shown.
    /// </summary>
    private void TriggerNetworkScan(bool bSilent)
    {
      NetworkNode node = SelectedNetworkNode;
      GatewayNetworkNode gwNode = null;

      if (node is GatewayNetworkNode)
      {
        gwNode = (GatewayNetworkNode)node;
      }
      else
      {
        // Walks up the parents until a gateway is found. Each node in between is cast to
        // DeviceNetworkNode. For example, a device under a device under a gateway takes two
        // passes: the first moves to the parent device, the second finds the gateway.
        while (gwNode == null)
        {
          if (typeof(GatewayNetworkNode).IsAssignableFrom(node.Parent.GetType()))
          {
            gwNode = (GatewayNetworkNode)node.Parent;
          }
          else
          {
            node = (DeviceNetworkNode)node.Parent;
          }
        }

        // Check connection to device (compare with loading a project) 
        if (ConnectToCheckDevice(gwNode, (DeviceNetworkNode)SelectedNetworkNode) == false)
          return;
      }

      try
      {
        // A scan already running on this gateway is left alone; UpdateControlStates also disables
        // the scan button in that case.
        if (gwNode != null && !gwNode.NetworkScanInProgress)
        {
          _networkModel.ClearGatewayCache(gwNode);

          // Cache is now empty, make sure it gets reloaded while scanning
          _networkPathTreeTableView.GetViewNode(gwNode).Selected = true;

          // The gateway node is passed as the async state so ScanComplete can recover it, and
          // DeviceCallback receives each device the scan reports.
          IAsyncResult result = gwNode.BeginNetworkScan(new DeviceCallbackHandler(DeviceCallback), new AsyncCallback(ScanComplete), gwNode);
          if (result.CompletedSynchronously)
          {
            // It's a gateway that doesn't support async
            gwNode.EndNetworkScan(result);
          }
          else
          {
            // Notifies the view that the gateway row changed so it redraws that row while the scan
            // runs.
            _networkModel.RaiseChanged(new TreeTableModelEventArgs(gwNode.Parent, gwNode.Parent.GetIndex(gwNode), gwNode));
          }

          UpdateControlStates();
        }
      }
      catch (GWNumRequestsException)
      {
        if (!bSilent)
        {
          APEnvironment.MessageService.Error(Strings.ErrorScanAlreadyInProgress, "Error_ErrorScanAlreadyInProgress");
        }
      }
      catch (GWNotConnectedException)
      {
        APEnvironment.MessageService.Error(Strings.Error_ScanCheckGwSettings, "Error_ScanCheckGwSettings");
      }
      catch (Exception e)
      {
        // A message containing this code, matched case-insensitively, gets the gateway settings
        // message; any other error shows the full exception text.
        if (!string.IsNullOrWhiteSpace(e.Message) && e.Message.ToLowerInvariant().Contains("0x1c8"))
        {
          // for Case 394 989: error code 0x1c8 is specific for missing license, maybe trigger several messages in case of several devices are tried to scan
          APEnvironment.MessageService.Error(Strings.Error_ScanCheckGwSettings, "Error_ScanCheckGwSettings");
        }
        else
        {
          APEnvironment.MessageService.Error(e.ToString(), "Error_NetworkScanFailed");
        }
      }
    }

    /// <summary>
    /// Returns false with no message when the address in use is not valid for a connection. Returns
    /// false with a communication error when Connect throws. Otherwise it returns true, even if
    /// Connect returns without the device being connected.
    /// </summary>
    private bool ConnectToCheckDevice(GatewayNetworkNode gwNode, DeviceNetworkNode node)
    {
      bool bDeviceOk = true;

      IOnlineDevice5 dev = (IOnlineDevice5)APEnvironment.OnlineMgr.CreateOnlineDevice(gwNode.Name, node.DeviceAddress);
      if (!DeviceAddressHandler.CheckIfValidAddressForConnection(dev.GetDeviceAddressInUse()))
      {
        return false;
      }
      if (dev != null)
      {
        try
        {
          // Cancel and the add buttons are disabled during the blocking connect and re-enabled in
          // finally, whatever state they were in before.
          this.Cursor = Cursors.WaitCursor;
          this._cancelButton.Enabled = false;
          this._addGatewayButton.Enabled = false;
          this._addDeviceButton.Enabled = false;
          dev.Connect();
          if (dev.IsConnected)
          {
            bDeviceOk = true;
            dev.Disconnect();
          }
        }
        catch
        {
          APEnvironment.MessageService.Error(Strings.CommunicationError, "Error_CommunicationError");
          bDeviceOk = false;
        }
        finally
        {
          this.Cursor = Cursors.Default;
          this._cancelButton.Enabled = true;
          this._addGatewayButton.Enabled = true;
          this._addDeviceButton.Enabled = true;
        }
      }
      return bDeviceOk;
    }

    /// <summary>
    /// The getter maps the first selected view row back to its model node, or returns null;
    /// MultiSelect is off, so at most one row is selected. The setter ignores null; otherwise it
    /// scrolls the row into view and selects it, which raises SelectionChanged.
    /// </summary>
    NetworkNode SelectedNetworkNode
    {
      get
      {
        if ( _networkPathTreeTableView.SelectedNodes.Count > 0)
        {
          return (NetworkNode)_networkPathTreeTableView.GetModelNode(_networkPathTreeTableView.SelectedNodes[0]);
        }
        else
        {
          return null;
        }
      }
      set
      {
        if (value != null)
        {
          TreeTableViewNode node =  _networkPathTreeTableView.GetViewNode(value);
          node.EnsureVisible(0);
          node.Selected = true;
        }
      }
    }

    /// <summary>
    /// Rebuilds the property pane and all button states from the current selection. It is called on
    /// selection changes, after loading, after adding a device and when a scan starts or completes.
    /// </summary>
    void UpdateControlStates()
    {
      NetworkNode node = SelectedNetworkNode;

      _networkPathRichTextBox.Clear();
      _deletePathButton.Enabled = node != null;
      _addDeviceButton.Enabled = node != null;
      _btnWink.Enabled = node != null && node is DeviceNetworkNode;

      if (node != null)
      {
        using(Font fontBold = new Font(this.Font, FontStyle.Bold))
        {
          // The name and address entries are written first, each as a bold heading followed by its
          // value, and then removed from the table. The remaining entries follow in the sorted key
          // order. For example, a table with the address, the name and a key Type prints the name,
          // then the address, then Type.
          SortedDictionary<string, string> properties = new SortedDictionary<string, string>();
          node.FillPropertyTable(properties);

          if (properties.ContainsKey(Strings.PropertyNodeName))
          {
            _networkPathRichTextBox.SelectionFont = fontBold;
            _networkPathRichTextBox.SelectedText = Strings.PropertyNodeName + ":\n";
            _networkPathRichTextBox.SelectionFont = this.Font;
            _networkPathRichTextBox.SelectedText = properties[Strings.PropertyNodeName] + "\n\n";
            properties.Remove(Strings.PropertyNodeName);
          }

          if (properties.ContainsKey(Strings.PropertyAddress))
          {
            _networkPathRichTextBox.SelectionFont = fontBold;
            _networkPathRichTextBox.SelectedText = Strings.PropertyAddress + ":\n";
            _networkPathRichTextBox.SelectionFont = this.Font;
            _networkPathRichTextBox.SelectedText = properties[Strings.PropertyAddress] + "\n\n";
            properties.Remove(Strings.PropertyAddress);
          }

          foreach (KeyValuePair<string, string> prop in properties)
          {
            _networkPathRichTextBox.SelectionFont = fontBold;
            _networkPathRichTextBox.SelectedText = prop.Key.ToString() + ":\n";
            _networkPathRichTextBox.SelectionFont = this.Font;
            _networkPathRichTextBox.SelectedText = prop.Value.ToString() + "\n\n";
          }
        }
      }

      // Scanning is possible only for a gateway that is not already scanning.
      if (node is GatewayNetworkNode)
      {
        _scanNetworkButton.Enabled = !(node as GatewayNetworkNode).NetworkScanInProgress;
      }
      else
      {
        _scanNetworkButton.Enabled = false;
      }

      // OK is enabled only for a non-dummy device; a dummy device also cannot be deleted, while
      // gateways and real devices can.
      _okButton.Enabled = false;
      if (node is DeviceNetworkNode)
      {
        if (((DeviceNetworkNode)node).IsDummy)
        {
          _deletePathButton.Enabled = false;
        }
        else
        {
          _okButton.Enabled = true;
        }
      }

      // Expands every node on each refresh, including devices added by a scan.
      _networkPathTreeTableView.ExpandAll();
    }

    /// <summary>
    /// Called for each device a scan reports. It returns early once the form is disposed, and it
    /// ignores gateways whose GUID no longer maps to this node. A device that fails the identity
    /// check is dropped when filtering and otherwise added and marked dummy. Exceptions go only to
    /// debug output.
    /// </summary>
    private void DeviceCallback(ITargetDescription devDesc, GatewayNetworkNode gwNode)
    {
      if (this.IsDisposed)
      {
        return;
      }
      
      try
      {
        if (_networkModel.FindGateway(gwNode.Gateway.GatewayGuid) == gwNode)
        {
          bool bDeviceOk = true;

          if (_devidToMatch != null)
          {
            string stReason;
            IDeviceIdentification deviceIdent = new DeviceIdentification(devDesc.Ident.Type, devDesc.Ident.Id, devDesc.Ident.Version);
            bDeviceOk = DeviceCommunicationHelper.CheckDeviceIdent(_devidToMatch, deviceIdent, false, out stReason);
          }

          if (!bDeviceOk && _bFilterByTargetID)
          {
            // Don't show this device
            return;
          }

          DeviceNetworkNode node = _networkModel.AddDevice(gwNode, devDesc);
          // Marking dummy and raising Changed redraws the row; UpdateControlStates then keeps OK
          // disabled for it.
          if (!bDeviceOk && node != null && node.Parent != null)
          {
            node.IsDummy = true;
            _networkModel.RaiseChanged(new TreeTableModelEventArgs(node.Parent,
              node.Parent.GetIndex(node),
              node));
          }

          // Expands the parent when its first child arrives.
          if (node.Parent.ChildCount == 1)
          {
            _networkPathTreeTableView.GetViewNode(node.Parent).Expand();
          }
        }
      }
      catch (System.Exception ex)
      {
        Debug.WriteLine(ex);
      }
    }

    /// <summary>
    /// AsyncState carries the gateway node passed in TriggerNetworkScan. EndNetworkScan runs even
    /// after the form is disposed, but the view is refreshed only while the form is alive. Any
    /// failure, including one from EndNetworkScan, shows the gateway settings message.
    /// </summary>
    private void ScanComplete(IAsyncResult asyncRes)
    {
      try
      {
        GatewayNetworkNode gwNode = asyncRes.AsyncState as GatewayNetworkNode;
        if (gwNode == null)
        {
          Debug.Fail("Unexpected call");
          return;
        }

        gwNode.EndNetworkScan(asyncRes);

        if (!this.IsDisposed)
        {
          _networkModel.RaiseChanged(new TreeTableModelEventArgs(gwNode.Parent,
            gwNode.Parent.GetIndex(gwNode),
            gwNode));

          UpdateControlStates();
        }
      }
      catch
      {
        APEnvironment.MessageService.Error(Strings.Error_ScanCheckGwSettings, "Error_ScanCheckGwSettings");
      }
    }

    private void _networkPathTreeTableView_SelectionChanged(object sender, System.EventArgs e)
    {
      UpdateControlStates();
    }

    /// <summary>
    /// Refreshes the controls once the form loads, so the buttons reflect the selection Init made.
    /// </summary>
    protected override void OnLoad(EventArgs e)
    {
      base.OnLoad(e);

      UpdateControlStates();
    }

    /// <summary>
    /// Keeps the timer running only while the dialog is visible.
    /// </summary>
    protected override void OnVisibleChanged(EventArgs e)
    {
      Debug.Assert(_updateTimer != null);
      if (this.Visible)
      {
        _updateTimer.Start();
      }
      else
      {
        _updateTimer.Stop();
      }

      base.OnVisibleChanged(e);
    }

    /// <summary>
    /// The timer is stopped and detached before the base call. In simple mode with an IGateway3,
    /// the gateway's resolve operation is finished with REMAINING_TIMEOUT_MSEC, and any exception
    /// is swallowed so teardown continues.
    /// </summary>
    protected override void OnHandleDestroyed(EventArgs e)
    {
      _updateTimer.Stop();
      _updateTimer.Tick -= new System.EventHandler(_updateTimer_Tick);
      _updateTimer = null;

      base.OnHandleDestroyed(e);
      try
      {
        if (_bIsSimpleComMode && _gwToUse is IGateway3)
        {
          (_gwToUse as IGateway3).FinishResolveOperation(DeviceCommunicationHelper.REMAINING_TIMEOUT_MSEC, default(PELTELOR.ElreVia.Core.Online.GwClient.AdjustTimeoutUseCase));
        }
      }
      catch { }
    }

    /// <summary>
    /// Checks visibility again, since a tick may still arrive around a hide.
    /// </summary>
    private void _updateTimer_Tick(object sender, EventArgs e)
    {
      if (this.Visible && _networkModel != null)
      {
        _networkModel.UpdateOnlineState();
      }
    }

    /// <summary>
    /// Runs on click; the form then closes with OK through the button's DialogResult. It throws
    /// when the device has no description, and the results are set only when a gateway ancestor is
    /// found.
    /// </summary>
    private void _okButton_Click(object sender, System.EventArgs e)
    {
      DeviceNetworkNode node = SelectedNetworkNode as DeviceNetworkNode;
      Debug.Assert(node != null);
      GatewayNetworkNode gwNode = NetworkModelHelper.GetGatewayNode(node);
      if (node.DeviceDescription == null)
      {
        throw new InvalidOnlineConfigException(Strings.ErrorMissingDeviceDescriptionInfo);
      }

      if (gwNode != null)
      {
        _guidGateway = gwNode.Gateway.GatewayGuid;
        _stGateway = gwNode.Name;
        _address = node.DeviceAddress;
        if (_address is IDeviceAddress2 && string.IsNullOrEmpty(((IDeviceAddress2)_address).VolatileNodeName))
        {
          // Needed for Case 301572 (PLC Logic still requires volatile information on device)
          ((IDeviceAddress2)_address).VolatileNodeName = node.Name;
        }
        // _deviceIdent stays null when the description has no Ident.
        _targetDesc = node.DeviceDescription;
        if (node.DeviceDescription.Ident != null)
        {
          _deviceIdent = new DeviceIdentification(node.DeviceDescription.Ident.Type, node.DeviceDescription.Ident.Id, node.DeviceDescription.Ident.Version);
        }
      }
    }

    private void _deletePathButton_Click(object sender, System.EventArgs e)
    {
      DeleteSelectedDevice();
    }

    private void _networkPathTreeTableView_KeyUp(object sender, System.Windows.Forms.KeyEventArgs e)
    {
      if (e.KeyCode == Keys.Delete && !_bIsSimpleComMode)
      {
        DeleteSelectedDevice();
      }
    }

    /// <summary>
    /// Removes the selected gateway or device from the model and ignores any other node type. It is
    /// reached from the delete button, or from the Delete key outside simple mode.
    /// </summary>
    private void DeleteSelectedDevice()
    {
      NetworkNode selectedNode = SelectedNetworkNode;
      Debug.Assert(selectedNode != null);

      if (selectedNode is GatewayNetworkNode)
      {
        _networkModel.RemoveGateway((GatewayNetworkNode)selectedNode);
      }
      else if (selectedNode is DeviceNetworkNode)
      {
        _networkModel.RemoveDevice((DeviceNetworkNode)selectedNode);
      }
    }

    /// <summary>
    /// Double-clicking a gateway rescans it. In simple mode, double-clicking a device that OK
    /// accepts runs the OK handler and closes the form with OK, like pressing OK. All exceptions
    /// are swallowed.
    /// </summary>
    private void _networkPathTreeTableView_DoubleClick(object sender, System.EventArgs e)
    {
      int index = -1;

      try
      {
        TreeTableViewNode ttvNode = _networkPathTreeTableView.GetFocusedNode(out index);
        if (ttvNode != null)
        {
          ITreeTableNode ttNode = _networkPathTreeTableView.GetModelNode(ttvNode);
          if (ttNode is GatewayNetworkNode)
          {
            TriggerNetworkScan(false);
          }
          else if (ttNode is DeviceNetworkNode && _bIsSimpleComMode && _okButton.Enabled)
          {
            _okButton_Click(sender, e);
            this.DialogResult = DialogResult.OK;
            this.Close();
          }
        }
      }
      catch { }
    }

    /// <summary>
    /// Uses _gwToUse when it was given, otherwise the selected device's gateway. It creates an
    /// online device, sets the identification from the description when one exists, connects
    /// through a shared connection keyed by a new object and sends a wink. The same key is used to
    /// disconnect in finally.
    /// </summary>
    private void _btnWink_Click(object sender, EventArgs e)
    {

      if (SelectedNetworkNode != null && SelectedNetworkNode is DeviceNetworkNode)
      {
        IGateway gwToUse = _gwToUse;
        if (gwToUse == null)
        {
          GatewayNetworkNode gw = NetworkModelHelper.GetGatewayNode(SelectedNetworkNode);
          if (gw == null || gw.Gateway == null)
          {
            return;     // !!!!!!!! we should not be here !!!!!!
          }
          gwToUse = gw.Gateway;
        }
        DeviceNetworkNode node = SelectedNetworkNode as DeviceNetworkNode;
        IOnlineDevice17 dev = null;
        object objconn = new object(); // we need a sharedconnection to be able to debug an application that is set to download and debug project
        try
        {

          dev = APEnvironment.OnlineMgr.CreateOnlineDevice(gwToUse.Name, node.DeviceAddress) as IOnlineDevice17;
          if (dev != null)
          {
            if (node != null && node.DeviceDescription != null && node.DeviceDescription.Ident != null)
            {
              DeviceIdentification ident = new DeviceIdentification(node.DeviceDescription.Ident.Type, node.DeviceDescription.Ident.Id, node.DeviceDescription.Ident.Version);
              ((IOnlineDevice3)dev).SetDeviceIdentification(ident);
            }
            ((IOnlineDevice3)dev).SharedConnect(objconn);
            dev.Wink();
          }
        }
        catch (Exception ex)
        {
          // A login failure flagged ShouldBeHandledSilently produces no message; every other
          // failure is shown.
          if (!(ex is InteractiveLoginFailedException) || !((InteractiveLoginFailedException)ex).ShouldBeHandledSilently)
          {
            APEnvironment.MessageService.Error(ex.Message, "SelectOnlineDeviceDialog_WinkFailed");
          }
        }
        finally
        {
          if (dev != null && dev.IsConnected)
          {
            ((IOnlineDevice3)dev).SharedDisconnect(objconn);
          }

        }
      }
    }

    /// <summary>
    /// Disposing components also disposes the image list and the update timer, since both were
    /// created in that container.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
      if (disposing && (components != null))
      {
        components.Dispose();
      }
      base.Dispose(disposing);
    }

    #region Windows Form Designer generated code
    /// <summary>
    /// Required method for Designer support - do not modify
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent()
    {
      this.components = new System.ComponentModel.Container();
      System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SelectOnlineDeviceDialog));
      this._cancelButton = new System.Windows.Forms.Button();
      this._okButton = new System.Windows.Forms.Button();
      this._divider = new System.Windows.Forms.Label();
      this._scanNetworkButton = new System.Windows.Forms.Button();
      this._addDeviceButton = new System.Windows.Forms.Button();
      this._addGatewayButton = new System.Windows.Forms.Button();
      this.label1 = new System.Windows.Forms.Label();
      this.panel1 = new System.Windows.Forms.Panel();
      this._networkPathTreeTableView = new PELTELOR.ElreVia.Controls.Controls.TreeTableView();
      this.splitter1 = new System.Windows.Forms.Splitter();
      this._networkPathRichTextBox = new System.Windows.Forms.RichTextBox();
      this._networkImageList = new System.Windows.Forms.ImageList(this.components);
      this._deletePathButton = new System.Windows.Forms.Button();
      this._btnWink = new System.Windows.Forms.Button();
      this.panel1.SuspendLayout();
      this.SuspendLayout();
      // 
      // _cancelButton
      // 
      resources.ApplyResources(this._cancelButton, "_cancelButton");
      this._cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
      this._cancelButton.Name = "_cancelButton";
      this._cancelButton.UseVisualStyleBackColor = true;
      // 
      // _okButton
      // 
      resources.ApplyResources(this._okButton, "_okButton");
      this._okButton.DialogResult = System.Windows.Forms.DialogResult.OK;
      this._okButton.Name = "_okButton";
      this._okButton.UseVisualStyleBackColor = true;
      this._okButton.Click += new System.EventHandler(this._okButton_Click);
      // 
      // _divider
      // 
      resources.ApplyResources(this._divider, "_divider");
      this._divider.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
      this._divider.Name = "_divider";
      // 
      // _scanNetworkButton
      // 
      resources.ApplyResources(this._scanNetworkButton, "_scanNetworkButton");
      this._scanNetworkButton.Name = "_scanNetworkButton";
      this._scanNetworkButton.Click += new System.EventHandler(this._scanNetworkButton_Click);
      // 
      // _addDeviceButton
      // 
      resources.ApplyResources(this._addDeviceButton, "_addDeviceButton");
      this._addDeviceButton.Name = "_addDeviceButton";
      this._addDeviceButton.Click += new System.EventHandler(this._addDeviceButton_Click);
      // 
      // _addGatewayButton
      // 
      resources.ApplyResources(this._addGatewayButton, "_addGatewayButton");
      this._addGatewayButton.Name = "_addGatewayButton";
      this._addGatewayButton.Click += new System.EventHandler(this._addGatewayButton_Click);
      // 
      // label1
      // 
      resources.ApplyResources(this.label1, "label1");
      this.label1.Name = "label1";
      // 
      // panel1
      // 
      resources.ApplyResources(this.panel1, "panel1");
      this.panel1.Controls.Add(this._networkPathTreeTableView);
      this.panel1.Controls.Add(this.splitter1);
      this.panel1.Controls.Add(this._networkPathRichTextBox);
      this.panel1.Name = "panel1";
      // 
      // _networkPathTreeTableView
      // 
      this._networkPathTreeTableView.AllowColumnReorder = false;
      this._networkPathTreeTableView.AutoRestoreSelection = false;
      this._networkPathTreeTableView.BackColor = System.Drawing.SystemColors.Window;
      this._networkPathTreeTableView.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
      resources.ApplyResources(this._networkPathTreeTableView, "_networkPathTreeTableView");
      this._networkPathTreeTableView.DoNotShrinkColumnsAutomatically = false;
      this._networkPathTreeTableView.ForceFocusOnClick = false;
      this._networkPathTreeTableView.GridLines = false;
      this._networkPathTreeTableView.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.None;
      this._networkPathTreeTableView.HideSelection = false;
      this._networkPathTreeTableView.ImmediateEdit = false;
      this._networkPathTreeTableView.Indent = 20;
      this._networkPathTreeTableView.KeepColumnWidthsAdjusted = true;
      this._networkPathTreeTableView.Model = null;
      this._networkPathTreeTableView.MultiSelect = false;
      this._networkPathTreeTableView.Name = "_networkPathTreeTableView";
      this._networkPathTreeTableView.NoSearchStrings = false;
      this._networkPathTreeTableView.OpenEditOnDblClk = false;
      this._networkPathTreeTableView.ReadOnly = false;
      this._networkPathTreeTableView.Scrollable = true;
      this._networkPathTreeTableView.ShowLines = true;
      this._networkPathTreeTableView.ShowPlusMinus = true;
      this._networkPathTreeTableView.ShowRootLines = true;
      this._networkPathTreeTableView.ToggleOnDblClk = false;
      this._networkPathTreeTableView.SelectionChanged += new System.EventHandler(this._networkPathTreeTableView_SelectionChanged);
      this._networkPathTreeTableView.DoubleClick += new System.EventHandler(this._networkPathTreeTableView_DoubleClick);
      this._networkPathTreeTableView.KeyUp += new System.Windows.Forms.KeyEventHandler(this._networkPathTreeTableView_KeyUp);
      // 
      // splitter1
      // 
      resources.ApplyResources(this.splitter1, "splitter1");
      this.splitter1.Name = "splitter1";
      this.splitter1.TabStop = false;
      // 
      // _networkPathRichTextBox
      // 
      resources.ApplyResources(this._networkPathRichTextBox, "_networkPathRichTextBox");
      this._networkPathRichTextBox.Name = "_networkPathRichTextBox";
      this._networkPathRichTextBox.ReadOnly = true;
      // 
      // _networkImageList
      // 
      this._networkImageList.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("_networkImageList.ImageStream")));
      this._networkImageList.TransparentColor = System.Drawing.Color.Transparent;
      this._networkImageList.Images.SetKeyName(0, "DeviceCorrectTarget.bmp");
      this._networkImageList.Images.SetKeyName(1, "DeviceWrongTarget.bmp");
      this._networkImageList.Images.SetKeyName(2, "Router.bmp");
      this._networkImageList.Images.SetKeyName(3, "");
      this._networkImageList.Images.SetKeyName(4, "");
      this._networkImageList.Images.SetKeyName(5, "");
      // 
      // _deletePathButton
      // 
      resources.ApplyResources(this._deletePathButton, "_deletePathButton");
      this._deletePathButton.Name = "_deletePathButton";
      this._deletePathButton.Click += new System.EventHandler(this._deletePathButton_Click);
      // 
      // _btnWink
      // 
      resources.ApplyResources(this._btnWink, "_btnWink");
      this._btnWink.Name = "_btnWink";
      this._btnWink.UseVisualStyleBackColor = true;
      this._btnWink.Click += new System.EventHandler(this._btnWink_Click);
      // 
      // SelectOnlineDeviceDialog
      // 
      this.AcceptButton = this._okButton;
      resources.ApplyResources(this, "$this");
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.CancelButton = this._cancelButton;
      this.Controls.Add(this._btnWink);
      this.Controls.Add(this._deletePathButton);
      this.Controls.Add(this._scanNetworkButton);
      this.Controls.Add(this._addDeviceButton);
      this.Controls.Add(this._addGatewayButton);
      this.Controls.Add(this.panel1);
      this.Controls.Add(this._divider);
      this.Controls.Add(this._okButton);
      this.Controls.Add(this._cancelButton);
      this.Controls.Add(this.label1);
      this.MaximizeBox = false;
      this.MinimizeBox = false;
      this.Name = "SelectOnlineDeviceDialog";
      this.ShowIcon = false;
      this.ShowInTaskbar = false;
      this.panel1.ResumeLayout(false);
      this.ResumeLayout(false);
      this.PerformLayout();
    }
    #endregion
  }
}
