/*
 * Provides the editor page for a Sercos III slave connector. Reload copies the connector's host
 * parameters, and some of its master's, into the controls, and Save writes the edited values back.
 * Which group boxes appear depends on SercosIIIAdaption switches, on the SCP types the device
 * description helper lists, on the FSP type and on which parameters the connector holds. Control
 * events mark the page changed through SetProjectChange. _bReloadActive keeps those events, and
 * the Reload that parameter changes trigger, from acting while Reload or Save are setting values
 * themselves. A parameter change reported by the frame reloads the page at once, except SMP
 * connection counts, which reload on the tree's next paint.
 */
using System;
using System.Windows.Forms;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.LanguageModel;
using System.Collections;
using System.Collections.Generic;
using PELTELOR.ElreVia.DeviceEditor;
using PELTELOR.ElreVia.DeviceEditorSercos3.SDDML;
using PELTELOR.ElreVia.Controls;
using PELTELOR.ElreVia.Controls.Controls;
using System.Drawing;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.OnlineUI;

namespace PELTELOR.ElreVia.DeviceEditorSercos3
{
    [AssociatedOnlineHelpTopicAttribute("core_SercosIII_Configuration_Editor.chm::/Sercos3_slave.htm")]
    public partial class SercosSlavePage : UserControl, IEditorPage, IEditorPageAppearance
    {
        /// <summary>
        /// Frame that supplies connectors by id and raises ParameterChanged. Every method that
        /// reads the connector goes through it, so it must be set before Reload, Save or a paint
        /// runs.
        /// </summary>
        IConnectorEditorFrame _ParentFrame;
        int _ConnectorId;                       
        /// <summary>
        /// True while Reload or Save is updating controls or parameters. Control handlers check it
        /// so that values set by code don't mark the page changed. Reload returns at once while it
        /// is set, which stops recursion through ParameterChanged.
        /// </summary>
        bool _bReloadActive;
        /// <summary>
        /// Set by SetProjectChange when the user edits a control. Save writes nothing unless it is
        /// true and clears it before writing.
        /// </summary>
        bool _bChanged;
        /// <summary>
        /// FSP type of the slave, parsed from its IEC literal in Reload. Because it is a field, it
        /// keeps the value from an earlier Reload when the parameter is absent or fails to parse,
        /// and that value still decides whether the drive panel is shown.
        /// </summary>
        UInt64 _ulFsp;
        /// <summary>
        /// True when the master derives topology addresses from the slave's index. Reload then
        /// shows the computed address read-only, and both Reload and Save skip the stored topology
        /// parameter.
        /// </summary>
        bool _bTopoloyByIndex;
        /// <summary>
        /// Phase-2 IDN list that Reload loads for drives. The primary-mode handler edits the
        /// matching item in it and saves the whole list back. It stays null when the drive panel
        /// was not filled.
        /// </summary>
        ArrayList _arrayPhase2;
        /// <summary>
        /// Master cycle time taken from the master's connectors during Paint. Zero, which is both
        /// the start value and the result of a failed parse, keeps CalcResultCycleTime from
        /// updating the label.
        /// </summary>
        UInt32 _uiMasterCycleTime;
        /// <summary>
        /// Set when an SCP type of the variable-configuration kind is seen. Reload only ever sets
        /// it to true. It decides whether the default check box switches the configuration combo's
        /// enable state.
        /// </summary>
        bool _bHasVarCfg;

        #region SIII Model

        /// <summary>
        /// Tree model for the SMP connections. It is rebuilt on every Reload that shows the SMP
        /// panel and attached to _parametersTree.
        /// </summary>
        SMPConfigModel _model;
        /// <summary>
        /// Set by _ehParameterChanged when a connection-count parameter changes. The tree's next
        /// Paint clears it and reloads, so that reload waits until the tree is drawn.
        /// </summary>
        bool _bSMPChanged;
        
        #endregion

        /// <summary>
        /// The constructor initializes the components.
        /// </summary>
        public SercosSlavePage()
        {
            // Builds the controls and wires their events. No connector is read here, because the
            // frame and the id arrive later through the properties.
            InitializeComponent();
        }

        /// <summary>
        /// Called to set the ConnectorEditorFrame. 
        /// In this method a EventHandler can be registered at the ConnectorEditorFrame.       
        /// </summary>
        /// <value>The ConnectorEditorFrame.</value>
        public IConnectorEditorFrame ConnectorEditorFrame
        {
            // Passing null unsubscribes from the current frame and clears the reference. A non-null
            // frame is stored and subscribed.
            set
            {
                if (value == null)
                {
                    if (_ParentFrame != null)
                        _ParentFrame.ParameterChanged -= _ehParameterChanged;
                    _ParentFrame = null;
                }
                else
                { 
                    _ParentFrame = value;
                    _ParentFrame.ParameterChanged += _ehParameterChanged;
                }
            }
            get
            {
                return _ParentFrame;
            }
        }

        /// <summary>
        /// Called to set current Id the Connector.
        /// <para>
        /// The Id can be a ModuleId, ConnectorId or ParameterSetId where appropriate.
        /// This Id is specified in DeviceInfo-File (see also ModuleDef, ConnectorDef,
        /// ParameterSetDef). The value -1 is defined for the ParameterSet of the Device.
        /// </para>
        /// <para>
        /// The value is set when the Page is activated in PageSelectionBar.
        /// </para>
        /// </summary>
        /// <value>The Connector to edit.</value>
        public int ConnectorId
        {
            get
            {
                return _ConnectorId;
            }
            set
            {
                _ConnectorId = value;
            }
        }

        #region IEditorPage Member

        /// <summary>
        /// Get the UserControl itself.
        /// </summary>
        /// <value>The UserControl of the page.</value>
        public Control Control
        {
            get
            {
                return this;
            }
        }

        /// <summary>
        /// Returns the icon for the editor page. Is displayed by the page selection bar.
        /// </summary>
        public System.Drawing.Icon Icon { get { return null; } }

        /// <summary>
        /// Returns the page name. Is displayed by the page selection bar.
        /// </summary>
        public string PageName
        {
            get { return strings.Sercos3SlavePageName; }
        }

        #endregion

        /// <summary>
        /// Address and device-number changes reload the page at once, while changes to either
        /// connection count only set _bSMPChanged. During Reload or Save the immediate Reload
        /// returns straight away because _bReloadActive is set.
        /// </summary>
        private void _ehParameterChanged(Object sender, ParameterChangedEventArgs e)
        {
            if (e.Parameter.Id == Sercos3Constants.SERCOS_SLAVESERCOSADDRESS ||
                e.Parameter.Id == Sercos3Constants.SERCOS_SLAVETOPOLOGICALADDRESS||
                e.Parameter.Id == Sercos3Constants.SERCOS_SLAVEPOSSIBLESERCADDRLIST ||
                e.Parameter.Id == Sercos3Constants.SERCOS_SLAVEDEVICENUMBER)
            {
                Reload();
            }
            if (e.Parameter.Id == Sercos3Constants.NUMBEROFSAFETYCONNECTIONSSMP ||
                e.Parameter.Id == Sercos3Constants.NUMBEROFCONNECTIONS)
            {
                _bSMPChanged = true;                
            }
        }

