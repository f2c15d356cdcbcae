/*
 * Shows a modal Windows Forms dialog that reads a gateway's router configuration through a
 * GatewayController and lists it in a TreeTableView. Main-net rows sit at the root, with their
 * setting rows and then their sub-net rows below them; a MaxRouters setting row can sit at the
 * top. The user can add, edit, delete and reorder rows, and each change is applied both to _model
 * and to the controller's router instances and drivers. The changes are written back only when OK
 * or Enter triggers SaveOnlineConfig. Initialize must run before the window handle exists, because
 * OnHandleCreated loads the configuration with the gateway, address and port that Initialize
 * stores. The static Helper.GatewayController, Helper.GatewayConfigForm and
 * ConfigNodeEditor.IsInEditOperation are the state this form shares with the node editor and with
 * the add commands.
 */
using PELTELOR.ElreVia.Controls.Collections;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Devices;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.Utilities;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Net;
using System.Text;
using System.Windows.Forms;

namespace PELTELOR.ElreVia.DeviceCommunicationEditor.GatewayConfig
{
    [AssociatedOnlineHelpTopic("elrevia.chm::/_cds_edt_device_communication_settings.htm")]
    [AssociatedOnlineHelpTopic("elrevia.chm::/Communication_Settings.htm")]
    public class GatewayConfigFormEx : Form
    {
        #region Fields
        /// <summary>
        /// One-shot timer used by ShowDialogAsyncronously; its Tag carries the owner window, and
        /// the field is null whenever no deferred show is pending.
        /// </summary>
        private Timer _timer = null;
        /// <summary>
        /// Holds the router, the router instances and the drivers read from the gateway. Add,
        /// delete and move change it in memory, and SaveOnlineConfig writes it back through Save.
        /// </summary>
        GatewayController _controller = new GatewayController();
        /// <summary>
        /// Tree model behind _treeTableView. The children of its Sentinel are the root rows: main
        /// nets, router setting rows and placeholder rows being edited.
        /// </summary>
        GatewayConfigModel _model = new GatewayConfigModel();
        /// <summary>
        /// Maps each interface type to a driver object created by LoadInterfaceDrivers. It is used
        /// as the catalogue of settings a type offers when no live driver matches a row's Guid.
        /// </summary>
        LDictionary<GatewayConfigInterfaceType, IGatewayConfigInterface> _ldictInterfaceIDsToName = new LDictionary<GatewayConfigInterfaceType, IGatewayConfigInterface>();
        /// <summary>
        /// UniqueInstanceObjectGuid values of the expanded rows, filled by StoreExpandedNodes just
        /// before a move and read back by RestoreExpandedNodes right after it.
        /// </summary>
        LList<Guid> _storedExpandedNodeGuids = new LList<Guid>();
        /// <summary>
        /// Raised while a context menu from a right click or the Add button is on screen, so a
        /// second request cannot open another menu before DisplayContextMenu returns.
        /// </summary>
        bool _bSuppressStandardCommands = false;

        /// <summary>
        /// If true the AddChildren event is called twice on an empty node
        /// </summary>
        bool _bIsInAddChildren = false;

        /// <summary>
        /// Port to contact the gateway over the net (UDP)
        /// </summary>
        ushort _usConfigPort = 11743;

        /// <summary>
        /// Current TCPIP address
        /// </summary>
        System.Net.IPAddress _ipaddress = null;

        /// <summary>
        /// Gateway handle
        /// </summary>
        IGateway _gateway = null;

        /// <summary>
        /// MemShmDrv Cons
        /// </summary>
        int _nNumShmMemDrivers = 0;

        /// <summary>
        /// Designer component container; it is disposed in Dispose together with the form.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        /// <summary>
        /// Two-column tree table: the interface/name column and the setting column, addressed
        /// through Helper.COLUMN_INTERFACE and Helper.COLUMN_SETTING.
        /// </summary>
        private TreeTableView _treeTableView;
        /// <summary>
        /// Info area that shows the documentation of the selected row, load progress or the load
        /// error text.
        /// </summary>
        private Label _noteLabel;
        private Button _okButton;
        private Button _cancelButton;
        private Button _btnMoveUp;
        private Button _btnMoveDown;
        private Button _btnDelete;
        private Button _btnAdd;

        #endregion Fields

        #region C'tor

        /// <summary>
        /// Constructor
        /// </summary>
        public GatewayConfigFormEx()
        {
            // The designer code sets the view to multi-select with no model; Initialize overrides
            // both before the form is shown.
            this.InitializeComponent();
        }
        #endregion C'tor

        #region public interface

        /// <summary>
        /// Returns at once and opens the dialog about 200 ms later from the timer tick on the UI
        /// thread. If owner is not an IWin32Window, the as cast in the tick yields null and
        /// ShowDialog gets null as its owner.
        /// </summary>
        public void ShowDialogAsyncronously(Object owner)
        {
            _timer = new Timer();
            _timer.Interval = 200;
            _timer.Tag = owner;
            _timer.Tick += new EventHandler(_timer_Tick);
            _timer.Start();
        }

        private void _timer_Tick(object sender, EventArgs e)
        {
            // The timer is unhooked and stopped before ShowDialog. ShowDialog runs a modal message
            // loop, and a still-running timer would tick inside it and reach this handler again
            // while _timer is not yet null, opening a second dialog.
            if (_timer != null)
            {
                _timer.Tick -= new EventHandler(_timer_Tick);
                _timer.Stop();
                ShowDialog(_timer.Tag as IWin32Window);
                // Reached only after the dialog has closed, because ShowDialog blocks until then;
                // the timer is then disposed and the field cleared.
                _timer.Dispose();
                _timer = null;
            }
        }
        protected override void OnHandleCreated(EventArgs e)
        {
            base.OnHandleCreated(e);

            // The controller is published before loading, so code that reads
            // Helper.GatewayController, such as AfterEditAddDefaultSettings and DeleteNode here,
            // works on this dialog's controller.
            Helper.GatewayController = _controller;

            Cursor.Current = Cursors.WaitCursor;
            // LoadOnlineConfig handles its own load errors by showing error rows. This empty catch
            // covers anything thrown outside that handling, for example in the error branch when
            // _ipaddress is null, so creating the handle and resetting the cursor still complete.
            try
            {
                LoadOnlineConfig();
            }
            catch { } // no exception should go from here
            Cursor.Current = Cursors.Default;
        }

        /// <summary>
        /// Should be called once by the DeviceCommunicationDevice
        /// </summary>
        /// <param name="gateway"></param>
        /// <param name="ipaddress"></param>
        public void Initialize(IGateway gateway, IPAddress ipaddress, ushort usConfigPort)
        {
            // These three values are read on every GatewayController.GetOnlineGateway call in
            // LoadOnlineConfig and SaveOnlineConfig.
            _gateway = gateway;
            _usConfigPort = usConfigPort;
            _ipaddress = ipaddress;

            // With nothing selected only Add is usable; this matches the no-selection branch of
            // UpdateControlStates.
            _btnMoveDown.Enabled = false;
            _btnMoveUp.Enabled = false;
            _btnDelete.Enabled = false;
            _btnAdd.Enabled = true;

            // The model is attached here rather than in the designer code. MultiSelect is turned
            // off because the key, button and delete handlers act only when exactly one row is
            // selected.
            _treeTableView.Model = _model;
            _treeTableView.KeepColumnWidthsAdjusted = true;
            _treeTableView.SelectionChanged += new EventHandler(_treeTableView_SelectionChanged);
            _treeTableView.MultiSelect = false;
            _treeTableView.ShowLines = false;
            _treeTableView.ShowRootLines = true;
            _treeTableView.OpenEditOnDblClk = true;
            _treeTableView.DistributeColumnWidths(new int[] { 40, 60 });
            // BeforeEdit has an empty handler. AfterEditAccepted turns a finished edit into
            // drivers and default settings, and AfterEditCancelled drops unfinished placeholder
            // rows.
            _treeTableView.BeforeEdit += new TreeTableViewEditEventHandler(_treeTableView_BeforeEdit);
            _treeTableView.AfterEditAccepted += new TreeTableViewEditEventHandler(_treeTableView_AfterEditAccepted);
            _treeTableView.AfterEditCancelled += new TreeTableViewEditEventHandler(_treeTableView_AfterEditCancelled);

            // Right click opens the add menu, Space opens a setting editor and Delete removes the
            // row. Enter and Escape never reach these handlers because ProcessCmdKey takes them
            // first.
            _treeTableView.MouseUp += new MouseEventHandler(_treeTableView_MouseUp);
            _treeTableView.KeyUp += new KeyEventHandler(_treeTableView_KeyUp);
            _treeTableView.KeyDown += new KeyEventHandler(_treeTableView_KeyDown);

            // Registers this form for code that goes through Helper.GatewayConfigForm, including
            // IsUnusedSettingAvailable below. OnHandleDestroyed resets it to null.
            Helper.GatewayConfigForm = this;

            // The driver catalogue is built last, after the view is wired. It is needed later by
            // AfterEditAddDefaultSettings, IsUnusedSettingAvailable and DeleteNode.
            LoadInterfaceDrivers();
        }

        /// <summary>
        /// Loads all interface drivers supported
        /// </summary>
        private void LoadInterfaceDrivers()
        {
            // Each factory may return null, and that interface type is then simply left out. A
            // single try wraps all seven blocks, so an exception from any factory call or Add
            // stops the drivers after it from being registered, and the message goes only to debug
            // output.
            try
            {
                {
                    // Each driver sits in its own brace block so the local name cmpDriver can be
                    // reused without clashing.
                    IGatewayConfigInterface cmpDriver = APEnvironment.TryCreateComPortDrv();
                    if (cmpDriver != null)
                        _ldictInterfaceIDsToName.Add(cmpDriver.InterfaceType, cmpDriver);
                }

                {
                    IGatewayConfigInterface cmpDriver = APEnvironment.TryCreateShmDrv();
                    if (cmpDriver != null)
                        _ldictInterfaceIDsToName.Add(cmpDriver.InterfaceType, cmpDriver);
                }

                {
                    IGatewayConfigInterface cmpDriver = APEnvironment.TryCreateUdpDrv();
                    if (cmpDriver != null)
                        _ldictInterfaceIDsToName.Add(cmpDriver.InterfaceType, cmpDriver);
                }

                {
                    IGatewayConfigInterface cmpDriver = APEnvironment.TryCreateTcpDrv();
                    if (cmpDriver != null)
                        _ldictInterfaceIDsToName.Add(cmpDriver.InterfaceType, cmpDriver);
                }

                {
                    IGatewayConfigInterface cmpDriver = APEnvironment.TryCreateCmpRouter();
                    if (cmpDriver != null)
                        _ldictInterfaceIDsToName.Add(cmpDriver.InterfaceType, cmpDriver);
                }

                {
                    IGatewayConfigInterface cmpDriver = APEnvironment.TryCreateUsbDrv();
                    if (cmpDriver != null)
                        _ldictInterfaceIDsToName.Add(cmpDriver.InterfaceType, cmpDriver);
                }

                {
                    IGatewayConfigInterface cmpDriver = APEnvironment.TryCreateCanClient();
                    if (cmpDriver != null)
                        _ldictInterfaceIDsToName.Add(cmpDriver.InterfaceType, cmpDriver);
                }               
            }
            catch (Exception ex)
            {
                System.Diagnostics.Debug.WriteLine(ex.Message);
            }
        }
        #endregion public interface

        #region event handlers
        
        /// <summary>
        /// The static edit flag and the Helper form reference outlive this form. They are reset
        /// here so a dialog opened later does not start in edit mode or reach a destroyed form.
        /// </summary>
        protected override void OnHandleDestroyed(EventArgs e)
        {
            _bSuppressStandardCommands = false;
            ConfigNodeEditor.IsInEditOperation = false;
            Helper.GatewayConfigForm = null;

            base.OnHandleDestroyed(e);
        }
        
        /// <summary>
        /// The key is taken from the message WParam, which holds the virtual key code without
        /// modifiers, rather than from keyData. Returning true for Enter and Escape stops the
        /// form's AcceptButton and CancelButton handling, so both keys are decided by the handlers
        /// here depending on whether a cell editor is open.
        /// </summary>
        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            if (msg.WParam.ToInt64() == (long)Keys.Escape)
            {
                HandleEscapeKey();
                return true; // prevent the form from closing normally.         
            }
            else if (msg.WParam.ToInt64() == (long)Keys.Enter || msg.WParam.ToInt64() == ((long)Keys.Enter))
            {
                HandleReturnEnterKey();
                return true;
            }
            return base.ProcessCmdKey(ref msg, keyData);
        }