        /// <summary>
        /// Rebuilds every control from the current connector. The order matters: the module walk
        /// and the SMP helper run first, then _bReloadActive is raised before any control value is
        /// set, so the ValueChanged and CheckedChanged handlers fired by those assignments don't
        /// mark the page changed. The flag is lowered only at the very end.
        /// </summary>
        public void Reload()
        {
            System.Guid guidMaster;
            IMetaObject masterMetaObject;
            TypeClass kindOfClass = default(TypeClass);
            object valueObject = null;
            TypeClass kindOfClass1 = default(TypeClass);
            object valueObject1 = null;

            // Guards against re-entry, for instance from a ParameterChanged raised while Save is
            // writing, or from a handler fired by one of this method's own assignments.
            if (_bReloadActive)
                return;

            // The connector is fetched with false here, as in Paint, whereas Save and the change
            // handlers pass true.
            IConnector _connector = ConnectorEditorFrame.GetConnector(_ConnectorId, false);

            // SMP 
            Sercos3XMLFileHelper helper = new Sercos3XMLFileHelper(_connector.GetDeviceObject());

            //block sercos address for smp modul
            var iter = ((IConnector5)_connector).CreateModuleIterator();
            // Depth-first walk over the module tree, starting at the iterator's current module.
            // numberOfChildren counts how deep the iterator stands below the start. Moving to a
            // first child adds one; a module without children moves on to its next sibling, or
            // climbs until a sibling exists. The loop stops once the depth is back at 0, so only
            // the start module and its descendants are visited.
            int numberOfChildren = 0;
            do
            {
                if (iter.Current.IsConnector)
                {
                    IIoModuleEditorHelper editorHelper = iter.Current.CreateEditorHelper();
                    IConnector compotents = editorHelper.GetConnector(false);
                    // A connector module of the safety type disables the Sercos address text box.
                    // The editor helper is disposed after each module, whether it matched or not.
                    if (compotents.ModuleType == Sercos3Constants.SERCOSMODULSAFETY_TYPE)
                    {
                        _tbSercosAddress.Enabled = false;                       
                    }
                    editorHelper.Dispose();
                }

                if (iter.MoveToFirstChild())
                {
                    ++numberOfChildren;
                }
                else
                {
                    // Example: start S has children A and B, and A has none. At S the walk
                    // descends, depth 1. At A there is no child, so it moves to sibling B. At B
                    // there is no child and no sibling, so it climbs back to S, depth 0, and the
                    // loop ends.
                    while (iter.MoveToNextSibling() == false
                        && numberOfChildren > 0)
                    {
                        iter.MoveToParent();
                        --numberOfChildren;
                    }
                }

            } while (numberOfChildren > 0);

            _bReloadActive = true;

            if (_connector != null)
            {                
                // The adaption switches decide which parts of the identification group appear, and
                // they are applied again on every Reload.
                _panelLabels.Visible = !SercosIIIAdaption.HideCheckLabels;
                _ckbSlaveOptional.Visible = SercosIIIAdaption.SupportOptionalSlaves;

                // Numerical mode edits the Sercos and topology addresses in spin boxes limited to
                // 1..253 (0x01..0xfd) and hides the text boxes for them.
                if (SercosIIIAdaption.UseAddressesNumerical)
                {
                    _tbDeviceNumber.Visible = false;
                    _lblDeviceNumber.Visible = false;
                    _tbTopAddress.Visible = false;
                    _lblTopologicalAddress.Visible = !SercosIIIAdaption.HideTopologyAddress;
                    _numTopAddress.Visible = !SercosIIIAdaption.HideTopologyAddress;
                    _tbSercosAddress.Visible = false;
                    _numSercosAddress.Visible = true;                    

                    _numTopAddress.Minimum = 0x01;
                    _numTopAddress.Maximum = 0xfd;

                    _numSercosAddress.Minimum = 0x01;
                    _numSercosAddress.Maximum = 0xfd;

                    IDeviceObject deviceObject = _connector.GetDeviceObject();
                    // The master is the slave's parent object, read through the object manager.
                    // When it is missing or is not a device object, the topology and enable logic
                    // below is skipped.
                    guidMaster = deviceObject.MetaObject.ParentObjectGuid;
                    masterMetaObject = SystemInstances.ObjectMgr.GetObjectToRead(deviceObject.MetaObject.ProjectHandle, guidMaster);
                    if (masterMetaObject != null && masterMetaObject.Object is IDeviceObject)
                    {
                        IDeviceObject master = (IDeviceObject)masterMetaObject.Object;

                        // When the master assigns topology addresses by index, the spin box is
                        // replaced by a read-only text box that shows the address computed from
                        // the device's position.
                        _bTopoloyByIndex = Sercos3ConfigHelper.TopologyAddressByIndex(master);

                        if (_bTopoloyByIndex)
                        {
                            _numTopAddress.Visible = false;
                            _tbTopAddress.Visible = true;
                            _tbTopAddress.ReadOnly = true;
                            _tbTopAddress.Text = Sercos3ConfigHelper.
                                GetTopologyAddressByIndex(deviceObject).ToString();
                        }

                        // Each master connector that carries a communication version sets the
                        // enable state, so with several such connectors the last one wins. A
                        // version of 0 lets only the Sercos address be edited; any other version
                        // enables both. TryParse leaves 0 for text that is not a number, so an
                        // unreadable version acts like 0.
                        foreach (IConnector children in master.Connectors)
                        {
                            string value;
                            if (children.HostParameterSet.Contains(Sercos3Constants.SERCOS_MASTERCOMVERSION))
                            {
                                value = children.HostParameterSet.GetParameter(Sercos3Constants.SERCOS_MASTERCOMVERSION).Value;
                                try
                                {
                                    UInt64 masterVersion;
                                    UInt64.TryParse(value, out masterVersion);
                                    if (masterVersion == 0)
                                    {
                                        _numSercosAddress.Enabled = true;
                                        _numTopAddress.Enabled = false;
                                    }
                                    else
                                    {
                                        // When the Sercos address spin box was disabled, it is set
                                        // to 1 before being enabled. The stored address read
                                        // further down can then overwrite that value.
                                        if (_numSercosAddress.Enabled == false)
                                        {
                                            _numSercosAddress.Value = 0x01;                                            
                                        }
                                        _numSercosAddress.Enabled = true;
                                        _numTopAddress.Enabled = true;
                                    }
                                }
                                catch
                                {
                                    // tolerate incorrect VersionValue
                                }
                            }
                        }
                    }
                }
                else
                {
                    // Text mode: both addresses are shown as text, the Sercos address box is
                    // disabled, and the topology box follows the HideTopologyAddress switch.
                    _lblTopologicalAddress.Visible = !SercosIIIAdaption.HideTopologyAddress;
                    _tbTopAddress.Visible = !SercosIIIAdaption.HideTopologyAddress;
                    _numTopAddress.Visible = false;
                    _tbSercosAddress.Visible = true;                    
                    _tbSercosAddress.Enabled = false; 
                    _numSercosAddress.Visible = false;
                }

                // The settings panel starts hidden. It becomes visible only when the device lists
                // a watchdog or clock-sync SCP type, and that visibility also decides whether Save
                // writes the connection check from it.
                _panelSettings.Visible = false;
                
                if (SercosIIIAdaption.SupportCycletimeFactor)
                {
                    // Index 0 is always the Async entry. One watchdog entry is appended per
                    // matching SCP type, and then one clock-sync entry per sync type. Either may
                    // be missing, so the switch below selects the stored entry by its label.
                    _cbxConnectionSetting.Items.Clear();
                    _cbxConnectionSetting.Items.Add(strings.ConnectionSettingType2);
                    foreach (UInt32 scpType in helper.ScpTypes)
                    {
                        if ((scpType & Sercos3Constants.SCP_MASK) == Sercos3Constants.SCP_WD)
                        {
                            _panelSettings.Visible = true;
                            _cbxConnectionSetting.Items.Add(strings.ConnectionSettingType1);
                        }
                    }
                    foreach (UInt32 scpType in helper.ScpTypes)
                    {
                        if ((scpType & Sercos3Constants.SCP_MASK) == Sercos3Constants.SCP_SYNC)
                        {   
                            _panelSettings.Visible = true;
                            _cbxConnectionSetting.Items.Add(strings.ConnectionSettingClockSync);
                        }
                    }
                    // Async is preselected, so a missing parameter still leaves a valid selection.
                    _cbxConnectionSetting.SelectedIndex = 0;
                    
                    // An empty stored value keeps the default 1, while text that is not a byte
                    // makes TryParse set 0. The byte is cast to ConnectionCheck, and the entry is
                    // then looked up by its label. When the label is absent, IndexOf gives -1 and
                    // Math.Max turns it into 0. Example: Async_WD stored on a device with only a
                    // sync type gives the items Async and clock sync, so Async is selected. Values
                    // that match none of the cases keep Async.
                    if(_connector.HostParameterSet.Contains(Sercos3Constants.SERCOS_SLAVECONNECTIONCHECK))
                    {
                        IParameter _connectionCheck = _connector.HostParameterSet.GetParameter(Sercos3Constants.SERCOS_SLAVECONNECTIONCHECK);
                        byte bcheck = 1;
                        if (!string.IsNullOrEmpty(_connectionCheck.Value))
                        {
                            byte.TryParse(_connectionCheck.Value, out bcheck);
                        }
                        ConnectionCheck emCheck = (ConnectionCheck)bcheck;
                        switch (emCheck)
                        {
                            case ConnectionCheck.Async_WD:
                                _cbxConnectionSetting.SelectedIndex = Math.Max(0, _cbxConnectionSetting.Items.IndexOf(strings.ConnectionSettingType1));
                                break;
                            case ConnectionCheck.Async:
                                _cbxConnectionSetting.SelectedIndex = 0;
                                break;
                            case ConnectionCheck.Sync:
                                _cbxConnectionSetting.SelectedIndex = Math.Max(0, _cbxConnectionSetting.Items.IndexOf(strings.ConnectionSettingClockSync));
                                break;
                            default:
                                break;
                        }
                    }
                }
                // The configuration panel repeats the connection-check list in
                // _cbxConnectionSetting1 and adds the default check box and the configuration
                // combo. Both combos start disabled and are enabled only when the device allows a
                // choice.
                _panelParameter.Visible = false;
                if (SercosIIIAdaption.SupportConfigurationParameter)
                {
                    _panelParameter.Visible = true;
                    _cbConfiguration.Enabled = false;
                    _cbxConnectionSetting1.Enabled = false;
                    _cbxConnectionSetting1.Items.Clear();
                    _cbxConnectionSetting1.Items.Add(strings.ConnectionSettingType2);
                    foreach (UInt32 scpType in helper.ScpTypes)
                    {
                        // Here the watchdog entries are added in the same pass as the
                        // variable-configuration check, and the sync entries in a second pass. The
                        // order is therefore still Async, watchdog, clock sync, the order Save's
                        // lookup expects.
                        if ((scpType & Sercos3Constants.SCP_MASK) == Sercos3Constants.SCP_VARCFG)
                        {
                            _cbConfiguration.Enabled = true;
                            _bHasVarCfg = true;
                        }
                        if ((scpType & Sercos3Constants.SCP_MASK) == Sercos3Constants.SCP_WD)
                        {                            
                            _cbxConnectionSetting1.Items.Add(strings.ConnectionSettingType1);
                        }
                    }
                    foreach (UInt32 scpType in helper.ScpTypes)
                    {
                        if ((scpType & Sercos3Constants.SCP_MASK) == Sercos3Constants.SCP_SYNC)
                        {
                            _cbxConnectionSetting1.Items.Add(strings.ConnectionSettingClockSync);
                        }
                    }
                    _cbxConnectionSetting1.SelectedIndex = 0;

                    // Same decoding of the stored connection check as for the settings combo
                    // above, applied to the second combo.
                    if (_connector.HostParameterSet.Contains(Sercos3Constants.SERCOS_SLAVECONNECTIONCHECK))
                    {
                        IParameter _connectionCheck = _connector.HostParameterSet.GetParameter(Sercos3Constants.SERCOS_SLAVECONNECTIONCHECK);
                        byte bcheck = 1;
                        if (!string.IsNullOrEmpty(_connectionCheck.Value))
                        {
                            byte.TryParse(_connectionCheck.Value, out bcheck);
                        }
                        ConnectionCheck emCheck = (ConnectionCheck)bcheck;
                        switch (emCheck)
                        {
                            case ConnectionCheck.Async_WD:
                                _cbxConnectionSetting1.SelectedIndex = Math.Max(0, _cbxConnectionSetting1.Items.IndexOf(strings.ConnectionSettingType1));
                                break;
                            case ConnectionCheck.Async:
                                _cbxConnectionSetting1.SelectedIndex = 0;
                                break;
                            case ConnectionCheck.Sync:
                                _cbxConnectionSetting1.SelectedIndex = Math.Max(0, _cbxConnectionSetting1.Items.IndexOf(strings.ConnectionSettingClockSync));
                                break;
                            default:
                                break;
                        }
                    }
                    // The default flag starts checked. A stored value that bool.TryParse cannot
                    // read yields false and unchecks it.
                    _ckbDefault.Checked = true;
                    IParameter _configDefault = _connector.HostParameterSet.GetParameter(Sercos3Constants.SERCOS_CONNECTIONCONFIGDEFAULT);
                    if (_configDefault != null && !string.IsNullOrEmpty(_configDefault.Value))
                    {
                        bool bDefault;
                        bool.TryParse(_configDefault.Value, out bDefault);
                        _ckbDefault.Checked = bDefault;
                    }
                    // The stored configuration number is used directly as the combo index. The
                    // combo holds two items from the resources.
                    IParameter _configActual = _connector.HostParameterSet.GetParameter(Sercos3Constants.SERCOS_CONNECTIONCONFIG);
                    if (_configActual != null && !string.IsNullOrEmpty(_configActual.Value))
                    {
                        int iActual;
                        int.TryParse(_configActual.Value, out iActual);
                        _cbConfiguration.SelectedIndex = iActual;
                    }
                    // Enable rules: the configuration combo needs a variable-configuration SCP
                    // type, and the list combo needs more than the Async entry. Both stay locked
                    // while the default box is checked.
                    if (_bHasVarCfg)
                    {
                        _cbConfiguration.Enabled = !_ckbDefault.Checked;
                    }
                    if (_cbxConnectionSetting1.Items.Count > 1)
                    {
                        _cbxConnectionSetting1.Enabled = !_ckbDefault.Checked;
                    }
                    // With defaults on, the configuration index is forced to 0, whatever was
                    // stored.
                    if (_ckbDefault.Checked)
                    {
                        _cbConfiguration.SelectedIndex = 0;
                    }
                    
                }
                
                // The optional flag is a case-insensitive match against bool.TrueString, the form
                // Save writes with bool.ToString. Any other text unchecks the box.
                if(_connector.HostParameterSet.Contains(Sercos3Constants.SERCOS_SLAVEOPTIONAL))
                {
                    string optional = _connector.HostParameterSet.GetParameter( Sercos3Constants.SERCOS_SLAVEOPTIONAL).Value;
                    try
                    {
                        bool bCheck = (string.Compare(optional, bool.TrueString, true) == 0);
                        _ckbSlaveOptional.Checked = bCheck;
                    }
                    catch
                    {
                        // tolerate incorrect optional
                    }
                }

                // The address is shown as text and also loaded into the spin box. int.Parse throws
                // for text that is not a number, and the spin box throws for a value outside its
                // range, such as 300 against a maximum of 253. Either exception is swallowed, and
                // the spin box keeps its earlier value.
                if (_connector.HostParameterSet.Contains(Sercos3Constants.SERCOS_SLAVESERCOSADDRESS))
                {
                    string value = _connector.HostParameterSet.GetParameter(Sercos3Constants.SERCOS_SLAVESERCOSADDRESS).Value;
                    _tbSercosAddress.Text = value;
                    try
                    {
                        _numSercosAddress.Value = int.Parse(value);
                    }
                    catch
                    {
                        // tolerate incorrect SercosAddress
                    }
                }
                if (_connector.HostParameterSet.Contains(Sercos3Constants.SERCOS_SLAVEDEVICENUMBER))
                {
                    string value = _connector.HostParameterSet.GetParameter(Sercos3Constants.SERCOS_SLAVEDEVICENUMBER).Value;
                    _tbDeviceNumber.Text = value;
                }
                // Skipped when the topology address comes from the index, because the text box
                // already shows the computed address.
                if (!_bTopoloyByIndex && _connector.HostParameterSet.Contains(Sercos3Constants.SERCOS_SLAVETOPOLOGICALADDRESS))
                {
                    string value = _connector.HostParameterSet.GetParameter(Sercos3Constants.SERCOS_SLAVETOPOLOGICALADDRESS).Value;
                    _tbTopAddress.Text = value;
                    try
                    {
                        _numTopAddress.Value = int.Parse(value);
                    }
                    catch
                    {
                        // tolerate incorrect TopologicalAddress
                    }
                }
                // Identification strings are shown with every single quote removed, so a stored
                // 'ABC' appears as ABC.
                if (_connector.HostParameterSet.Contains(Sercos3Constants.SERCOS_SLAVEVENDORNAME))
                {
                    string value = _connector.HostParameterSet.GetParameter(Sercos3Constants.SERCOS_SLAVEVENDORNAME).Value;
                    _tbVendorName.Text = value.Replace(@"'", "");
                }
                if (_connector.HostParameterSet.Contains(Sercos3Constants.SERCOS_SLAVEVENDORCODE))
                {
                    string value = _connector.HostParameterSet.GetParameter(Sercos3Constants.SERCOS_SLAVEVENDORCODE).Value;
                    _tbVendorCode.Text = value.Replace(@"'", "");
                }
                if (_connector.HostParameterSet.Contains(Sercos3Constants.SERCOS_SLAVEDEVICENAME))
                {
                    string value = _connector.HostParameterSet.GetParameter(Sercos3Constants.SERCOS_SLAVEDEVICENAME).Value;
                    _tbDeviceName.Text = value.Replace(@"'", "");
                }
                if (_connector.HostParameterSet.Contains(Sercos3Constants.SERCOS_SLAVEDEVICEID))
                {
                    string value = _connector.HostParameterSet.GetParameter(Sercos3Constants.SERCOS_SLAVEDEVICEID).Value;
                    _tbDeviceID.Text = value.Replace(@"'", "");
                }
                if (_connector.HostParameterSet.Contains(Sercos3Constants.SERCOS_SLAVEFSPTYPE))
                {

                    // The FSP type is parsed with the IEC converter, converted to UInt32 into
                    // _ulFsp, and shown again as a UDINT in hex display mode. An exception, for
                    // instance Convert.ToUInt32 rejecting a value above UInt32.MaxValue, is
                    // swallowed and leaves _ulFsp as it was.
                    string value = _connector.HostParameterSet.GetParameter(Sercos3Constants.SERCOS_SLAVEFSPTYPE).Value;
                    try
                    {
                        IConverterFromIEC converterFromIEC = SystemInstances.LanguageModelMgr.GetConverterFromIEC();
                        converterFromIEC.GetInteger(value, out valueObject, out kindOfClass);
                        _ulFsp = Convert.ToUInt32(valueObject);

                        IConverterToIEC converterToIEC = SystemInstances.LanguageModelMgr.GetConverterToIEC(true, true, DisplayMode.Hex);
                        _tbFSPType.Text = converterToIEC.GetInteger(_ulFsp, TypeClass.UDINT);
                    }
                    catch 
                    {
                    }
                }
                // The label-check value is a bit set, and the vendor and device bits each drive
                // one check box on their own. Save rebuilds the value from the two boxes.
                if (_connector.HostParameterSet.Contains(Sercos3Constants.SERCOS_SLAVELABELCHECK))
                {
                    string value = _connector.HostParameterSet.GetParameter(Sercos3Constants.SERCOS_SLAVELABELCHECK).Value;
                    try
                    {
                        IConverterFromIEC converterFromIEC1 = SystemInstances.LanguageModelMgr.GetConverterFromIEC();
                        converterFromIEC1.GetInteger(value, out valueObject1, out kindOfClass1);
                        UInt32 ulLabel = Convert.ToUInt32(valueObject1);

                        if ((ulLabel & Sercos3Constants.CHECK_VENDOR) != 0)
                        {
                            _ckbVendorID.Checked = true;
                        }
                        else
                        {
                            _ckbVendorID.Checked = false;
                        }
                        if ((ulLabel & Sercos3Constants.CHECK_DEVICE) != 0)
                        {
                            _ckbDeviceID.Checked = true;
                        }
                        else
                        {
                            _ckbDeviceID.Checked = false;
                        }
                    }
                    catch
                    {
                        // tolerate incorrect Label
                    }

                }
            }
                        
            // The drive panel is hidden by default. It is shown only for a drive FSP type whose
            // phase-2 list holds the primary-mode IDN. A drive also hides the configuration panel,
            // even when the adaption enabled it.
            _panelDrive.Visible = false;

            if ((_ulFsp & Sercos3Constants.FSP_MASK) == Sercos3Constants.FSP_DRIVE)
            {
                _panelParameter.Visible = false;
                if (!SercosIIIAdaption.HideDriveOpMode)
                {
                    this._comboPrimaryMode.Items.Clear();
                    Sercos3ConfigHelper confighelper = new Sercos3ConfigHelper(_connector);                    
                    // The phase-2 list is kept in _arrayPhase2 so that
                    // comboBox1_SelectedIndexChanged can update and save it later. The first item
                    // whose IDN matches the primary-mode parameter supplies the current mode; an
                    // unreadable value gives 0.
                    _arrayPhase2 = confighelper.GetParametersPhase2();
                    bool bFind = false;
                    UInt32 ulValue = 0;
                    if (_arrayPhase2 != null)
                    {
                        foreach (IDNITEM item in _arrayPhase2)
                        {
                            if (item.EIDN.Bin == SercosIIIAdaption.PrimaryModeParameterNumber) // 0x00000020
                            {
                                bFind = true;
                                UInt32.TryParse(item.stValue, out ulValue);
                                break;
                            }
                        }
                    }
                    if (bFind)
                    {
                        // Six fixed modes are offered, numbered 1, 2, 3, 4, 11 and 12.
                        PrimaryModeObjects PrimaryMode1 = new PrimaryModeObjects(1, strings.PrimaryMode1);
                        this._comboPrimaryMode.Items.Add(PrimaryMode1);

                        PrimaryModeObjects PrimaryMode2 = new PrimaryModeObjects(2, strings.PrimaryMode2);
                        this._comboPrimaryMode.Items.Add(PrimaryMode2);

                        PrimaryModeObjects PrimaryMode3 = new PrimaryModeObjects(3, strings.PrimaryMode3);
                        this._comboPrimaryMode.Items.Add(PrimaryMode3);

                        PrimaryModeObjects PrimaryMode4 = new PrimaryModeObjects(4, strings.PrimaryMode4);
                        this._comboPrimaryMode.Items.Add(PrimaryMode4);

                        PrimaryModeObjects PrimaryMode5 = new PrimaryModeObjects(11, strings.PrimaryMode11);
                        this._comboPrimaryMode.Items.Add(PrimaryMode5);

                        PrimaryModeObjects PrimaryMode6 = new PrimaryModeObjects(12, strings.PrimaryMode12);
                        this._comboPrimaryMode.Items.Add(PrimaryMode6);

                        // The combo is searched for the stored mode number. When none matches, a
                        // user entry carrying that number is appended and selected. For example, a
                        // stored 7 becomes a seventh entry with mode 7, so an unknown mode is
                        // shown and kept rather than replaced.
                        int index = 0;
                        foreach (PrimaryModeObjects item in this._comboPrimaryMode.Items)
                        {
                            if (item.Mode == ulValue)
                            {
                                this._comboPrimaryMode.SelectedIndex = index;
                                break;
                            }
                            index++;
                        }
                        if (_comboPrimaryMode.SelectedItem == null)
                        {
                            PrimaryModeObjects PrimaryMode = new PrimaryModeObjects(ulValue, strings.PrimaryModeUser);
                            int i = _comboPrimaryMode.Items.Add(PrimaryMode);
                            _comboPrimaryMode.SelectedIndex = i;
                        }
                        _panelDrive.Visible = true;
                    }
                }
            }

            // The cycle factor range is 1..65535. The stored factor is applied only when it parses
            // and lies in range. A failed parse gives 0, and both 0 and 70000 leave the control at
            // its previous value, which is the designer's 1 on first load.
            _numCycleFactor.Minimum = 1;
            _numCycleFactor.Increment = 1;
            _numCycleFactor.Maximum = UInt16.MaxValue;

            if (_connector.HostParameterSet.Contains(Sercos3Constants.SERCOS_SLAVECYCLEFACTOR))
            {
                string factor = _connector.HostParameterSet.GetParameter(Sercos3Constants.SERCOS_SLAVECYCLEFACTOR).Value;
                if (!string.IsNullOrEmpty(factor))
                {
                    UInt32 uiFactor;
                    UInt32.TryParse(factor, out uiFactor);
                    if (uiFactor >= _numCycleFactor.Minimum && uiFactor <= _numCycleFactor.Maximum)
                    {
                        _numCycleFactor.Value = uiFactor;
                    }
                }
            }

            // The SMP panel appears only when the connector has the safety-connection count. The
            // model is recreated and cleared on each Reload, so no nodes from an earlier load
            // remain.
            _panelSMP.Visible = _connector.HostParameterSet.Contains(Sercos3Constants.NUMBEROFSAFETYCONNECTIONSSMP);
            if (_panelSMP.Visible)
            {
                _model = new SMPConfigModel(_parametersTree);
                _parametersTree.Model = _model;               
                _model.Clear();

                // sLayer counts the connections added so far and also serves as the index into the
                // SMP container list of the first SCP type.
                UInt32 sLayer = 0;
                EIDN eidn = new EIDN();

                List<SMPConnection> listConnections = Sercos3Notification.LoadConnections(_connector);
                if (helper.SCPType != null && helper.SCPType.Length > 0)
                {
                    SDDML.SCPType scpType = helper.SCPType[0];
                    foreach (SMPConnection connection in listConnections)
                    {
                        bool bAdd = false;
                        // Each loaded connection's length is shown 2 smaller than stored, and Save
                        // adds the 2 back when writing the length sub-element. Example: stored 10,
                        // shown 8, saved as 10 again.
                        connection.uiLengthOfConnection = (UInt16)(connection.uiLengthOfConnection - 2);

                        foreach (UInt32 IDN in connection.liConnections)
                        {
                            eidn.Bin = IDN;
                            // A connection is listed when any of its IDNs is IDN1101 or IDN1517
                            // with bPParameter false and usParamSet 0.
                            if (eidn.uiIDN == Sercos3Constants.IDN1101 || eidn.uiIDN == Sercos3Constants.IDN1517)
                            {
                                if (eidn.bPParameter == false && eidn.usParamSet == 0)
                                {
                                    if (scpType != null && scpType is SDDML.SubDeviceTypeSCP)
                                    {
                                        SDDML.SubDeviceTypeSCP smpType = scpType as SDDML.SubDeviceTypeSCP;
                                        // Container limits are copied only when the first SCP type
                                        // is a sub-device SCP with enough containers. The
                                        // container at index sLayer belongs to the next connection
                                        // added; for example, the first added connection takes
                                        // Container[0] and becomes node 1.
                                        if (smpType.Classes != null && smpType.Classes.SercosMessagingProtocol != null &&
                                            smpType.Classes.SercosMessagingProtocol.Container.Length > sLayer)
                                        {
                                            SDDML.SCP_SMP_StructureTypeContainer container =
                                                smpType.Classes.SercosMessagingProtocol.Container[sLayer];
                                            connection.uiMinLengthOfContainer = (UInt16)container.MinLengthOfContainer;
                                            connection.uiMaxLengthOfContainer = (UInt16)container.MaxLengthOfContainer;
                                        }
                                    }

                                    bAdd = true;
                                }
                            }
                        }
                        if (bAdd)
                        {
                            sLayer++;
                            _model.AddNode(sLayer, connection);
                        }
                    }
                }

                // Columns are sized once all nodes are in place.
                AdjustColumnWidths();
            }
            // The module diagnosis box appears only when its parameter exists. An unreadable
            // stored value unchecks it.
            _panelModuleDiagnosis.Visible = false;
            if (_connector.HostParameterSet.Contains(Sercos3Constants.SERCOS_MODULEDIAGNOSIS))
            {
                _panelModuleDiagnosis.Visible = true;
                string value = _connector.HostParameterSet.GetParameter(Sercos3Constants.SERCOS_MODULEDIAGNOSIS).Value;
                if (!string.IsNullOrEmpty(value))
                {
                    bool bValue;
                    bool.TryParse(value, out bValue);
                    _ckbEnableModuleDiagnosis.Checked = bValue;
                }
            }
            // Lowered only on this normal exit. After it, handlers treat control changes as user
            // edits again.
            _bReloadActive = false;
        }

        /// <summary>
        /// Resizes each column of the SMP tree in turn through the tree's own AdjustColumnWidth.
        /// </summary>
        private void AdjustColumnWidths()
        {
            for (int i = 0; i < _parametersTree.Columns.Count; i++)
            {
                _parametersTree.AdjustColumnWidth(i, true);
            }
        }

        #region IEditorPage Member

        /// <summary>
        /// Writes the control values back to the connector's host parameters when the page has
        /// changed. Missing parameters for the cycle factor, the connection check and the
        /// configuration are created in the General Parameters section. The other parameters are
        /// written only when they already exist. bCommit is not read here.
        /// </summary>
        public void Save(bool bCommit)
        {
            // _bChanged is cleared before writing, so a second Save without new edits writes
            // nothing.
            if (_bChanged)
            {
                _bChanged = false;

                IConnector _connector = ConnectorEditorFrame.GetConnector(ConnectorId, true);

                if (_connector != null)
                {
                    // Raised while writing. If a write raises ParameterChanged, the Reload it
                    // triggers then returns at once instead of overwriting the controls being
                    // read.
                    _bReloadActive = true;

                    if (_connector.HostParameterSet.Contains(Sercos3Constants.SERCOS_SLAVEOPTIONAL))
                    {
                        _connector.HostParameterSet.GetParameter(Sercos3Constants.SERCOS_SLAVEOPTIONAL).Value = _ckbSlaveOptional.Checked.ToString();
                    }

                    if (_connector.HostParameterSet.Contains(Sercos3Constants.SERCOS_SLAVESERCOSADDRESS))
                    {
                        // Numerical mode stores the spin box text. Otherwise the read-only text
                        // box value is stored, which is the value Reload put there.
                        if (SercosIIIAdaption.UseAddressesNumerical)
                        {
                            _connector.HostParameterSet.GetParameter(
                                Sercos3Constants.SERCOS_SLAVESERCOSADDRESS).Value = _numSercosAddress.Text;
                        }
                        else
                        {
                            _connector.HostParameterSet.GetParameter(Sercos3Constants.SERCOS_SLAVESERCOSADDRESS).Value = _tbSercosAddress.Text;
                        }
                    }
                    if (_connector.HostParameterSet.Contains(Sercos3Constants.SERCOS_SLAVEDEVICENUMBER))
                    {
                        _connector.HostParameterSet.GetParameter(Sercos3Constants.SERCOS_SLAVEDEVICENUMBER).Value = _tbDeviceNumber.Text;
                    }
                    // The topology address is written only in numerical mode and only when it is
                    // not derived from the index. In text mode nothing is written for it.
                    if (!_bTopoloyByIndex && _connector.HostParameterSet.Contains(Sercos3Constants.SERCOS_SLAVETOPOLOGICALADDRESS))
                    {
                        if (SercosIIIAdaption.UseAddressesNumerical)
                        {
                            _connector.HostParameterSet.GetParameter(
                                Sercos3Constants.SERCOS_SLAVETOPOLOGICALADDRESS).Value = _numTopAddress.Text;
                        }
                    }
                    
                    if (_connector.HostParameterSet.Contains(Sercos3Constants.SERCOS_SLAVELABELCHECK))
                    {
                        // Example: with both boxes checked, CHECK_VENDOR | CHECK_DEVICE is stored
                        // as a decimal string; with neither checked, 0 is stored.
                        UInt32 label = 0;
                        if (_ckbVendorID.Checked)
                        {
                            label |= Sercos3Constants.CHECK_VENDOR;
                        }
                        if (_ckbDeviceID.Checked)
                        {
                            label |= Sercos3Constants.CHECK_DEVICE;
                        }

                        _connector.HostParameterSet.GetParameter((long)Sercos3Constants.SERCOS_SLAVELABELCHECK).Value = label.ToString();
                    }

                    // When the cycle-factor parameter is missing, it is created as std:UINT. A
                    // failed cast to IParameterSet2 is caught and leaves set null, so nothing is
                    // created or written.
                    if (SercosIIIAdaption.SupportCycletimeFactor)
                    {
                        IParameter cycleFactor = null;
                        if (_connector.HostParameterSet.Contains(Sercos3Constants.SERCOS_SLAVECYCLEFACTOR))
                        {
                            cycleFactor = _connector.HostParameterSet.GetParameter(Sercos3Constants.SERCOS_SLAVECYCLEFACTOR);
                        }
                        else
                        {
                            IParameterSet2 set = null;
                            IStringTable stringTable = null;
                            try
                            {
                                set = (IParameterSet2)_connector.HostParameterSet;
                                stringTable = set.StringTable;
                            }
                            catch
                            { }
                            if (set != null)
                            {
                                IStringRef strName = stringTable.CreateStringRef("", "", "Cycle time factor");
                                IStringRef strDesc = stringTable.CreateStringRef("", "", "");
                                PELTELOR.ElreVia.DeviceObject.IParameterSection2 section = SectionHelper.GetOrCreateSection(set, null, "General Parameters");
                                if (section != null)
                                {
                                    cycleFactor = set.AddParameter(Sercos3Constants.SERCOS_SLAVECYCLEFACTOR, strName, strDesc,
                                        AccessRight.Read, AccessRight.Read, ChannelType.None, "std:UINT", section);
                                }
                            }
                        }
                        if (cycleFactor != null)
                        {
                            // Written as the spin box's decimal value, for example 4.
                            cycleFactor.Value = _numCycleFactor.Value.ToString();
                        }
                        // The connection check is stored here only when the settings panel was
                        // shown, meaning the device has a watchdog or clock-sync SCP type.
                        // Otherwise this block leaves it alone.
                        if (_panelSettings.Visible)
                        {
                            IParameter connectionCheck = null;
                            if (_connector.HostParameterSet.Contains(Sercos3Constants.SERCOS_SLAVECONNECTIONCHECK))
                            {
                                connectionCheck = _connector.HostParameterSet.GetParameter(Sercos3Constants.SERCOS_SLAVECONNECTIONCHECK);
                            }
                            else
                            {
                                IParameterSet2 set = null;
                                IStringTable stringTable = null;
                                try
                                {
                                    set = (IParameterSet2)_connector.HostParameterSet;
                                    stringTable = set.StringTable;
                                }
                                catch
                                { }
                                if (set != null)
                                {
                                    IStringRef strName = stringTable.CreateStringRef("", "", "Connection check mode");
                                    IStringRef strDesc = stringTable.CreateStringRef("", "", "");
                                    PELTELOR.ElreVia.DeviceObject.IParameterSection2 section = SectionHelper.GetOrCreateSection(set, null, "General Parameters");
                                    if (section != null)
                                    {
                                        connectionCheck = set.AddParameter(Sercos3Constants.SERCOS_SLAVECONNECTIONCHECK, strName, strDesc,
                                            AccessRight.Read, AccessRight.Read, ChannelType.None, "std:USINT", section);
                                    }
                                }
                            }
                            if (connectionCheck != null)
                            {
                                // The entry is stored by its label: Async, Async_WD or Sync. No
                                // selection stores 0.
                                int index = Array.IndexOf(new object[] { strings.ConnectionSettingType2, strings.ConnectionSettingType1, strings.ConnectionSettingClockSync }, _cbxConnectionSetting.SelectedItem);
                                byte b = 0;
                                switch (index)
                                {
                                    case 0:
                                        b = (byte)ConnectionCheck.Async;
                                        break;
                                    case 1:
                                        b = (byte)ConnectionCheck.Async_WD;
                                        break;
                                    case 2:
                                        b = (byte)ConnectionCheck.Sync;
                                        break;
                                    default:
                                        b = 0;
                                        break;
                                }
                                connectionCheck.Value = b.ToString();
                            }
                        }
                    }

                    // One local variable is reused for three parameters in turn: the default flag
                    // (std:BOOL), the configuration index (std:INT) and the connection check
                    // (std:USINT), each created when missing. This block runs after the
                    // cycle-factor block, so when both write the connection check, the value from
                    // _cbxConnectionSetting1 is the one kept.
                    if (SercosIIIAdaption.SupportConfigurationParameter)
                    {
                        IParameter _connectionConfigDefault = null;
                        if (_connector.HostParameterSet.Contains(Sercos3Constants.SERCOS_CONNECTIONCONFIGDEFAULT))
                        {
                            _connectionConfigDefault = _connector.HostParameterSet.GetParameter(Sercos3Constants.SERCOS_CONNECTIONCONFIGDEFAULT);
                        }
                        else
                        {
                            IParameterSet2 set = null;
                            IStringTable stringTable = null;
                            try
                            {
                                set = (IParameterSet2)_connector.HostParameterSet;
                                stringTable = set.StringTable;
                            }
                            catch
                            { }
                            if (set != null)
                            {
                                IStringRef strName = stringTable.CreateStringRef("", "", "ConfigurationWithDefault");
                                IStringRef strDesc = stringTable.CreateStringRef("", "", "");
                                PELTELOR.ElreVia.DeviceObject.IParameterSection2 section = SectionHelper.GetOrCreateSection(set, null, "General Parameters");
                                if (section != null)
                                {
                                    _connectionConfigDefault = set.AddParameter(Sercos3Constants.SERCOS_CONNECTIONCONFIGDEFAULT, strName, strDesc,
                                        AccessRight.Read, AccessRight.Read, ChannelType.None, 
                                        "std:BOOL", section);
                                }
                            }
                        }
                        if (_connectionConfigDefault != null)
                        {
                            _connectionConfigDefault.Value = _ckbDefault.Checked.ToString();
                        }
                        
                        if (_connector.HostParameterSet.Contains(Sercos3Constants.SERCOS_CONNECTIONCONFIG))
                        {
                            _connectionConfigDefault = _connector.HostParameterSet.GetParameter(
                            Sercos3Constants.SERCOS_CONNECTIONCONFIG);
                        }
                        else
                        {
                            IParameterSet2 set = null;
                            IStringTable stringTable = null;
                            try
                            {
                                set = (IParameterSet2)_connector.HostParameterSet;
                                stringTable = set.StringTable;
                            }
                            catch
                            { }
                            if (set != null)
                            {
                                IStringRef strName = stringTable.CreateStringRef("", "", "ConfigurationWithValue");
                                IStringRef strDesc = stringTable.CreateStringRef("", "", "");
                                PELTELOR.ElreVia.DeviceObject.IParameterSection2 section = SectionHelper.GetOrCreateSection(set, null, "General Parameters");
                                if (section != null)
                                {
                                    _connectionConfigDefault = set.AddParameter(Sercos3Constants.SERCOS_CONNECTIONCONFIG, strName, strDesc,
                                        AccessRight.Read, AccessRight.Read, ChannelType.None,
                                        "std:INT", section);
                                }
                            }
                        }
                        if (_connectionConfigDefault != null)
                        {
                            // Stores the combo index, which is -1 when nothing is selected.
                            _connectionConfigDefault.Value = _cbConfiguration.SelectedIndex.ToString();                            
                        }

                        // Reset so that a failed lookup or creation of the connection check
                        // doesn't write into the configuration parameter held from the previous
                        // step.
                        _connectionConfigDefault = null;
                        if (_connector.HostParameterSet.Contains(Sercos3Constants.SERCOS_SLAVECONNECTIONCHECK))
                        {
                            _connectionConfigDefault = _connector.HostParameterSet.GetParameter(
                                Sercos3Constants.SERCOS_SLAVECONNECTIONCHECK);
                        }
                        else
                        {
                            IParameterSet2 set = null;
                            IStringTable stringTable = null;
                            try
                            {
                                set = (IParameterSet2)_connector.HostParameterSet;
                                stringTable = set.StringTable;
                            }
                            catch
                            { }
                            if (set != null)
                            {
                                IStringRef strName = stringTable.CreateStringRef("", "", "Connection check mode");
                                IStringRef strDesc = stringTable.CreateStringRef("", "", "");
                                PELTELOR.ElreVia.DeviceObject.IParameterSection2 section = SectionHelper.GetOrCreateSection(set, null, "General Parameters");
                                if (section != null)
                                {
                                    _connectionConfigDefault = set.AddParameter(Sercos3Constants.SERCOS_SLAVECONNECTIONCHECK, strName, strDesc,
                                        AccessRight.Read, AccessRight.Read, ChannelType.None,
                                        "std:USINT", section);
                                }
                            }
                        }
                        if (_connectionConfigDefault != null)
                        {
                            // Same label-to-value mapping as in the settings block: Async,
                            // Async_WD or Sync, and 0 when nothing is selected.
                            int index = Array.IndexOf(new object[] { strings.ConnectionSettingType2, strings.ConnectionSettingType1, strings.ConnectionSettingClockSync }, _cbxConnectionSetting1.SelectedItem);
                            byte b = 0;
                            switch (index)
                            {
                                case 0:
                                    b = (byte)ConnectionCheck.Async;
                                    break;
                                case 1:
                                    b = (byte)ConnectionCheck.Async_WD;
                                    break;
                                case 2:
                                    b = (byte)ConnectionCheck.Sync;
                                    break;
                                default:
                                    b = 0;
                                    break;
                            }
                            _connectionConfigDefault.Value = b.ToString();
                        }
                    }

                    // Each SMP node's connection length is written back with the 2 that Reload
                    // removed added again. Nodes whose parameter is missing, or has no length
                    // sub-element, are skipped.
                    foreach (TreeTableViewNode node in _parametersTree.Nodes)
                    {
                        SMPNode smpNode = _parametersTree.GetModelNode(node) as SMPNode;
                        IParameter parameter = _connector.HostParameterSet.GetParameter(smpNode.Connection.lParameterID);
                        if (parameter != null)
                        {
                            if (parameter.SubElements.Contains(Sercos3DeviceDescriptionConverter.SERCOS_PARAMETER_CONLENGTH))
                            {
                                UInt32 newValue = smpNode.Connection.uiLengthOfConnection + 2;
                                parameter.SubElements[Sercos3DeviceDescriptionConverter.SERCOS_PARAMETER_CONLENGTH].Value = newValue.ToString();
                            }
                        }
                    }
                    // Stored with bool.ToString, which Reload reads back with bool.TryParse.
                    if (_connector.HostParameterSet.Contains(Sercos3Constants.SERCOS_MODULEDIAGNOSIS))
                    {
                        _connector.HostParameterSet.GetParameter(Sercos3Constants.SERCOS_MODULEDIAGNOSIS).Value = _ckbEnableModuleDiagnosis.Checked.ToString();
                    }

                    _bReloadActive = false;
                }
            }
        }
        