        /// <summary>
        /// Space is first tried on KeyDown. KeyUp calls HandleSpaceKey again unless its own event
        /// args are already handled, and that second call does nothing once the first has set
        /// ConfigNodeEditor.IsInEditOperation.
        /// </summary>
        private void _treeTableView_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Space)
            {
                e.Handled = HandleSpaceKey();
            }
        }

        private void _treeTableView_KeyUp(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Delete)
            {
                HandleDelKey();
            }
            else if (e.KeyCode == Keys.Space && !e.Handled)
            {
                HandleSpaceKey();
            }
        }

        /// <summary>
        /// Opens the setting-column editor only when no edit is active, exactly one row is
        /// selected, that row is a Setting and its setting cell has focus. The direct cast assumes
        /// the interface cell holds ConfigNodeData.
        /// </summary>
        private bool HandleSpaceKey()
        {
            bool spaceHandled = false;
            if (!ConfigNodeEditor.IsInEditOperation && _treeTableView.SelectedNodes.Count == 1)
            {
                ConfigNodeData nd = (ConfigNodeData)_treeTableView.SelectedNodes[0].CellValues[Helper.COLUMN_INTERFACE];
                if (nd.ConfigType == ConfigNodeType.Setting)
                {
                    int focusedColumn = -1;
                    if (_treeTableView.SelectedNodes[0].IsFocused(out focusedColumn) && focusedColumn == Helper.COLUMN_SETTING)
                    {
                        // The static flag is raised before BeginEdit so the next Enter or Escape
                        // closes the editor instead of the dialog.
                        ConfigNodeEditor.IsInEditOperation = true;
                        _treeTableView.SelectedNodes[0].BeginEdit(Helper.COLUMN_SETTING);
                        spaceHandled = true;
                    }
                }
            }
            return spaceHandled;
        }

        /// <summary>
        /// The Delete key does the same as the Delete button, guarded by the single-selection rule.
        /// </summary>
        private void HandleDelKey()
        {
            if (_treeTableView.SelectedNodes.Count == 1)
            {
                DeleteNode();
            }
        }

        /// <summary>
        /// While an editor is open, Enter ends it (EndEdit with false, where Escape passes true)
        /// and keeps the dialog open. Otherwise Enter saves and closes like OK, but without
        /// disabling the form first. Both branches return true.
        /// </summary>
        private bool HandleReturnEnterKey()
        {
            if (ConfigNodeEditor.IsInEditOperation
                && _treeTableView.SelectedNodes.Count == 1)
            {
                // if in editing ignore ok, we just want to "deactivate" the control
                ConfigNodeEditor.IsInEditOperation = false;
                // Focus is moved back to the interface column before EndEdit, so the row stays
                // selected with its first cell focused.
                _treeTableView.SelectedNodes[0].Focus(Helper.COLUMN_INTERFACE);
                _treeTableView.SelectedNodes[0].EndEdit(Helper.COLUMN_INTERFACE, false);
                return true;
            }
            else
            {
                Cursor.Current = Cursors.WaitCursor;
                // Save errors are reported by SaveOnlineConfig through the message service, and
                // the dialog closes either way.
                SaveOnlineConfig();
                System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.Default;
                Close();
                return true;
            }
        }

        /// <summary>
        /// While an editor is open, Escape cancels it and keeps the dialog open. Otherwise the
        /// dialog closes with nothing saved.
        /// </summary>
        private void HandleEscapeKey()
        {
            if (ConfigNodeEditor.IsInEditOperation
                && _treeTableView.SelectedNodes.Count == 1)
            {
                // if in editing cancel, we just want to "deactivate" the control
                ConfigNodeEditor.IsInEditOperation = false;
                _treeTableView.SelectedNodes[0].EndEdit(Helper.COLUMN_INTERFACE, true);
                ConfigNodeData nd = _treeTableView.SelectedNodes[0].CellValues[Helper.COLUMN_INTERFACE] as ConfigNodeData;
                // A placeholder row created by AddMainNet, AddSubNet or AddSetting that is
                // cancelled before it was ever accepted is taken out of the model, so no empty row
                // stays behind.
                if (nd != null && nd.IsDummy)
                {
                    var vm = _treeTableView.GetModelNode(_treeTableView.SelectedNodes[0]) as ConfigNode;
                    _model.RemoveNode(vm.Parent as ConfigNode, vm);
                }
            }
            else
            {
                // else cancel completely
                Close();
            }
        }

        /// <summary>
        /// Handles the right-clicking on the treetableview
        /// </summary>
        private void _treeTableView_MouseUp(object sender, MouseEventArgs e)
        {
            // The filter callback passed here admits only the add-main-net, add-sub-net and
            // add-setting commands. The flag stays raised while DisplayContextMenu runs, and the
            // menu opens 2 pixels right of and below the pointer.
            if (!_bSuppressStandardCommands)
            {
                if (e.Button == MouseButtons.Right)
                {
                    if (!_bSuppressStandardCommands)
                    {
                        _bSuppressStandardCommands = true;
                        ContextMenuFilterCallback standardContextCallback = new ContextMenuFilterCallback(this.CanExecuteStandardCommand);
                        APEnvironment.Engine.Frame.DisplayContextMenu(Guid.Empty, null, standardContextCallback, _treeTableView, new Point(e.X + 2, e.Y + 2));
                        _bSuppressStandardCommands = false;
                    }
                }
            }
        }

        void _treeTableView_BeforeEdit(object sender, TreeTableViewEditEventArgs e)
        {
        }

        /// <summary>
        /// Cancelling an edit removes the row when the name of its ConfigType contains "Dummy",
        /// which covers the MainNetDummy, SubNetDummy and SettingDummy placeholders created by the
        /// add methods.
        /// </summary>
        void _treeTableView_AfterEditCancelled(object sender, TreeTableViewEditEventArgs e)
        {
            var vm = _treeTableView.GetModelNode(e.Node) as ConfigNode;
            if (vm.ConfigType.ToString().Contains("Dummy"))
            {
                _model.RemoveNode(vm.Parent as ConfigNode, vm);
            }
        }

        /// <summary>
        /// Adds child nodes to a driver node
        /// </summary>
        /// <param name="node"></param>
        private void AfterEditAddDefaultSettings(ConfigNode node)
        {
            // Runs after every accepted edit and handles three cases. For a main or sub net it
            // fills in the non-advanced default settings. For the router's MaxRouters row it
            // copies the value into the online router. For a global setting it copies the value to
            // the same setting under the other root rows of the same type.
            if (node != null)
            {
                if (node.ConfigType == ConfigNodeType.MainNet || node.ConfigType == ConfigNodeType.SubNet)
                {
                    try
                    {
                        bool bConnectionExists = true;
                        // If a live driver matches the row's Guid, which
                        // AfterEditAddDriverInfrastructure has just created for a new row,
                        // bConnectionExists becomes false and the Name setting takes that driver's
                        // Name. Otherwise the type's catalogue entry is used; a type missing from
                        // the catalogue ends the method in the empty catch.
                        IGatewayConfigInterface iface = Helper.GatewayController.FindConfigInterface(node.InterfaceType, node.AssociatedDriverGuid);
                        if (iface == null)
                        {
                            iface = _ldictInterfaceIDsToName[node.InterfaceType];
                        }
                        else
                        {
                            bConnectionExists = false;
                        }

                        // BeginUpdate is paired with EndUpdate in the finally block, so the view
                        // is released even when the empty catch swallows an error.
                        _treeTableView.BeginUpdate();
                        foreach (GatewayDefaultConfigSetting setting in iface.InterfaceSettingsAvailable)
                        {
                            // Only non-advanced settings are added automatically. Advanced ones
                            // are added on request through AddSetting.
                            if (setting.IsAdvancedSetting == false)
                            {
                                // The value is chosen in this order: the driver Name for a new
                                // connection's Name setting, a non-empty global value,
                                // ExplicitDefault when above -1, the middle entry of a three-entry
                                // numeric up-down list, the first default, and otherwise empty.
                                // For example, DefaultValues {"1","5","10"} on a numeric up-down
                                // editor with ExplicitDefault -1 gives "5".
                                string strValue = string.Empty;
                                if (!bConnectionExists && setting.ConfigString == "Name")
                                {
                                    // The cast requires the found configuration driver to also
                                    // implement ICmpBlkDrv.
                                    strValue = ((ICmpBlkDrv)iface).Name;
                                }
                                else if (setting.IsGlobalSetting && !string.IsNullOrEmpty(iface.GetGlobalValue(setting.ConfigString)))
                                {
                                    strValue = iface.GetGlobalValue(setting.ConfigString);
                                }
                                else if (setting.DefaultValues != null)
                                {
                                    if (setting.ExplicitDefault > -1)
                                    {
                                        strValue = setting.ExplicitDefault.ToString();
                                    }
                                    else if (setting.ConfigNodeEditor == GatewayConfigNodeEditorType.EditorNumericalUpDown
                                        && setting.DefaultValues.Count == 3)
                                    {
                                        // min, default, max
                                        strValue = setting.DefaultValues[1];
                                    }
                                    else if (setting.DefaultValues.Count > 0)
                                    {
                                        strValue = setting.DefaultValues[0];
                                    }
                                }
                                // The setting row carries its parent's driver Guid.
                                // SaveOnlineConfig and DeleteNode use that Guid to find the driver
                                // that owns the setting.
                                ConfigNode subNode = new ConfigNode(node.AssociatedDriverGuid, setting.AssociatedInterface,
                                    ConfigNodeType.Setting, setting.ConfigNodeEditor, Strings.IconEmpty,
                                    setting.ConfigString, setting.HumanReadableName, strValue);
                                subNode.Documentation = setting.Documentation;
                                subNode.IsGlobal = setting.IsGlobalSetting;
                                _model.AddNode(node, subNode);
                            }
                        }

                    }
                    catch
                    {
                    }
                    finally
                    {
                        _treeTableView.EndUpdate();
                    }
                }
                else if (node.InterfaceType == GatewayConfigInterfaceType.ROUTER)
                {
                    if (node.ConfigString == "MaxRouters")
                    {
                        {
                            // this cell requires a constant key-press check
                            int val = -1;
                            // The router row is re-read on each accepted edit. For example, "4"
                            // sets MaxRouters to 4, while an empty or non-numeric text sets -1,
                            // which makes CheckIfMaxRoutersOK refuse further main nets.
                            if (Int32.TryParse(((ConfigNodeData)node.GetValue(Helper.COLUMN_SETTING)).Setting, out val))
                            {
                                _controller.OnlineRouter.MaxRouters = val;
                            }
                            else
                            {
                                _controller.OnlineRouter.MaxRouters = -1;
                            }
                        }
                    }
                }
                else
                {                
                    // For a global setting, every other root row with the same interface type as
                    // this setting's parent has its child with the same ConfigString set to this
                    // ConfigNodeData. Only root rows are scanned, so sub-net rows under a main net
                    // are not updated.
                    if (node.IsGlobal && node.Parent != null)
                    {
                        // update the other interfaces
                        try
                        {
                            _treeTableView.BeginUpdate();
                            for (int i = 0; i < _model.Sentinel.ChildCount; ++i)
                            {
                                ConfigNode tmp_node = _model.Sentinel.GetChild(i) as ConfigNode;
                                if (tmp_node.InterfaceType == ((ConfigNode)node.Parent).InterfaceType && tmp_node != node.Parent)
                                {
                                    for (int j = 0; j < tmp_node.ChildCount; ++j)
                                    {
                                        ConfigNode child_node = tmp_node.GetChild(j) as ConfigNode;
                                        if (child_node != null && child_node.ConfigString == node.ConfigString)
                                        {
                                            child_node.SetValue(Helper.COLUMN_SETTING, (ConfigNodeData)node.GetValue(Helper.COLUMN_SETTING));
                                            // A Changed event is raised for each updated child so
                                            // the view repaints the copied value.
                                            _model.RaiseChanged(new TreeTableModelEventArgs(tmp_node as ITreeTableNode, j, child_node as ITreeTableNode));
                                        }
                                    }
                                }
                            }
                        }
                        catch
                        {
                        }
                        finally
                        {
                            _treeTableView.EndUpdate();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Adds main net/sub net structure
        /// </summary>
        /// <param name="node"></param>
        private void AfterEditAddDriverInfrastructure(ConfigNode node)
        {
            // Creates the driver and its block driver reference for a newly accepted main-net or
            // sub-net row, attaches it to the matching router instance and stores the driver Guid
            // on the row.
            if (node != null)
            {
                // When the router does not use the default maximum, the root rows are treated as
                // starting with the MaxRouters row that LoadOnlineConfig adds, so one is
                // subtracted from each row index before it is used as an instance index.
                bool bUsesOneInterfaceFixed = !_controller.OnlineRouter.UseDefaultMaxRouters;

                if (node.ConfigType == ConfigNodeType.MainNet)
                {
                    CmpRouterInstance inst = null;
                    bool bNewInstance = false;

                    // With NumRouters at -1, existing instances are reused instead of new ones
                    // being created. The new row is the last root row, so ChildCount (less the
                    // MaxRouters row) minus one picks the instance: with rows [MaxRouters, A,
                    // new], routerIndex goes 3 → 2 and instance [1] is used. More rows than
                    // instances gives the out-of-range error, and no driver is created.
                    if (_controller.OnlineRouter.NumRouters == -1)
                    {
                        int routerIndex = _model.Sentinel.ChildCount;
                        if (bUsesOneInterfaceFixed)
                        {
                            routerIndex--;
                        }

                        if (routerIndex <= _controller.OnlineRouterInstances.Count)
                        {
                            inst = _controller.OnlineRouterInstances[routerIndex - 1];
                        }
                        else
                        {
                            APEnvironment.MessageService.Error(Res.ErrorValueOutOfRange + " " + Res.ParamMaxRouters, "ErrorAddingMainNet_TooManyRouters");
                        }
                    }
                    else
                    {
                        // Otherwise a new instance is created, and once its main net is set its
                        // InstanceNr becomes Count - 1, the last position in the instance list.
                        bNewInstance = true;

                        inst = _controller.CreateRouterInstance();
                    }

                    if (inst != null)
                    {
                        ICmpBlkDrv mainNetDriver = _controller.CreateDriver(node.InterfaceType);
                        if (mainNetDriver != null)
                        {
                            IBlockDriverReference drvRef = _controller.CreateDriverRef(mainNetDriver);
                            if (drvRef != null)
                            {
                                inst.MainNet = drvRef;
                                if (bNewInstance)
                                {
                                    inst.InstanceNr = _controller.OnlineRouterInstances.Count - 1;
                                }
                                // The row learns its driver's Guid here. AfterEditAccepted calls
                                // this before AfterEditAddDefaultSettings, which relies on the
                                // Guid to find the driver.
                                node.AssociatedDriverGuid = ((IGatewayConfigInterface)mainNetDriver).AssociatedDriverGuid;

                                // Each ShmDrv driver added is counted in _nNumShmMemDrivers, which
                                // is exposed through NumOfShmMemDrivers.
                                if (typeof(ShmDrv).IsAssignableFrom(mainNetDriver.GetType()))
                                {
                                    _nNumShmMemDrivers++;
                                }
                            }
                        }
                    }
                }
                else if (node.ConfigType == ConfigNodeType.SubNet)
                {
                    // get parent interface
                    var vmParent = _treeTableView.GetViewNode(node.Parent as ConfigNode);
                    if (vmParent != null)
                    {
                        // The parent main-net row's position, less the MaxRouters row in the fixed
                        // mode, gives the index of the router instance that receives the sub-net.
                        int routerIndex = vmParent.Index;
                        if (bUsesOneInterfaceFixed)
                        {
                            routerIndex--;
                        }
                        CmpRouterInstance inst = _controller.OnlineRouterInstances[routerIndex];
                        if (inst != null)
                        {
                            ICmpBlkDrv subNetDriver = _controller.CreateDriver(node.InterfaceType);

                            if (subNetDriver != null)
                            {
                                IBlockDriverReference drvRef = _controller.CreateDriverRef(subNetDriver);
                                {
                                    // The new sub-net reference is appended to the instance
                                    // through the controller, and the row takes the sub-net
                                    // driver's Guid.
                                    _controller.AddSubnet(inst, drvRef);
                                    node.AssociatedDriverGuid = ((IGatewayConfigInterface)subNetDriver).AssociatedDriverGuid;

                                    if (typeof(ShmDrv).IsAssignableFrom(subNetDriver.GetType()))
                                    {
                                        _nNumShmMemDrivers++;
                                    }
                                }
                            }
                        }
                    }
                }
            }

        }

        void _treeTableView_AfterEditAccepted(object sender, TreeTableViewEditEventArgs e)
        {
            // The flag is raised before AfterEditAddDefaultSettings, so an accept event fired
            // again while default settings are added is ignored. It is lowered after the try even
            // when that code throws.
            if (_bIsInAddChildren == false) // this event is thrown twice, once adding a new node, and once when cell editing completes
            {
                var vm = _treeTableView.GetModelNode(e.Node) as ConfigNode;
                vm.IsChanged = true;

                try
                {
                    // check the setting for characters that might not be accepted
                    ConfigNodeData IpAddress = vm.GetValue(Helper.COLUMN_INTERFACE) as ConfigNodeData;

                    if (!string.IsNullOrEmpty(IpAddress.Setting))
                    {
                        Byte[] neededAsciiChars = Encoding.ASCII.GetBytes(IpAddress.Setting);
                        if (Encoding.ASCII.GetString(neededAsciiChars) != IpAddress.Setting)
                        {
                            APEnvironment.MessageService.Error(Res.PleaseUseAsciiOnly, "Error_NonAsciiCharactersFound");
                            e.Cancel = true;
                            return; // don't do anything if editing failed..
                        }
                    }

                    // Only a newly created row gets a driver. Its documentation is shown straight
                    // away in the note label.
                    if (vm.IsNew)
                    {
                        _noteLabel.Text = vm.Documentation;
                        AfterEditAddDriverInfrastructure(vm);
                    }

                    _bIsInAddChildren = true;

                    AfterEditAddDefaultSettings(vm);
                }
                catch (Exception exc)
                {
                    System.Diagnostics.Debug.WriteLine(exc.Message);
                }

                // IsNew is cleared so later edits of the same row do not create another driver.
                vm.IsNew = false;
                _bIsInAddChildren = false;

                e.Node.Expand();

                // The Changed event and the control-state refresh let the view and the move and
                // delete buttons reflect the new row.
                _model.RaiseChanged(new TreeTableModelEventArgs(vm.Parent, e.Node.Index, vm as ITreeTableNode));

                UpdateControlStates();
            }
        }


        void _treeTableView_SelectionChanged(object sender, EventArgs e)
        {
            UpdateControlStates();
        }

        /// <summary>
        /// Sets the buttons from the single selected row. Root main nets can move within the root
        /// rows. Sub-nets can move only among their siblings at or after the first sub-net child,
        /// which keeps them below their parent's settings. Setting rows cannot move.
        /// </summary>
        private void UpdateControlStates()
        {
            if (_treeTableView.SelectedNodes.Count == 1)
            {
                ConfigNode selectedNode = _treeTableView.GetModelNode(_treeTableView.SelectedNodes[0]) as ConfigNode;
                if (selectedNode != null)
                {
                    _btnDelete.Enabled = true;
                    _btnAdd.Enabled = true;
                    _btnMoveDown.Enabled = false;
                    _btnMoveUp.Enabled = false;
                    _noteLabel.Text = selectedNode.Documentation;

                    if (selectedNode.ConfigType == ConfigNodeType.MainNet)
                    {
                        if (_treeTableView.SelectedNodes[0].Index < _model.Sentinel.ChildCount - 1)
                        {
                            _btnMoveDown.Enabled = true;
                        }
                        if (_treeTableView.SelectedNodes[0].Index > 0)
                        {
                            _btnMoveUp.Enabled = true;
                        }
                    }
                    else if (selectedNode.ConfigType == ConfigNodeType.SubNet)
                    {
                        ConfigNode parent = selectedNode.Parent as ConfigNode;
                        if (parent != null)
                        {
                            // The name notwithstanding, this is the sub-net's position among its
                            // parent's children. For example, children [S, S, N, N] give first =
                            // 2: the sub-net at 2 can only move down and the one at 3 can only
                            // move up.
                            int parentIndex = parent.GetIndex(selectedNode);
                            int first = 0;

                            for (int i = 0; i < parent.ChildCount; ++i)
                            {
                                if (parent.Children[i].ConfigType == ConfigNodeType.SubNet)
                                {
                                    first = i;
                                    break;
                                }
                            }

                            if (parentIndex < parent.ChildCount - 1)
                            {
                                _btnMoveDown.Enabled = true;
                            }
                            if (parentIndex > first)
                            {
                                _btnMoveUp.Enabled = true;
                            }
                        }
                    }
                }
            }
            else
            {
                _noteLabel.Text = Strings.Info_SelectItemForAdditionalInfo;
                _btnMoveDown.Enabled = false;
                _btnMoveUp.Enabled = false;
                _btnDelete.Enabled = false;
                _btnAdd.Enabled = true;
            }
        }

        #endregion event handlers

        #region Properties

        /// <summary>
        /// Interface types to class names
        /// </summary>
        internal LDictionary<GatewayConfigInterfaceType, IGatewayConfigInterface> Interfaces
        {
            // The catalogue read through Helper.GatewayConfigForm.Interfaces, as
            // IsUnusedSettingAvailable does.
            get
            {
                return _ldictInterfaceIDsToName;
            }
        }

        /// <summary>
        /// Selected Node in the list
        /// </summary>
        public ConfigNode SelectedNode
        {
            get
            {
                // Returns null unless exactly one row is selected.
                if (_treeTableView.SelectedNodes.Count == 1)
                {
                    return _treeTableView.GetModelNode(_treeTableView.SelectedNodes[0]) as ConfigNode;
                }

                return null;
            }
        }
        #endregion Properties

        #region Methods

        /// <summary>
        /// Returns if the interface has settings left that can be added
        /// </summary>
        /// <param name="viewNode"></param>
        /// <returns></returns>
        internal bool IsUnusedSettingAvailable(ConfigNode viewNode)
        {
            // Returns true as soon as the row's interface type offers a setting whose
            // HumanReadableName matches no child row's ID. For example, a type with three settings
            // and a row holding two of them gives true. It returns false for a null node, an
            // unknown type or a row that is not in the view. The catalogue is looked up through
            // Helper.GatewayConfigForm, not this instance.
            if (viewNode != null)
            {
                IGatewayConfigInterface driver;
                if (Helper.GatewayConfigForm.Interfaces.TryGetValue(viewNode.InterfaceType, out driver))
                {
                    var tableViewNode = _treeTableView.GetViewNode(viewNode);
                    if (tableViewNode != null)
                    {
                        foreach (GatewayDefaultConfigSetting setting in driver.InterfaceSettingsAvailable)
                        {
                            bool isUsed = false;
                            foreach (TreeTableViewNode subNode in tableViewNode.Nodes)
                            {
                                var subData = subNode.CellValues[Helper.COLUMN_INTERFACE] as ConfigNodeData;
                                if (subData.ID == setting.HumanReadableName)
                                {
                                    isUsed = true;
                                    break;
                                }
                            }
                            if (!isUsed)
                            {
                                return true;
                            }
                        }
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Checks if the router instance refers to a default driver (serial, shm, udp, tcp)
        /// </summary>
        /// <param name="inst"></param>
        /// <returns></returns>
        private bool IsDefaultInterface(CmpRouterInstance inst)
        {
            // Compares the main net's driver name with three fixed names. LoadOnlineConfig marks
            // matching rows, their settings and their sub-nets read-only.
            if (inst != null)
            {
                if (inst.MainNet.Name == "ether x"
                    || inst.MainNet.Name == "BlkDrvShm"
                    || inst.MainNet.Name == "ether localhost")
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Loads the online configuration from the gateway
        /// </summary>
        private void LoadOnlineConfig()
        {
            // The failure text is the default, and only a successful load replaces it, so any
            // early exit shows the error rows built at the end.
            bool isConfigAvailable = false;
            string infoText = Strings.Info_ReadingGatewayConfigFailed;
            try
            {
                _noteLabel.Text = Strings.Info_LoadingGatewayConfiguration;

                // A missing online gateway or a failed Load leaves isConfigAvailable false, and
                // the tree then shows only the error rows.
                IOnlineDevice5 gwOnline = GatewayController.GetOnlineGateway(_gateway, _ipaddress, _usConfigPort);
                if (gwOnline != null && _controller.Load(gwOnline))
                {
                    _treeTableView.BeginUpdate();

                    // The MaxRouters row is added first, so it becomes root index 0. This is the
                    // row that the decrement in AfterEditAddDriverInfrastructure and DeleteNode
                    // and the nRouterRows offset in SaveOnlineConfig step over.
                    if (!_controller.OnlineRouter.UseDefaultMaxRouters && _controller.OnlineRouter.MaxRouters > -1)
                    {
                        ConfigNode maxRouterNode = new ConfigNode(
                            Guid.Empty, GatewayConfigInterfaceType.ROUTER, ConfigNodeType.Setting, GatewayConfigNodeEditorType.EditorNumericalUpDown,
                            Strings.IconEmpty, "MaxRouters", Res.ParamMaxRouters,
                            _controller.OnlineRouter.MaxRouters.ToString());
                        maxRouterNode.Documentation = Strings.Docu_MaxRouters;
                        _model.AddNode(null, maxRouterNode);
                    }

                    // Each instance whose main net driver implements IGatewayConfigInterface
                    // becomes one root row, in list order. Instances without a main net add no
                    // row.
                    foreach (CmpRouterInstance inst in _controller.OnlineRouterInstances)
                    {
                        {
                            if (inst.MainNet != null)
                            {
                                IGatewayConfigInterface mainNetIface = inst.MainNet.Driver as IGatewayConfigInterface;
                                if (mainNetIface != null)
                                {
                                    int nMainNetIndex = -1;
                                    ConfigNode mainNetIfaceNode = new ConfigNode(mainNetIface.AssociatedDriverGuid, mainNetIface.InterfaceType, ConfigNodeType.MainNet,
                                        GatewayConfigNodeEditorType.EditorNone, Strings.IconNetworkAdapter, string.Empty, mainNetIface.HumanReadableName, string.Empty);
                                    mainNetIfaceNode.Documentation = Helper.GetInterfaceDocumentation(mainNetIface.InterfaceType);
                                    if (IsDefaultInterface(inst))
                                    {
                                        mainNetIfaceNode.IsReadOnly = true;
                                    }
                                    // AddNode returns the new root index, and the child rows below
                                    // are attached to the node fetched back through that index.
                                    nMainNetIndex = _model.AddNode(null, mainNetIfaceNode);

                                    foreach (GatewayOnlineConfigSetting setting in mainNetIface.InterfaceSettingsOnline)
                                    {
                                        ConfigNode netNode = new ConfigNode(mainNetIface.AssociatedDriverGuid, mainNetIface.InterfaceType, ConfigNodeType.Setting,
                                            setting.AssociatedDefaultSetting.ConfigNodeEditor, Strings.IconEmpty,
                                            setting.AssociatedDefaultSetting.ConfigString, setting.AssociatedDefaultSetting.HumanReadableName, setting.Value);
                                        netNode.Documentation = setting.AssociatedDefaultSetting.Documentation;
                                        netNode.IsReadOnly = mainNetIfaceNode.IsReadOnly;
                                        netNode.IsGlobal = setting.AssociatedDefaultSetting.IsGlobalSetting;
                                        // The main net's online settings are added before its
                                        // sub-nets. UpdateControlStates and AddSetting rely on
                                        // this settings-first order of children.
                                        _model.AddNode(_model.Sentinel.GetChild(nMainNetIndex) as ConfigNode, netNode);
                                    }



                                    if (inst.SubnetInterfaces != null)
                                    {
                                        foreach (IBlockDriverReference drvRef in inst.SubnetInterfaces)
                                        {
                                            IGatewayConfigInterface subNetIface = drvRef.Driver as IGatewayConfigInterface;
                                            if (subNetIface != null)
                                            {
                                                ConfigNode subNetIfaceNode = new ConfigNode(subNetIface.AssociatedDriverGuid, subNetIface.InterfaceType, ConfigNodeType.SubNet,
                                                    GatewayConfigNodeEditorType.EditorNone, Strings.IconNetworkAdapterSubnet, string.Empty, subNetIface.HumanReadableName, string.Empty);
                                                subNetIfaceNode.Documentation = Helper.GetInterfaceDocumentation(subNetIface.InterfaceType);
                                                subNetIfaceNode.IsReadOnly = mainNetIfaceNode.IsReadOnly;

                                                _model.AddNode(_model.Sentinel.GetChild(nMainNetIndex) as ConfigNode, subNetIfaceNode);
                                                foreach (GatewayOnlineConfigSetting setting in subNetIface.InterfaceSettingsOnline)
                                                {
                                                    ConfigNode netNode = new ConfigNode(subNetIface.AssociatedDriverGuid, subNetIface.InterfaceType, ConfigNodeType.Setting,
                                                        setting.AssociatedDefaultSetting.ConfigNodeEditor, Strings.IconEmpty,
                                                        setting.AssociatedDefaultSetting.ConfigString, setting.AssociatedDefaultSetting.HumanReadableName, setting.Value);
                                                    netNode.Documentation = setting.AssociatedDefaultSetting.Documentation;
                                                    netNode.IsGlobal = setting.AssociatedDefaultSetting.IsGlobalSetting;
                                                    // Sub-net settings are attached with AddChild, and a
                                                    // matching RaiseInserted tells the view. These rows
                                                    // do not copy IsReadOnly from the main net.
                                                    int subNetIndex = subNetIfaceNode.AddChild(netNode);
                                                    _model.RaiseInserted(new TreeTableModelEventArgs(subNetIfaceNode as ITreeTableNode, subNetIndex, netNode as ITreeTableNode));
                                                }
                                            }
                                        }
                                    }

                                    // Each main-net row is expanded once all its children are in
                                    // place.
                                    _treeTableView.GetViewNode(mainNetIfaceNode).Expand();
                                }
                            }
                        }
                    }

                    _treeTableView.EndUpdate();

                    // The Shm driver count starts from the controller's figure, and later add and
                    // delete actions adjust it.
                    _nNumShmMemDrivers = _controller.OnlineNumShmDrivers;

                    infoText = Strings.Info_SelectItemForAdditionalInfo;
                    isConfigAvailable = true;
                }
            }
            catch (Exception exc)
            {
                infoText = Strings.Info_ReadingGatewayConfigFailed + " " + exc.Message;
            }

            _noteLabel.Text = infoText;
            // On failure the note label keeps the failure text set just above, while the single
            // child row below the error row shows the check-settings message with the gateway
            // address. ExpandAll makes that message visible.
            if (!isConfigAvailable)
            {
                // show empty list, the connection is not opened yet..
                int errorNodeIndex = _model.AddNode(null, new ConfigNode(ConfigNodeType.MainNet,
                    GatewayConfigNodeEditorType.EditorNone, Strings.IconError,
                    Strings.Error, string.Empty));
                infoText = String.Format(Strings.Error_CheckGwSettings, _ipaddress.ToString());
                _model.AddNode(_model.Sentinel.GetChild(errorNodeIndex) as ConfigNode, new ConfigNode(ConfigNodeType.Setting,
                    GatewayConfigNodeEditorType.EditorNone, Strings.IconEmpty,
                    infoText, string.Empty));
                _treeTableView.ExpandAll();
            }
        }

        /// <summary>
        /// Pushes every setting row into its driver and then saves the controller. Nothing at all
        /// is written when GetOnlineGateway returns null, and any exception is shown through the
        /// message service instead of being thrown.
        /// </summary>
        private void SaveOnlineConfig()
        {
            try
            {
                if (GatewayController.GetOnlineGateway(_gateway, _ipaddress, _usConfigPort) != null)
                {
                    // Counts the router setting rows met so far, so that root position minus this
                    // count gives the InstanceNr. For example, rows [MaxRouters, A, B] map A (i =
                    // 1) to instance 0 and B (i = 2) to instance 1.
                    int nRouterRows = 0;
                    for (int i = 0; i < _model.Sentinel.ChildCount; ++i)
                    {
                        var vmNode = _model.Sentinel.GetChild(i) as ConfigNode;
                        var vmViewNode = _treeTableView.GetViewNode(vmNode);
                        if (vmNode != null && vmViewNode != null)
                        {
                            if (vmNode.InterfaceType != GatewayConfigInterfaceType.ROUTER)
                            {
                                foreach (CmpRouterInstance inst in _controller.OnlineRouterInstances)
                                {
                                    // Router instances are matched to root rows by InstanceNr
                                    // equal to the row position less the router setting rows
                                    // before it. An instance whose number matches no row is not
                                    // written from the tree.
                                    if (inst.InstanceNr == i - nRouterRows)
                                    {
                                        IGatewayConfigInterface driver = _controller.FindConfigInterface(vmNode.InterfaceType, vmNode.AssociatedDriverGuid);
                                        // A row with no driver is skipped by the break, except a
                                        // read-only UDP row. That row goes on, but because its
                                        // driver is null only its sub-nets' settings are pushed.
                                        if (driver == null && !(vmNode.IsReadOnly && vmNode.InterfaceType == GatewayConfigInterfaceType.UDP))
                                        {
                                            // not associated with a driver - should not happen
                                            break;
                                        }

                                        // The main net's own setting children go to its driver,
                                        // and each sub-net child's settings go to the sub-net
                                        // driver found by that child's Guid.
                                        foreach (ConfigNode vmSubNode in vmNode.Children)
                                        {
                                            if (driver != null && vmSubNode.ConfigType == ConfigNodeType.Setting)
                                            {
                                                driver.UpdateSetting(_treeTableView.GetViewNode(vmSubNode).CellValues[Helper.COLUMN_INTERFACE] as ConfigNodeData);
                                            }
                                            else if (vmSubNode.ConfigType == ConfigNodeType.SubNet)
                                            {
                                                IGatewayConfigInterface subNetDriver = _controller.FindConfigInterface(vmSubNode.InterfaceType, vmSubNode.AssociatedDriverGuid);
                                                if (subNetDriver != null)
                                                {
                                                    foreach (ConfigNode vmNetSetting in vmSubNode.Children)
                                                    {
                                                        subNetDriver.UpdateSetting(_treeTableView.GetViewNode(vmNetSetting).CellValues[Helper.COLUMN_INTERFACE] as ConfigNodeData);
                                                    }
                                                }
                                            }
                                        }
                                        break;
                                    }
                                }
                            }
                            else
                            {
                                // store the router settings
                                nRouterRows++;
                                // Root rows of type ROUTER are pushed into the online router
                                // itself.
                                IGatewayConfigInterface router = _controller.OnlineRouter;
                                if (router != null)
                                {
                                    router.UpdateSetting(_treeTableView.GetViewNode(vmNode).CellValues[Helper.COLUMN_INTERFACE] as ConfigNodeData);
                                }
                            }
                        }
                    }
                    Cursor.Current = Cursors.WaitCursor;
                    // Save runs only after every row has been copied into the drivers.
                    _controller.Save();
                    Cursor.Current = Cursors.Default;
                }
            }
            catch (Exception exc)
            {
                APEnvironment.MessageService.Error(exc.Message, "Error_SavingOnlineConfig");
            }
        }

        /// <summary>
        /// Event handler
        /// </summary>
        private void _okButton_Click(object sender, EventArgs e)
        {
            // The form is disabled during the save so no further input arrives. The button's
            // DialogResult makes ShowDialog report OK after Close.
            Cursor.Current = Cursors.WaitCursor;
            Enabled = false;
            SaveOnlineConfig();
            Cursor.Current = Cursors.Default;
            Close();

        }

        private void _cancelButton_Click(object sender, EventArgs e)
        {
            // Closes without writing anything to the gateway.
            Close();
        }

        /// <summary>
        /// Moves the selected node item down the order
        /// </summary>
        private void _btnMoveDown_Click(object sender, EventArgs e)
        {
            // Swaps the selected row with the next sibling, or the next root row, and marks both
            // as changed. It then brings the controller's order in line with the tree and
            // reselects the moved row. UpdateControlStates enables this button only when a next
            // row exists; any exception is written to debug output only.
            if (_treeTableView.SelectedNodes.Count == 1)
            {
                try
                {
                    // Expansion is recorded before the swap and reapplied afterwards by node Guid,
                    // so the user's expanded main nets and sub-nets stay open after the move.
                    int nVisibleRowCount = StoreExpandedNodes();

                    ConfigNode currentNode = _treeTableView.GetModelNode(_treeTableView.SelectedNodes[0]) as ConfigNode;
                    int nIndex = 0;

                    if (currentNode.Parent == null)
                    {
                        nIndex = _treeTableView.SelectedNodes[0].Index;
                        _model.Sentinel.SwapChildren(nIndex, nIndex + 1);
                        ConfigNode node1 = _model.Sentinel.GetChild(nIndex) as ConfigNode;
                        ConfigNode node2 = _model.Sentinel.GetChild(nIndex + 1) as ConfigNode;
                        node1.IsChanged = true;
                        node2.IsChanged = true;
                        // For a root row the parent passed in the event args is null, and the two
                        // events cover the old and the new position.
                        _model.RaiseStructureChanged(new TreeTableModelEventArgs(currentNode.Parent as ConfigNode, nIndex, node1 as ITreeTableNode));
                        _model.RaiseStructureChanged(new TreeTableModelEventArgs(currentNode.Parent as ConfigNode, nIndex + 1, node2 as ITreeTableNode));
                    }
                    else
                    {
                        nIndex = currentNode.Parent.GetIndex(currentNode);
                        currentNode.Parent.SwapChildren(nIndex, nIndex + 1);
                        ConfigNode node1 = currentNode.Parent.GetChild(nIndex) as ConfigNode;
                        ConfigNode node2 = currentNode.Parent.GetChild(nIndex + 1) as ConfigNode;
                        node1.IsChanged = true;
                        node2.IsChanged = true;
                        _model.RaiseStructureChanged(new TreeTableModelEventArgs(currentNode.Parent as ConfigNode, nIndex, node1 as ITreeTableNode));
                        _model.RaiseStructureChanged(new TreeTableModelEventArgs(currentNode.Parent as ConfigNode, nIndex + 1, node2 as ITreeTableNode));
                    }

                    // Moving a root row changes router instance numbering. Moving a child row
                    // changes the order of the parent instance's sub-net list.
                    if (currentNode.Parent == null)
                    {
                        UpdateRouterInstanceOrder();
                    }
                    else
                    {
                        UpdateSubnetInstanceOrder(currentNode);
                    }

                    // The moved node is selected again at its new position, which also refreshes
                    // the buttons through SelectionChanged.
                    _treeTableView.GetViewNode(currentNode).Selected = true;

                    RestoreExpandedNodes(nVisibleRowCount);

                }
                catch (Exception e1)
                {
                    System.Diagnostics.Debug.WriteLine(e1.Message);
                }
            }
        }

        /// <summary>
        /// Sets the router instance numbers according to their node order (after move up/move down)
        /// </summary>
        private void UpdateRouterInstanceOrder()
        {
            // DeleteNode, AfterEditAddDriverInfrastructure and SaveOnlineConfig index or match
            // instances by row position, so the numbers must follow the tree order. For example,
            // after a move gives rows [MaxRouters, B, A], B's instance becomes 0 and A's becomes
            // 1.
            foreach (CmpRouterInstance inst in _controller.OnlineRouterInstances)
            {
                if (inst.MainNet != null)
                {
                    IGatewayConfigInterface iface = inst.MainNet.Driver as IGatewayConfigInterface;
                    if (iface != null)
                    {
                        int nRouterRows = 0;
                        for (int i = 0; i < _model.Sentinel.ChildCount; ++i)
                        {
                            ConfigNode child = _model.Sentinel.GetChild(i) as ConfigNode;
                            if (child != null && child.InterfaceType == GatewayConfigInterfaceType.ROUTER)
                            {
                                nRouterRows++;
                            }
                            else if (child != null && child.AssociatedDriverGuid == iface.AssociatedDriverGuid)
                            {
                                // InstanceNr becomes the root row position, less the router
                                // setting rows before it, of the node whose driver Guid matches
                                // the main net. Instances with no matching row keep their old
                                // number.
                                inst.InstanceNr = i - nRouterRows;
                                break;
                            }
                        }
                    }
                }
            }

            // After renumbering, the list is sorted with RouterInstanceNumberComparer.SINGLETON.
            _controller.OnlineRouterInstances.Sort(RouterInstanceNumberComparer.SINGLETON);
        }

        /// <summary>
        /// Rebuilds the sub-net list of the instance whose main net driver Guid equals the moved
        /// row's parent Guid. References are taken in the parent's current child order and matched
        /// by driver Guid, and any reference with no matching row is left out of the new list.
        /// </summary>
        private void UpdateSubnetInstanceOrder(ConfigNode node)
        {
            if (node != null)
            {
                foreach (CmpRouterInstance inst in _controller.OnlineRouterInstances)
                {
                    IGatewayConfigInterface iface = inst.MainNet.Driver as IGatewayConfigInterface;
                    if (iface != null)
                    {
                        if (iface.AssociatedDriverGuid == (node.Parent as ConfigNode).AssociatedDriverGuid)
                        {
                            List<IBlockDriverReference> subNets = new List<IBlockDriverReference>();
                            for (int i = 0; i < node.Parent.ChildCount; ++i)
                            {
                                ConfigNode child = node.Parent.GetChild(i) as ConfigNode;
                                if (child != null && child.ConfigType == ConfigNodeType.SubNet)
                                {
                                    foreach (IBlockDriverReference conifig in inst.SubnetInterfaces)
                                    {
                                        IGatewayConfigInterface xface = conifig.Driver as IGatewayConfigInterface;
                                        if (xface != null && child.AssociatedDriverGuid == xface.AssociatedDriverGuid)
                                        {
                                            subNets.Add(conifig);
                                            break;
                                        }
                                    }
                                }
                            }
                            inst.SubnetInterfaces = null;
                            inst.SubnetInterfaces = subNets;
                        }
                    }
                }
            }
        }


        /// <summary>
        /// Stores the expanded nodes to restore them later on
        /// </summary>
        /// <returns></returns>
        private int StoreExpandedNodes()
        {
            // Only the rows visible now are scanned. Expanded root main nets and expanded child
            // sub-nets are recorded, and the visible row count is returned to bound
            // RestoreExpandedNodes.
            _storedExpandedNodeGuids.Clear();
            int nVisibleRowCount = _treeTableView.VisibleRowCount;
            for (int i = 0; i < nVisibleRowCount; ++i)
            {
                TreeTableViewNode treeTableViewNode = _treeTableView.GetNodeAtRow(i);
                Debug.Assert(treeTableViewNode != null);
                if (treeTableViewNode.Expanded && treeTableViewNode.Parent != null)
                {
                    ConfigNode configNode = _treeTableView.GetModelNode(treeTableViewNode) as ConfigNode;
                    if (configNode != null && configNode.ConfigType == ConfigNodeType.SubNet)
                    {
                        _storedExpandedNodeGuids.Add(configNode.UniqueInstanceObjectGuid);
                    }
                }
                else if (treeTableViewNode.Expanded && treeTableViewNode.Parent == null)
                {
                    ConfigNode configNode = _treeTableView.GetModelNode(treeTableViewNode) as ConfigNode;
                    if (configNode != null && configNode.ConfigType == ConfigNodeType.MainNet)
                    {
                        _storedExpandedNodeGuids.Add(configNode.UniqueInstanceObjectGuid);
                    }
                }
            }
            return nVisibleRowCount;
        }

        /// <summary>
        /// Restores the expanded nodes
        /// </summary>
        /// <param name="nVisibleRowCount"></param>
        private void RestoreExpandedNodes(int nVisibleRowCount)
        {
            try
            {
                _treeTableView.BeginUpdate();
                // Walks rows 0 to n-1 of the view as it is after the move and expands each row
                // whose Guid was stored. Expanding a row inserts its children below it, and rows
                // that fall within the range are visited in the same pass.
                for (int i = 0; i < nVisibleRowCount; ++i)
                {
                    TreeTableViewNode treeTableViewNode = _treeTableView.GetNodeAtRow(i);
                    if (treeTableViewNode != null)
                    {
                        ConfigNode configNode = _treeTableView.GetModelNode(treeTableViewNode) as ConfigNode;
                        if (configNode != null)
                        {
                            if (_storedExpandedNodeGuids.Contains(configNode.UniqueInstanceObjectGuid))
                            {
                                treeTableViewNode.Expand();
                            }
                        }
                    }
                }
            }
            finally
            {
                _treeTableView.EndUpdate();
            }

        }

        /// <summary>
        /// Moves the selected node item up the order
        /// </summary>
        private void _btnMoveUp_Click(object sender, EventArgs e)
        {
            // Mirror of _btnMoveDown_Click that swaps the row with the previous sibling, or
            // previous root row, at index - 1.
            if (_treeTableView.SelectedNodes.Count == 1)
            {
                try
                {
                    int nVisibleRowCount = StoreExpandedNodes();
                    ConfigNode currentNode = _treeTableView.GetModelNode(_treeTableView.SelectedNodes[0]) as ConfigNode;
                    int nIndex = 0;

                    if (currentNode.Parent == null)
                    {
                        nIndex = _treeTableView.SelectedNodes[0].Index;
                        _model.Sentinel.SwapChildren(nIndex, nIndex - 1);
                        ConfigNode node1 = _model.Sentinel.GetChild(nIndex) as ConfigNode;
                        ConfigNode node2 = _model.Sentinel.GetChild(nIndex - 1) as ConfigNode;
                        node1.IsChanged = true;
                        node2.IsChanged = true;
                        _model.RaiseStructureChanged(new TreeTableModelEventArgs(currentNode.Parent as ConfigNode, nIndex, node1 as ITreeTableNode));
                        _model.RaiseStructureChanged(new TreeTableModelEventArgs(currentNode.Parent as ConfigNode, nIndex - 1, node2 as ITreeTableNode));
                    }
                    else
                    {
                        nIndex = currentNode.Parent.GetIndex(currentNode);
                        currentNode.Parent.SwapChildren(nIndex, nIndex - 1);
                        ConfigNode node1 = currentNode.Parent.GetChild(nIndex) as ConfigNode;
                        ConfigNode node2 = currentNode.Parent.GetChild(nIndex - 1) as ConfigNode;
                        node1.IsChanged = true;
                        node2.IsChanged = true;
                        _model.RaiseStructureChanged(new TreeTableModelEventArgs(currentNode.Parent as ConfigNode, nIndex, node1 as ITreeTableNode));
                        _model.RaiseStructureChanged(new TreeTableModelEventArgs(currentNode.Parent as ConfigNode, nIndex - 1, node2 as ITreeTableNode));
                    }

                    if (currentNode.Parent == null)
                    {
                        UpdateRouterInstanceOrder();
                    }
                    else
                    {
                        UpdateSubnetInstanceOrder(currentNode);
                    }

                    _treeTableView.GetViewNode(currentNode).Selected = true;

                    RestoreExpandedNodes(nVisibleRowCount);
                }
                catch (Exception e1)
                {
                    System.Diagnostics.Debug.WriteLine(e1.Message);
                }
            }
        }

        /// <summary>
        /// Deletes  the plc configuration from the list
        /// </summary>
        public void DeleteNode()
        {
            // bProceed is cleared only when a standard setting is refused. Main nets and sub-nets
            // are always removed from the model once their controller-side handling is done or
            // skipped.
            bool bProceed = true;
            // Read before the selection check; false when there is no online router.
            bool bUsesOneInterfaceFixed = _controller.OnlineRouter != null && !_controller.OnlineRouter.UseDefaultMaxRouters;
            if (_treeTableView.SelectedNodes.Count == 1)
            {
                try
                {
                    ITreeTableNode selectedParent = null;
                    ConfigNode selectedNode = _treeTableView.GetModelNode(_treeTableView.SelectedNodes[0]) as ConfigNode;
                    if (selectedNode.ConfigType == ConfigNodeType.MainNet)
                    {
                        // The main net's root position, less the MaxRouters row in the fixed mode,
                        // selects its router instance. Rows outside the instance list skip the
                        // controller work but are still removed from the tree.
                        int routerNumer = _treeTableView.GetViewNode(selectedNode).Index;
                        if (bUsesOneInterfaceFixed)
                        {
                            routerNumer--;
                        }
                        if (routerNumer > -1 && routerNumer < _controller.OnlineRouterInstances.Count)
                        {
                            CmpRouterInstance inst = _controller.OnlineRouterInstances[routerNumer];
                            if (inst != null)
                            {
                                // Sub-nets are removed from the last to the first, because each
                                // RemoveSubnet takes an entry out of SubnetInterfaces. Iterating
                                // backwards keeps the entries not yet visited at their indices.
                                // Each ShmDrv driver removed lowers the count.
                                for (int i = inst.SubnetInterfaces.Count - 1; i > -1; --i)
                                {
                                    if (typeof(ShmDrv).IsAssignableFrom(inst.SubnetInterfaces[i].Driver.GetType()))
                                    {
                                        _nNumShmMemDrivers--;
                                    }

                                    _controller.DeleteDriver(inst.SubnetInterfaces[i].Driver);
                                    _controller.RemoveSubnet(inst, inst.SubnetInterfaces[i]);

                                }

                                if (inst.MainNet != null && inst.MainNet.Driver != null)
                                {
                                    if (typeof(ShmDrv).IsAssignableFrom(inst.MainNet.Driver.GetType()))
                                    {
                                        _nNumShmMemDrivers--;
                                    }

                                    _controller.DeleteDriver(inst.MainNet.Driver);
                                    _controller.RemoveMainNetDriverRef(inst);
                                }


                                // DeleteRouterInstance runs only when NumRouters is above -1.
                                if (_controller.OnlineRouter.NumRouters > -1)
                                {
                                    _controller.DeleteRouterInstance(inst);
                                }
                                // With NumRouters -1 the emptied instance is moved to the end of
                                // the list, not dropped, so the list keeps its count. The
                                // renumbering below then gives it the last number. The other
                                // instances keep their order and close up the gap.
                                _controller.OnlineRouterInstances.Remove(inst);
                                if (_controller.OnlineRouter.NumRouters == -1)
                                {
                                    _controller.OnlineRouterInstances.Add(inst);
                                }
                            }
                        }

                        // renumerate the instances
                        for (int i = 0; i < _controller.OnlineRouterInstances.Count; ++i)
                        {
                            // Instances are renumbered 0 to Count - 1 in list order. For example,
                            // deleting instance 1 of [0, 1, 2] with NumRouters > -1 leaves [0, 2]
                            // renumbered to [0, 1], while with NumRouters -1 the list becomes [0,
                            // 2, 1] and is renumbered to [0, 1, 2].
                            _controller.OnlineRouterInstances[i].InstanceNr = i;
                        }
                    }
                    else if (selectedNode.ConfigType == ConfigNodeType.SubNet)
                    {
                        // get the parent interface
                        int routerOrderNr = _treeTableView.GetViewNode(selectedNode.Parent as ConfigNode).Index;
                        if (bUsesOneInterfaceFixed)
                        {
                            routerOrderNr--;
                        }
                        if (routerOrderNr < _controller.OnlineRouterInstances.Count)
                        {
                            CmpRouterInstance inst = _controller.OnlineRouterInstances[routerOrderNr];
                            if (inst != null)
                            {
                                ICmpBlkDrv subNetDriver = _controller.FindConfigInterface(selectedNode.InterfaceType, selectedNode.AssociatedDriverGuid) as ICmpBlkDrv;
                                if (subNetDriver != null)
                                {
                                    for (int i = 0; i < inst.NumSubnets; ++i)
                                    {
                                        if (inst.SubnetInterfaces[i].Driver == subNetDriver)
                                        {
                                            if (typeof(ShmDrv).IsAssignableFrom(subNetDriver.GetType()))
                                            {
                                                _nNumShmMemDrivers--;
                                            }

                                            _controller.DeleteDriver(subNetDriver);
                                            _controller.RemoveSubnet(inst, inst.SubnetInterfaces[i]);
                                            break;
                                        }
                                    }
                                }
                            }
                        }
                    }
                    else if (selectedNode.ConfigType == ConfigNodeType.Setting)
                    {
                        // A setting is refused only when a driver for its type is known and Helper
                        // reports it as a non-advanced (standard) setting. Settings that are
                        // advanced or unknown to Helper are removed through the controller.
                        var vmNode = _treeTableView.GetViewNode(selectedNode);
                        if (vmNode != null)
                        {
                            ConfigNodeData settingData = vmNode.CellValues[Helper.COLUMN_INTERFACE] as ConfigNodeData;
                            IGatewayConfigInterface driver = Helper.GatewayController.FindConfigInterface(selectedNode.InterfaceType, selectedNode.AssociatedDriverGuid);
                            if (driver == null)
                            {
                                _ldictInterfaceIDsToName.TryGetValue(selectedNode.InterfaceType, out driver);
                            }
                            if (driver != null)
                            {
                                GatewayDefaultConfigSetting settings = Helper.FindConfigBySettingName(selectedNode.InterfaceType, settingData.ID);
                                if (settings != null && !settings.IsAdvancedSetting)
                                {
                                    // delete only non-standard settings
                                    bProceed = false;
                                }
                            }
                        }
                        if (bProceed)
                        {
                            // The parent is captured before the model removal, so for setting rows
                            // the parent can be reselected even if RemoveNode clears Parent.
                            selectedParent = selectedNode.Parent;
                            _controller.RemoveConfigNode(selectedNode);
                        }
                        else
                        {
                            APEnvironment.MessageService.Information(Strings.Info_StandardSettingsCannotBeDeleted, "Info_StandardSettingsCannotBeDeleted");
                        }
                    }

                    if (bProceed)
                    {
                        // The row is removed from the model with its whole subtree. The parent, if
                        // any, is then selected, and deleting a root row selects nothing.
                        _model.RemoveNode(selectedNode.Parent as ConfigNode, selectedNode);
                        if (selectedNode.Parent != null)
                        {
                            selectedParent = selectedNode.Parent as ITreeTableNode;
                        }
                        if (selectedParent != null)
                        {
                            _treeTableView.GetViewNode(selectedParent).Selected = true;
                        }
                    }
                    else
                    {
                        // After a refused delete the first row becomes selected.
                        var vm = _treeTableView.GetNodeAtRow(0);
                        if (vm != null)
                        {
                            vm.Selected = true;
                        }
                    }
                }
                catch (Exception ex)
                {
                    Debug.WriteLine(ex.Message);
                    return;
                }
            }
        }

        /// <summary>
        /// Event handler for the delete button
        /// </summary>
        private void _btnDelete_Click(object sender, EventArgs e)
        {
            DeleteNode();
        }


        /// <summary>
        /// Event handler for the add network interface button
        /// </summary>
        private void _btnAdd_Click(object sender, EventArgs e)
        {
            // Same guarded menu as the right click, anchored at the left edge of the tree at a
            // fixed offset from the Add button.
            if (!_bSuppressStandardCommands)
            {
                _bSuppressStandardCommands = true;
                ContextMenuFilterCallback standardContextCallback = new ContextMenuFilterCallback(this.CanExecuteStandardCommand);
                APEnvironment.Engine.Frame.DisplayContextMenu(Guid.Empty, null, standardContextCallback, _treeTableView, new Point(0, _btnAdd.Location.Y - 86));
                _bSuppressStandardCommands = false;
            }
        }

        /// <summary>
        /// Adds a MainNetDummy root row and opens its interface editor at once. Accepting the edit
        /// leads to _treeTableView_AfterEditAccepted, where a driver and default settings are
        /// created; cancelling removes the row.
        /// </summary>
        public void AddMainNet()
        {
            ConfigNode mainNode = new ConfigNode(
                ConfigNodeType.MainNetDummy,
                GatewayConfigNodeEditorType.EditorEnum,
                Strings.IconNetworkAdapterNew,
                string.Empty, string.Empty);
            _model.AddNode(null, mainNode);
            var vm = _treeTableView.GetViewNode(mainNode);
            if (vm != null)
            {
                vm.Selected = true;
                vm.Focus(Helper.COLUMN_INTERFACE);
                vm.BeginEdit(Helper.COLUMN_INTERFACE);
            }
        }

        /// <summary>
        /// Adds a SubNetDummy row under the selected row and starts editing it. No check is made
        /// here on the selected row's type.
        /// </summary>
        public void AddSubNet()
        {
            if (_treeTableView.SelectedNodes.Count == 1)
            {
                ConfigNode selectedNode = _treeTableView.GetModelNode(_treeTableView.SelectedNodes[0]) as ConfigNode;

                ConfigNode subNode = new ConfigNode(
                    ConfigNodeType.SubNetDummy,
                    GatewayConfigNodeEditorType.EditorEnum,
                    Strings.IconNetworkAdapterNew,
                    string.Empty, string.Empty);

                _model.AddNode(selectedNode, subNode);

                var vm = _treeTableView.GetViewNode(subNode);
                if (vm != null)
                {
                    vm.Selected = true;
                    vm.BeginEdit(Helper.COLUMN_INTERFACE);
                }
            }
        }

        /// <summary>
        /// Adds a settings line to a driver
        /// </summary>
        public void AddSetting()
        {
            // With one row selected, a SettingDummy of that row's interface type is inserted after
            // the leading run of Setting children, ahead of the sub-nets. For example, children
            // [S, S, N] give index 2. With no single selection, a ROUTER setting placeholder is
            // added as a root row.
            if (_treeTableView.SelectedNodes.Count == 1)
            {
                // add the value into the interface
                ConfigNode selectedDrv = _treeTableView.GetModelNode(_treeTableView.SelectedNodes[0]) as ConfigNode;

                ConfigNode netNode = new ConfigNode(
                    Guid.Empty,
                    selectedDrv.InterfaceType,
                    ConfigNodeType.SettingDummy,
                    GatewayConfigNodeEditorType.EditorEnum,
                    Strings.IconEmpty,
                    String.Empty, String.Empty, String.Empty);

                if (selectedDrv.ChildCount > 0)
                {
                    int nIndex = 0;

                    foreach (ConfigNode child in selectedDrv.Children)
                    {
                        if (child.ConfigType != ConfigNodeType.Setting)
                        {
                            break;
                        }
                        nIndex++;
                    }

                    _model.InsertNode(selectedDrv, netNode, nIndex);
                }
                else
                {
                    _model.AddNode(selectedDrv, netNode);
                }

                var vm = _treeTableView.GetViewNode(netNode);
                if (vm != null)
                {
                    vm.Selected = true;
                    vm.BeginEdit(Helper.COLUMN_INTERFACE);
                }
            }
            else
            {
                // create one without parent, but with a possible value (the error log filter..)
                ConfigNode routerNode = new ConfigNode(
                    Guid.Empty,
                    GatewayConfigInterfaceType.ROUTER,
                    ConfigNodeType.SettingDummy,
                    GatewayConfigNodeEditorType.EditorEnum,
                    Strings.IconEmpty,
                    String.Empty, String.Empty, String.Empty);

                _model.AddNode(null, routerNode);
                var vm = _treeTableView.GetViewNode(routerNode);
                if (vm != null)
                {
                    vm.Selected = true;
                    vm.Focus(Helper.COLUMN_INTERFACE);
                    vm.BeginEdit(Helper.COLUMN_INTERFACE);
                }
            }
        }

        /// <summary>
        /// Filter passed to DisplayContextMenu: it returns true only for the add-sub-net,
        /// add-main-net and add-setting command Guids, so no other command appears in these menus.
        /// </summary>
        public bool CanExecuteStandardCommand(Guid commandGuid)
        {
            if (commandGuid == AddSubNetCommand.GUID_ADD_SUBNET || commandGuid == AddMainNetCommand.GUID_ADD_MAINNET || commandGuid == AddSettingCommand.GUID_ADD_SETTING)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Checks if the network interface can be added - max routers may limit this
        /// </summary>
        /// <returns></returns>
        internal bool CheckIfMaxRoutersOK()
        {
            // In default mode the root row count must stay below CmpRouter.DEFAULT_MAX_ROUTERS.
            // Otherwise the +1 leaves room for the MaxRouters row: with MaxRouters 4, adding is
            // allowed while there are at most 4 root rows, so the result is the MaxRouters row
            // plus 4 main nets. A MaxRouters of -1 blocks every add, and a missing model,
            // controller or router returns false.
            if (_model != null
                && _controller != null
                && _controller.OnlineRouter != null)
            {
                if (_controller.OnlineRouter.UseDefaultMaxRouters)
                {
                    return _model.Sentinel.ChildCount < CmpRouter.DEFAULT_MAX_ROUTERS;
                }
                else
                {
                    if (_model.Sentinel.ChildCount < _controller.OnlineRouter.MaxRouters + 1)
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Number of Shm drivers is limited, this property is used to check if adding the driver should be allowed
        /// </summary>
        internal int NumOfShmMemDrivers
        {
            // The Shm driver count kept up to date by the add and delete paths. It is settable so
            // callers can adjust it as well.
            get
            {
                return _nNumShmMemDrivers;
            }
            set
            {
                _nNumShmMemDrivers = value;
            }
        }
        #endregion Methods

        #region Windows Form Designer generated code

        /// <summary>
        /// Disposes the designer container before the base form releases its controls.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer layout. KeyPreview and the Accept/Cancel buttons are set here, but
        /// ProcessCmdKey intercepts Enter and Escape before those buttons react.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(GatewayConfigFormEx));
            this._treeTableView = new TreeTableView();
            this._noteLabel = new Label();
            this._okButton = new Button();
            this._cancelButton = new Button();
            this._btnMoveUp = new Button();
            this._btnMoveDown = new Button();
            this._btnDelete = new Button();
            this._btnAdd = new Button();
            this.SuspendLayout();
            // 
            // _treeTableView
            // 
            this._treeTableView.AllowColumnReorder = false;
            resources.ApplyResources(this._treeTableView, "_treeTableView");
            this._treeTableView.AutoRestoreSelection = false;
            this._treeTableView.BackColor = SystemColors.Window;
            this._treeTableView.BorderStyle = BorderStyle.Fixed3D;
            this._treeTableView.DoNotShrinkColumnsAutomatically = false;
            this._treeTableView.ForceFocusOnClick = false;
            this._treeTableView.GridLines = false;
            this._treeTableView.HeaderStyle = ColumnHeaderStyle.Clickable;
            this._treeTableView.ImmediateEdit = false;
            this._treeTableView.Indent = 20;
            this._treeTableView.KeepColumnWidthsAdjusted = false;
            this._treeTableView.Model = null;
            this._treeTableView.MultiSelect = true;
            this._treeTableView.Name = "_treeTableView";
            this._treeTableView.NoSearchStrings = false;
            this._treeTableView.OnlyWhenFocused = false;
            this._treeTableView.OpenEditOnDblClk = false;
            this._treeTableView.ReadOnly = false;
            this._treeTableView.Scrollable = true;
            this._treeTableView.ShowLines = false;
            this._treeTableView.ShowPlusMinus = true;
            this._treeTableView.ShowRootLines = true;
            this._treeTableView.ToggleOnDblClk = false;
            // 
            // _noteLabel
            // 
            resources.ApplyResources(this._noteLabel, "_noteLabel");
            this._noteLabel.BackColor = SystemColors.Info;
            this._noteLabel.BorderStyle = BorderStyle.FixedSingle;
            this._noteLabel.ForeColor = Color.Blue;
            this._noteLabel.Name = "_noteLabel";
            // 
            // _okButton
            // 
            resources.ApplyResources(this._okButton, "_okButton");
            this._okButton.DialogResult = DialogResult.OK;
            this._okButton.Name = "_okButton";
            this._okButton.UseVisualStyleBackColor = true;
            this._okButton.Click += new EventHandler(this._okButton_Click);
            // 
            // _cancelButton
            // 
            resources.ApplyResources(this._cancelButton, "_cancelButton");
            this._cancelButton.DialogResult = DialogResult.Cancel;
            this._cancelButton.Name = "_cancelButton";
            this._cancelButton.UseVisualStyleBackColor = true;
            this._cancelButton.Click += new EventHandler(this._cancelButton_Click);
            // 
            // _btnMoveUp
            // 
            resources.ApplyResources(this._btnMoveUp, "_btnMoveUp");
            this._btnMoveUp.Name = "_btnMoveUp";
            this._btnMoveUp.UseVisualStyleBackColor = true;
            this._btnMoveUp.Click += new EventHandler(this._btnMoveUp_Click);
            // 
            // _btnMoveDown
            // 
            resources.ApplyResources(this._btnMoveDown, "_btnMoveDown");
            this._btnMoveDown.Name = "_btnMoveDown";
            this._btnMoveDown.UseVisualStyleBackColor = true;
            this._btnMoveDown.Click += new EventHandler(this._btnMoveDown_Click);
            // 
            // _btnDelete
            // 
            resources.ApplyResources(this._btnDelete, "_btnDelete");
            this._btnDelete.Name = "_btnDelete";
            this._btnDelete.UseVisualStyleBackColor = true;
            this._btnDelete.Click += new EventHandler(this._btnDelete_Click);
            // 
            // _btnAdd
            // 
            resources.ApplyResources(this._btnAdd, "_btnAdd");
            this._btnAdd.Name = "_btnAdd";
            this._btnAdd.UseVisualStyleBackColor = true;
            this._btnAdd.Click += new EventHandler(this._btnAdd_Click);
            // 
            // GatewayConfigFormEx
            // 
            this.AcceptButton = this._okButton;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = AutoScaleMode.Font;
            this.CancelButton = this._cancelButton;
            this.Controls.Add(this._btnAdd);
            this.Controls.Add(this._btnDelete);
            this.Controls.Add(this._btnMoveDown);
            this.Controls.Add(this._btnMoveUp);
            this.Controls.Add(this._okButton);
            this.Controls.Add(this._cancelButton);
            this.Controls.Add(this._noteLabel);
            this.Controls.Add(this._treeTableView);
            this.KeyPreview = true;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "GatewayConfigFormEx";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.ResumeLayout(false);
        }

        #endregion Windows Form Designer generated code
    }
}