        /// <summary>
        /// Shared change handler. Outside Reload and Save it marks the page changed when the
        /// connector can be fetched, and it reloads the controls when it cannot.
        /// </summary>
        private void SetProjectChange(object sender, EventArgs e)
        {
            if (!_bReloadActive)
            {
                IConnector _connector = ConnectorEditorFrame.GetConnector(ConnectorId, true);
                if (_connector != null)
                {
                    _bChanged = true;
                }
                else
                {
                    Reload();
                }
            }
        }

        /// <summary>
        /// Runs on every paint of the page to refresh the state that depends on the master: the
        /// address enable rules and the master cycle time. Unlike Reload, a version that fails to
        /// parse changes nothing here, and no spin box value is reset. Any exception during the
        /// lookup is swallowed.
        /// </summary>
        private void SercosSlavePage_Paint(object sender, PaintEventArgs e)
        {
            IConnector _connector = ConnectorEditorFrame.GetConnector(_ConnectorId, false);
            if (_connector != null)
            {
                // Evaluate the master's version and cycle time to enable the address controls
                try
                {
                    System.Guid guidMaster = _connector.GetDeviceObject().MetaObject.ParentObjectGuid;
                    // A slave without a parent object has no master to read.
                    if (guidMaster != System.Guid.Empty)
                    {
                        PELTELOR.ElreVia.Core.Objects.IMetaObject masterMetaObject = PELTELOR.ElreVia.Core.SystemInstances.ObjectMgr.GetObjectToRead(_connector.GetDeviceObject().MetaObject.ProjectHandle, guidMaster);
                        if (masterMetaObject != null && masterMetaObject.Object is PELTELOR.ElreVia.DeviceObject.IDeviceObject)
                        {
                            PELTELOR.ElreVia.DeviceObject.IDeviceObject master = (PELTELOR.ElreVia.DeviceObject.IDeviceObject)masterMetaObject.Object;

                            foreach (PELTELOR.ElreVia.DeviceObject.IConnector children in master.Connectors)
                            {
                                string value;
                                if (children.HostParameterSet.Contains(Sercos3Constants.SERCOS_MASTERCOMVERSION))
                                {
                                    value = children.HostParameterSet.GetParameter(Sercos3Constants.SERCOS_MASTERCOMVERSION).Value;
                                    try
                                    {
                                        UInt64 masterVersion;
                                        if (UInt64.TryParse(value, out masterVersion))
                                        {
                                            if (masterVersion == 0)
                                            {
                                                _numSercosAddress.Enabled = true;
                                                _numTopAddress.Enabled = false;
                                            }
                                            else
                                            {
                                                _numSercosAddress.Enabled = true;
                                                _numTopAddress.Enabled = true;
                                            }
                                        }
                                    }
                                    catch
                                    {
                                        // tolerate incorrect VersionValue
                                    }
                                }
                                // Each master connector that holds a cycle time overwrites
                                // _uiMasterCycleTime and updates the result label at once. Text
                                // that fails to parse sets it to 0, which leaves the label as it
                                // is.
                                if (children.HostParameterSet.Contains(Sercos3Constants.SERCOS_MASTERCYCLETIME))
                                {
                                    value = children.HostParameterSet.GetParameter(
                                                    Sercos3Constants.SERCOS_MASTERCYCLETIME).Value;
                                    if (!string.IsNullOrEmpty(value))
                                    {
                                        UInt32.TryParse(value, out _uiMasterCycleTime);
                                        CalcResultCycleTime();
                                    }
                                }
                            }
                        }
                    }
                }
                catch
                {
                    // tolerate incorrect VersionValue or CycleValue
                }
            }
        }

        /// <summary>
        /// Both identification check boxes only mark the page changed. Save rebuilds the label bits
        /// from them.
        /// </summary>
        private void _ckbDeviceID_CheckedChanged(object sender, EventArgs e)
        {
            SetProjectChange(sender, e);
        }

        private void _ckbVendor_CheckedChanged(object sender, EventArgs e)
        {
            SetProjectChange(sender, e);
        }

        /// <summary>
        /// Applies a primary-mode choice at once. The matching phase-2 item gets the mode number
        /// and the whole list is saved through Sercos3ConfigHelper, without waiting for Save and
        /// without setting _bChanged. Nothing happens during Reload, when no connector is returned,
        /// or when no phase-2 list was loaded.
        /// </summary>
        private void comboBox1_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (!_bReloadActive &&
                _comboPrimaryMode.SelectedItem != null &&
                _comboPrimaryMode.SelectedItem is PrimaryModeObjects)
            {
                PrimaryModeObjects PrimaryMode = _comboPrimaryMode.SelectedItem as PrimaryModeObjects;
                IConnector _connector = ConnectorEditorFrame.GetConnector(ConnectorId, true);
                if (_connector != null && _arrayPhase2 != null)
                {
                    Sercos3ConfigHelper confighelper = new Sercos3ConfigHelper(_connector);
                    foreach (IDNITEM item in _arrayPhase2)
                    {

                        // Only the first matching item is changed. If none matches, the list is
                        // saved unchanged.
                        if (item.EIDN.Bin == SercosIIIAdaption.PrimaryModeParameterNumber) // 0x00000020
                        {
                            item.stValue = PrimaryMode.Mode.ToString();
                            break;
                        }
                    }
                    confighelper.SaveParametersPhase2(_connector, _arrayPhase2);
                }
            }
        }

        public string PageIdentifier
        {
            get { return Sercos3Constants.SERCOSIIISLAVEPAGE; }
        }

        #endregion

        /// <summary>
        /// The result label is recomputed even during Reload, because CalcResultCycleTime has no
        /// guard; only the change marking is skipped then.
        /// </summary>
        private void _numCycleFactor_ValueChanged(object sender, EventArgs e)
        {
            CalcResultCycleTime();
            SetProjectChange(sender, e);
        }

        /// <summary>
        /// Shows the master cycle time multiplied by the factor, in nanoseconds. For example,
        /// 250000 and factor 4 display "= 1000000 ns". The product is a decimal because the factor
        /// is one. Without a master cycle time the label keeps its text.
        /// </summary>
        private void CalcResultCycleTime()
        {
            if (_uiMasterCycleTime != 0)
            {
                _lblResultTime.Text = "= " + (_uiMasterCycleTime * _numCycleFactor.Value) + " ns";
            }
        }

        /// <summary>
        /// Checking the default box resets both the configuration combo and the connection-check
        /// combo to entry 0 and marks the change. The enable states are updated in every case,
        /// during Reload too, by the same rules Reload applies.
        /// </summary>
        private void _ckbDefault_CheckedChanged(object sender, EventArgs e)
        {
            if (!_bReloadActive)
            {
                if (_ckbDefault.Checked)
                {
                    _cbConfiguration.SelectedIndex = 0;
                    _cbxConnectionSetting1.SelectedIndex = 0;
                }
                SetProjectChange(sender, e);
            }
            if (_bHasVarCfg)
            {
                _cbConfiguration.Enabled = !_ckbDefault.Checked;
            }
            if (_cbxConnectionSetting1.Items.Count > 1)
            {
                _cbxConnectionSetting1.Enabled = !_ckbDefault.Checked;
            }
        }

        /// <summary>
        /// Marks a configuration change only outside Reload, so the index that Reload assigns
        /// doesn't count as an edit.
        /// </summary>
        private void _cbConfiguration_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (!_bReloadActive)
            {
                SetProjectChange(sender, e);
            }
        }

        /// <summary>
        /// Accepted edits in the SMP tree only mark the change. Save reads the lengths back from
        /// the tree nodes.
        /// </summary>
        private void _parametersTree_AfterEditAccepted(object sender, TreeTableViewEditEventArgs e)
        {
            if (!_bReloadActive)
            {
                SetProjectChange(sender, e);
            }
        }

        /// <summary>
        /// Consumes the deferred flag set by _ehParameterChanged. The flag is cleared before
        /// Reload, so a paint caused by the reload doesn't reload again.
        /// </summary>
        private void _parametersTree_Paint(object sender, PaintEventArgs e)
        {
            if (_bSMPChanged)
            {
                _bSMPChanged = false;
                Reload();
            }
        }

        /// <summary>
        /// Shared by both connection-check combos. Save reads the selection back by its label.
        /// </summary>
        private void _cbxConnectionSetting_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (!_bReloadActive)
            {
                SetProjectChange(sender, e);
            }
        }

        /// <summary>
        /// Marks the diagnosis change only outside Reload. Save writes the check state only when
        /// the diagnosis parameter exists.
        /// </summary>
        private void _ckbEnableModuleDiagnosis_CheckedChanged(object sender, EventArgs e)
        {
            if (!_bReloadActive)
            {
                SetProjectChange(sender, e);
            }
        }
    }
}
