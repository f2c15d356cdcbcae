/*
 * Edits the Ethernet-over-EtherCAT settings of an EtherCAT slave: an enable checkbox, a virtual
 * MAC address, a choice between IP port and switch port, and IP address, subnet mask, gateway, DNS
 * server and DNS name fields. Reload copies the connector's host parameters into the controls, and
 * fills in a MAC derived from the slave address and a DNS name from the device object when none is
 * stored. Control events mark the page changed through SetProjectChange, which ignores them while
 * _bReloadActive is set. Save writes the values back only on a commit after a change, first
 * creating any missing parameter in an "EoE" section. OnOffControls keeps enablement and the
 * default MAC consistent after each load and toggle.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

using PELTELOR.ElreVia;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.DeviceEditor;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.Controls.Controls;

namespace PELTELOR.ElreVia.Ethercat
{
	/// <summary>
	/// Help-ID for CTRL-F1, F1 and the "?" button
	/// </summary>
	[AssociatedOnlineHelpTopic("core_EtherCAT_Configuration_Editor.chm::/_ecat_edt_slave_eoe_settings.htm")] // online help topic for F1 (incl. "?"-button) and stand-alone help
	[AssociatedOnlineHelpTopic("core_EtherCAT_Configuration_Editor.chm::/Ethernet_over_EtherCAT.htm")] // online help topic for F1 (incl. "?"-button) and stand-alone help
	[AssociatedOnlineHelpTopic("elrevia.chm::/core_deviceeditorethercat_editor_home.htm")] // for CTRL-F1 => topic 'Editor'
	[AssociatedOnlineHelpTopic("core.DeviceEditorEtherCat.Editor.chm::/Ethernet_over_EtherCAT.htm")]
	public class EOESettingsPage : UserControl, IEditorPage, IEditorPageAppearance
	{
        /// <summary>
        /// Supplies the connector and the device object; Reload, Save and SetProjectChange (outside
        /// a reload) all dereference it, so it must be set before any of them runs.
        /// </summary>
        private PELTELOR.ElreVia.DeviceEditor.IConnectorEditorFrame _ParentFrame;
        private int _ConnectorId;
        /// <summary>
        /// May be null; OnOffControls then skips the XML check and leaves the port choice to the
        /// user.
        /// </summary>
        private EthercatSlaveConnectorEditor _editor;
        /// <summary>
        /// True only while Reload runs, so the change events raised by its own control assignments
        /// are not counted as user edits.
        /// </summary>
        private bool _bReloadActive;
        /// <summary>
        /// Set by SetProjectChange and cleared at the start of a committing Save; Save writes
        /// nothing while it is false.
        /// </summary>
        private bool _bChanged = false;
        /// <summary>
        /// Source of the last two bytes of the default MAC; Reload fills it, and the value carries
        /// over to a later Reload unless that Reload overwrites it.
        /// </summary>
        private int _iSlaveAddress = 0;

        private System.ComponentModel.IContainer components = null;
        private ExpandableGroupBox _grpSettings;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.CheckBox _ckbVirtualPort;
        private System.Windows.Forms.TextBox _tbVirtualMACId;
        private System.Windows.Forms.RadioButton _rbIPPort;
        private System.Windows.Forms.RadioButton _rbSwitchPort;
        private IPAddressControl _SubnetMask;
        private IPAddressControl _IpAddress;
        private System.Windows.Forms.Label _lblDNSName;
        private System.Windows.Forms.Label _lblDNSServer;
        private System.Windows.Forms.Label _lblDefaultGateway;
        private System.Windows.Forms.Label _lblSubnetMask;
        private System.Windows.Forms.Label _lblIPAddress;
        private System.Windows.Forms.TextBox _tbDNSName;
        private IPAddressControl _DNSServer;
        private IPAddressControl _DefaultGateway;
        private ExpandableGroupBox _grpIPSettings;
        private System.Windows.Forms.ErrorProvider errorProvider1;

		public EOESettingsPage()
		{
			InitializeComponent();
		}

        /// <summary>
        /// The connector editor frame where the panel is shown
        /// </summary>
        public PELTELOR.ElreVia.DeviceEditor.IConnectorEditorFrame ConnectorEditorFrame
        {
            get { return _ParentFrame; }
            set { _ParentFrame = value; }
        }
        /// <summary>
        /// This panel is shown with this connector
        /// </summary>
        public int ConnectorId
        {
            get { return _ConnectorId; }
            set { _ConnectorId = value; }
        }

        /// <summary>
        /// The corresponding connector editor.
        /// </summary>
        internal EthercatSlaveConnectorEditor Editor
        {
            get { return _editor; }
            set { _editor = value; }
        }

        /// <summary>
        /// Called when the GUI elements should be loaded.
        /// </summary>
        public void Reload()
        {
            try
            {
                // Must be set before any control is touched, because each assignment below can
                // raise a change event.
                _bReloadActive = true;

                #region Load the GUI elements from the connector
                IConnector connector = ConnectorEditorFrame.GetConnector(ConnectorId, false);
                Core.Objects.IMetaObject metaObject = ConnectorEditorFrame.GetAssociatedDeviceObject(false).MetaObject;

                #region Set 'Default Address' used in the IP Address according to the slave's fixed address.
                // The slave's fixed address, when present and numeric, becomes the base of the
                // default MAC.
                if (connector.HostParameterSet.Contains(ETCConstants.ETC_PHYSADRPARAADR))
                {
                    string value = ((DeviceObject.IDataElement)connector.HostParameterSet.GetParameter((long)ETCConstants.ETC_PHYSADRPARAADR)).Value;
                    // Int32.TryParse writes 0 for non-numeric text, which sends the code into the
                    // fallback below; an empty value leaves the previous address untouched.
                    if (!String.IsNullOrEmpty(value))
                        Int32.TryParse(value, out _iSlaveAddress);
                }
                // Fallback when no usable fixed address exists: the auto address plus 1001, e.g.
                // an auto address of 5 gives 1006.
                if (_iSlaveAddress == 0 && metaObject != null)
                    _iSlaveAddress = ETCHelper.CalculateAutoAddress(metaObject.ObjectGuid, metaObject.ProjectHandle) + 1001;
                #endregion

                DeviceObject.IParameter iParameter = null;
                // Boolean.TryParse yields false on text it cannot parse, so such a value unchecks
                // the box; an absent or empty parameter leaves the checkbox as it was.
                if (connector.HostParameterSet.Contains(ETCConstants.ETC_EOE_ENABLED))
                {
                    iParameter = connector.HostParameterSet.GetParameter(ETCConstants.ETC_EOE_ENABLED);
                    if (!String.IsNullOrEmpty(((DeviceObject.IDataElement)iParameter).Value))
                    {
                        bool bEnabled;
                        Boolean.TryParse(((DeviceObject.IDataElement)iParameter).Value, out bEnabled);
                        _ckbVirtualPort.Checked = bEnabled;
                    }
                }

                // The MAC, the port choice and the IP values are loaded only while EoE is enabled;
                // otherwise the controls keep their current contents.
                if(_ckbVirtualPort.Checked)
                {
                    // If no MAC is stored, the default-constructed address is shown; when both of
                    // its words are zero, OnOffControls later replaces it with the slave-derived
                    // default.
                    MacAddress address = new MacAddress();
                    if( connector.HostParameterSet.Contains(ETCConstants.ETC_EOE_VIRTUALMACID) )
                    {
                        iParameter = connector.HostParameterSet.GetParameter(ETCConstants.ETC_EOE_VIRTUALMACID);
                        if (!String.IsNullOrEmpty(((DeviceObject.IDataElement)iParameter).Value))
                        {
                            // The stored string is converted into 6 bytes; the four IP parameters
                            // below are converted into 4 bytes each.
                            byte[] abAddress = PrmDataUtil.ConvertStringToArray(((DeviceObject.IDataElement)iParameter).Value, 6);
                            address.SetMacAddress(abAddress);
                        }
                    }
                    _tbVirtualMACId.Text = address.GetDashedMacAddress();

                    if (connector.HostParameterSet.Contains(ETCConstants.ETC_EOE_IPPORTENABLED))
                    {
                        iParameter = connector.HostParameterSet.GetParameter(ETCConstants.ETC_EOE_IPPORTENABLED);
                        if (!String.IsNullOrEmpty(((DeviceObject.IDataElement)iParameter).Value))
                        {
                            bool _bIPPort;
                            Boolean.TryParse(((DeviceObject.IDataElement)iParameter).Value, out _bIPPort);
                            // Setting this to true unchecks the switch radio, which shares the
                            // same parent group.
                            _rbIPPort.Checked = _bIPPort;
                        }
                    }

                    if (connector.HostParameterSet.Contains(ETCConstants.ETC_EOE_IPADDRESS))
                    {
                        iParameter = connector.HostParameterSet.GetParameter(ETCConstants.ETC_EOE_IPADDRESS);
                        if (!String.IsNullOrEmpty(((DeviceObject.IDataElement)iParameter).Value))
                        {
                            byte[] abAddress = PrmDataUtil.ConvertStringToArray(((DeviceObject.IDataElement)iParameter).Value, 4);
                            _IpAddress.SetAddressBytes(abAddress);
                        }
                    }

                    if (connector.HostParameterSet.Contains(ETCConstants.ETC_EOE_SUBNETMASK))
                    {
                        iParameter = connector.HostParameterSet.GetParameter(ETCConstants.ETC_EOE_SUBNETMASK);
                        if (!String.IsNullOrEmpty(((DeviceObject.IDataElement)iParameter).Value))
                        {
                            byte[] abAddress = PrmDataUtil.ConvertStringToArray(((DeviceObject.IDataElement)iParameter).Value, 4);
                            _SubnetMask.SetAddressBytes(abAddress);
                        }
                    }

                    if (connector.HostParameterSet.Contains(ETCConstants.ETC_EOE_DEFAULTGATEWAY))
                    {
                        iParameter = connector.HostParameterSet.GetParameter(ETCConstants.ETC_EOE_DEFAULTGATEWAY);
                        if (!String.IsNullOrEmpty(((DeviceObject.IDataElement)iParameter).Value))
                        {
                            byte[] abAddress = PrmDataUtil.ConvertStringToArray(((DeviceObject.IDataElement)iParameter).Value, 4);
                            _DefaultGateway.SetAddressBytes(abAddress);
                        }
                    }

                    if (connector.HostParameterSet.Contains(ETCConstants.ETC_EOE_DNSSERVER))
                    {
                        iParameter = connector.HostParameterSet.GetParameter(ETCConstants.ETC_EOE_DNSSERVER);
                        if (!String.IsNullOrEmpty(((DeviceObject.IDataElement)iParameter).Value))
                        {
                            byte[] abAddress = PrmDataUtil.ConvertStringToArray(((DeviceObject.IDataElement)iParameter).Value, 4);
                            _DNSServer.SetAddressBytes(abAddress);
                        }
                    }
                }

                // The DNS name is read whether or not EoE is enabled; the single quotes that Save
                // wraps around it are stripped.
                if (connector.HostParameterSet.Contains(ETCConstants.ETC_EOE_DNSNAME))
                {
                    iParameter = connector.HostParameterSet.GetParameter(ETCConstants.ETC_EOE_DNSNAME);
                    if (!String.IsNullOrEmpty(((DeviceObject.IDataElement)iParameter).Value))
                        _tbDNSName.Text = ((DeviceObject.IDataElement)iParameter).Value.Replace("'", String.Empty);
                }
                // With no stored name, the device object's name is used, cut to 31 characters to
                // match the STRING(31) type that Save declares; a 40-character name keeps its
                // first 31.
                if (String.IsNullOrEmpty(_tbDNSName.Text))
                {
                    string name = metaObject.Name;
                    if (name.Length > 31)
                        name = name.Substring(0, 31);
                    _tbDNSName.Text = name;
                }
                #endregion

                // Runs while the reload flag is still set, so a generated default MAC or a forced
                // IP port does not mark the page changed.
                OnOffControls();
            }
            catch
            {
            }
            finally
            {
                // Cleared in finally, so later user edits are recorded even if loading threw and
                // the exception was discarded.
                _bReloadActive = false;
            }
        }

        /// <summary>
        /// Called when the values should be stored in the parameters
        /// </summary>
        public void Save(bool bCommit)
        {
            // Saving only on a commit after a real edit keeps the connector's parameters untouched
            // when the user changed nothing.
            if (bCommit && _bChanged)
            {
                // Reset before writing, so a later Save without new edits does nothing.
                _bChanged = false;
                IConnector connector = ConnectorEditorFrame.GetConnector(ConnectorId, true);
                #region Save elementary device operation parameters into connector
                if (connector != null)
                {
                    IParameterSection2 _seceoe = null;
                    IParameterSet2 paramSet = null;
                    IStringTable ctrlStringTable = null;

                    try
                    {
                        // The as-cast gives null when the set is not an IParameterSet2; the null
                        // check below then skips all writes.
                        paramSet = (connector.HostParameterSet as IParameterSet2);
                        ctrlStringTable = paramSet.StringTable;
                    }
                    catch { }

                    // Every parameter created below is placed in this "EoE" section, which is
                    // fetched or created once per Save.
                    _seceoe = SectionHelper.GetOrCreateSection(paramSet, null, "EoE");
                    
                    if (paramSet != null)
                    {
                        // Each value follows the same pattern: look up the parameter, create it
                        // with read/write access and its declared type if missing, then write the
                        // control's value as a string.
                        DeviceObject.IParameter param = paramSet.GetParameter(ETCConstants.ETC_EOE_ENABLED);
                        if (param == null)
                        {
                            IStringRef strHelp = ctrlStringTable.CreateStringRef("", "", "EOE is enabled ");
                            IStringRef strName = ctrlStringTable.CreateStringRef("", "", "EoEEnabled");
                            param = paramSet.AddParameter(ETCConstants.ETC_EOE_ENABLED, strName, strHelp, DeviceObject.AccessRight.Read | DeviceObject.AccessRight.Write, DeviceObject.AccessRight.Read | DeviceObject.AccessRight.Write, DeviceObject.ChannelType.Parameter, "std:BOOL", _seceoe);
                        }
                        if (param != null)
                            ((DeviceObject.IDataElement)param).Value = _ckbVirtualPort.Checked.ToString();

                        param = paramSet.GetParameter(ETCConstants.ETC_EOE_VIRTUALMACID);
                        if (param == null)
                        {
                            IStringRef strHelp = ctrlStringTable.CreateStringRef("", "", "EOE virtual Mac ID ");
                            IStringRef strName = ctrlStringTable.CreateStringRef("", "", "EoEVirtualMACID");
                            param = paramSet.AddParameter(ETCConstants.ETC_EOE_VIRTUALMACID, strName, strHelp, DeviceObject.AccessRight.Read | DeviceObject.AccessRight.Write, DeviceObject.AccessRight.Read | DeviceObject.AccessRight.Write, DeviceObject.ChannelType.Parameter, "std:ARRAY[0..5] OF BYTE", _seceoe);
                        }
                        if (param != null)
                        {
                            // An invalid MAC text is not written, so the stored MAC keeps its
                            // previous value; the text box shows an error for it.
                            MacAddress address = new MacAddress(_tbVirtualMACId.Text);
                            if( address.IsValid )
                                ((DeviceObject.IDataElement)param).Value = PrmDataUtil.ConvertArrayToString(address.GetMacAddressArray);
                        }

                        param = paramSet.GetParameter(ETCConstants.ETC_EOE_IPPORTENABLED);
                        if (param == null)
                        {
                            IStringRef strHelp = ctrlStringTable.CreateStringRef("", "", "EOE IP Port is enabled ");
                            IStringRef strName = ctrlStringTable.CreateStringRef("", "", "EoEIPPortEnabled");
                            param = paramSet.AddParameter(ETCConstants.ETC_EOE_IPPORTENABLED, strName, strHelp, DeviceObject.AccessRight.Read | DeviceObject.AccessRight.Write, DeviceObject.AccessRight.Read | DeviceObject.AccessRight.Write, DeviceObject.ChannelType.Parameter, "std:BOOL", _seceoe);
                        }
                        if (param != null)
                            ((DeviceObject.IDataElement)param).Value = _rbIPPort.Checked.ToString();

                        param = paramSet.GetParameter(ETCConstants.ETC_EOE_IPADDRESS);
                        if (param == null)
                        {
                            IStringRef strHelp = ctrlStringTable.CreateStringRef("", "", "EOE IP address ");
                            IStringRef strName = ctrlStringTable.CreateStringRef("", "", "EoEIPAddress");
                            param = paramSet.AddParameter(ETCConstants.ETC_EOE_IPADDRESS, strName, strHelp, DeviceObject.AccessRight.Read | DeviceObject.AccessRight.Write, DeviceObject.AccessRight.Read | DeviceObject.AccessRight.Write, DeviceObject.ChannelType.Parameter, "std:ARRAY[0..3] OF BYTE", _seceoe);
                        }
                        // The IP values are written from the controls even when EoE is disabled or
                        // the switch port is chosen, so the values shown at save time are what
                        // gets stored.
                        if (param != null)
                            ((DeviceObject.IDataElement)param).Value = PrmDataUtil.ConvertArrayToString(_IpAddress.GetAddressBytes());

                        param = paramSet.GetParameter(ETCConstants.ETC_EOE_SUBNETMASK);
                        if (param == null)
                        {
                            IStringRef strHelp = ctrlStringTable.CreateStringRef("", "", "EOE Subnet mask ");
                            IStringRef strName = ctrlStringTable.CreateStringRef("", "", "EoESubnetMask");
                            param = paramSet.AddParameter(ETCConstants.ETC_EOE_SUBNETMASK, strName, strHelp, DeviceObject.AccessRight.Read | DeviceObject.AccessRight.Write, DeviceObject.AccessRight.Read | DeviceObject.AccessRight.Write, DeviceObject.ChannelType.Parameter, "std:ARRAY[0..3] OF BYTE", _seceoe);
                        }
                        if (param != null)
                            ((DeviceObject.IDataElement)param).Value = PrmDataUtil.ConvertArrayToString(_SubnetMask.GetAddressBytes());

                        param = paramSet.GetParameter(ETCConstants.ETC_EOE_DEFAULTGATEWAY);
                        if (param == null)
                        {
                            IStringRef strHelp = ctrlStringTable.CreateStringRef("", "", "EOE default gateway ");
                            IStringRef strName = ctrlStringTable.CreateStringRef("", "", "EoEDefaultGateway");
                            param = paramSet.AddParameter(ETCConstants.ETC_EOE_DEFAULTGATEWAY, strName, strHelp, DeviceObject.AccessRight.Read | DeviceObject.AccessRight.Write, DeviceObject.AccessRight.Read | DeviceObject.AccessRight.Write, DeviceObject.ChannelType.Parameter, "std:ARRAY[0..3] OF BYTE", _seceoe);
                        }
                        if (param != null)
                            ((DeviceObject.IDataElement)param).Value = PrmDataUtil.ConvertArrayToString(_DefaultGateway.GetAddressBytes());

                        param = paramSet.GetParameter(ETCConstants.ETC_EOE_DNSSERVER);
                        if (param == null)
                        {
                            IStringRef strHelp = ctrlStringTable.CreateStringRef("", "", "EOE DNS server ");
                            IStringRef strName = ctrlStringTable.CreateStringRef("", "", "EoEDNSServer");
                            param = paramSet.AddParameter(ETCConstants.ETC_EOE_DNSSERVER, strName, strHelp, DeviceObject.AccessRight.Read | DeviceObject.AccessRight.Write, DeviceObject.AccessRight.Read | DeviceObject.AccessRight.Write, DeviceObject.ChannelType.Parameter, "std:ARRAY[0..3] OF BYTE", _seceoe);
                        }
                        if (param != null)
                            ((DeviceObject.IDataElement)param).Value = PrmDataUtil.ConvertArrayToString(_DNSServer.GetAddressBytes());

                        param = paramSet.GetParameter(ETCConstants.ETC_EOE_DNSNAME);
                        if (param == null)
                        {
                            IStringRef strHelp = ctrlStringTable.CreateStringRef("", "", "EOE DNS name ");
                            IStringRef strName = ctrlStringTable.CreateStringRef("", "", "EoEDNSName");
                            param = paramSet.AddParameter(ETCConstants.ETC_EOE_DNSNAME, strName, strHelp, DeviceObject.AccessRight.Read | DeviceObject.AccessRight.Write, DeviceObject.AccessRight.Read | DeviceObject.AccessRight.Write, DeviceObject.ChannelType.Parameter, "std:STRING(31)", _seceoe);
                        }
                        if (param != null)
                            ((DeviceObject.IDataElement)param).Value = "'" + _tbDNSName.Text + "'";
                    }
                }
                #endregion
            }
        }
        /// <summary>
        /// The control to display for this page.
        /// </summary>
        public Control Control
        {
            get { return this; }
        }
        /// <summary>
        /// The icon for the tab and the tooltip
        /// </summary>
        public Icon Icon
        {
            get { return null; }
        }
        /// <summary>
        /// The name that is shown in the tab
        /// </summary>
        public string PageName
        {
            // Tab caption, taken from the localized string resources.
            get { return Strings.EtherCATEoEPageName; }
        }
        /// <summary>
        /// A unique id for the page
        /// </summary>
        public string PageIdentifier
        {
            // Constant identifier that the editor frame can use to tell this page apart from the
            // others.
            get { return "EthercatEoEEditorPage"; }
        }

        #region Event Routines

        /// <summary>
        /// Switching between the two radio buttons raises CheckedChanged on both, so this handler
        /// and the one below each run once per switch.
        /// </summary>
        private void _rbIPPort_CheckedChanged(object sender, EventArgs e)
        {
            OnOffControls();
            SetProjectChange();
        }

        private void _rbSwitchPort_CheckedChanged(object sender, EventArgs e)
        {
            OnOffControls();
            SetProjectChange();
        }

        /// <summary>
        /// Toggling EoE also resets the MAC text in OnOffControls: disabling sets it to all zeros,
        /// and re-enabling from zero generates the slave-based default.
        /// </summary>
        private void _ckbVirtualPort_CheckedChanged(object sender, EventArgs e)
        {
            SetProjectChange();

            OnOffControls();
        }

        /// <summary>
        /// Invalid text shows an error and returns without marking a change; valid text clears the
        /// error, is written back in dashed form, and marks the page changed.
        /// </summary>
        private void _tbVirtualMACId_TextChanged(object sender, EventArgs e)
        {
            MacAddress address = new MacAddress(_tbVirtualMACId.Text);
            if( !address.IsValid )
            {
                errorProvider1.SetError(_tbVirtualMACId, Strings.Wrong_MACAddress);
                return;
            }
            else
                errorProvider1.SetError(_tbVirtualMACId, null);

            _tbVirtualMACId.Text = address.GetDashedMacAddress();

            SetProjectChange();
        }

        /// <summary>
        /// Each address control reports field edits here; the values are not read until Save.
        /// </summary>
        private void _IpAddress_FieldChangedEvent(object sender, FieldChangedEventArgs e)
        {
            SetProjectChange();
        }

        private void _SubnetMask_FieldChangedEvent(object sender, FieldChangedEventArgs e)
        {
            SetProjectChange();
        }

        private void _DefaultGateway_FieldChangedEvent(object sender, FieldChangedEventArgs e)
        {
            SetProjectChange();
        }

        private void _DNSServer_FieldChangedEvent(object sender, FieldChangedEventArgs e)
        {
            SetProjectChange();
        }

        /// <summary>
        /// Any text edit counts as a change; the 31-character limit is applied only to the fallback
        /// name in Reload.
        /// </summary>
        private void _tbDNSName_TextChanged(object sender, EventArgs e)
        {
            SetProjectChange();
        }

        #endregion

        #region Helper Routines

        /// <summary>
        /// The single place that sets _bChanged; events raised during Reload are ignored, so only
        /// user edits or programmatic changes made after loading count.
        /// </summary>
        private void SetProjectChange()
        {
            if (!_bReloadActive)
            {
                IConnector connector = ConnectorEditorFrame.GetConnector(ConnectorId, true);
                _bChanged = true;
            }
        }

        /// <summary>
        /// Derives the enable state of the MAC box, the port radios and the IP group from the
        /// checkbox, the radios and the editor's XML helper, and may rewrite the MAC text as a side
        /// effect.
        /// </summary>
        private void OnOffControls()
        {
            // The MAC box is editable only while EoE is enabled.
            _tbVirtualMACId.Enabled = _ckbVirtualPort.Checked;
            MacAddress address = new MacAddress(_tbVirtualMACId.Text);
            if( _tbVirtualMACId.Enabled )
            {
                // An all-zero address is treated as not set and replaced by the default.
                if (address.FirstDWord == 0 && address.SecondDWord == 0)
                {
                    // The first four bytes are fixed; bytes 4 and 5 take the high and low byte of
                    // the slave address, e.g. 1006 (0x03EE) gives 0x03 and 0xEE.
                    byte[] abTempMacAddress = { 0x02, 0x01, 0x05, 0x10, 0x00, 0x00 };
                    abTempMacAddress[4] = (byte)(_iSlaveAddress >> 8);
                    abTempMacAddress[5] = (byte)(_iSlaveAddress);
                    address.SetMacAddress(abTempMacAddress);
                }
            }
            else
                address.SetMacAddress( new byte[6] );
            // Writing the text raises TextChanged, which marks the page changed unless a reload is
            // active.
            _tbVirtualMACId.Text = address.GetDashedMacAddress();

            bool bNeedsIm = false;
            // When the device description requires an EoE IP address, the port choice is locked to
            // the IP port.
            if (_editor != null && _editor.XmlHelper.NeedsEoEIPAddress())
                bNeedsIm = true;

            // The radios are enabled only with EoE on and no forced IP port.
            _rbIPPort.Enabled = _ckbVirtualPort.Checked && !bNeedsIm;
            _rbSwitchPort.Enabled = _ckbVirtualPort.Checked && !bNeedsIm;
            // If this changes the selection, the CheckedChanged handlers run OnOffControls again
            // and mark the page changed outside a reload.
            if (bNeedsIm)
                _rbIPPort.Checked = true;

            // IP settings are editable only when EoE is on and the IP port is selected; the values
            // remain in the controls while disabled.
            if (_ckbVirtualPort.Checked && _rbIPPort.Checked)
                _grpIPSettings.Enabled = true;
            else
                _grpIPSettings.Enabled = false;
        }

        #endregion

        #region Component Designer generated code

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // Disposes the designer container, which owns the error provider.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Wires every change handler, so the handlers also fire during Reload; the switch radio
        /// starts checked and each address control starts with four zero bytes until Reload or the
        /// user sets them.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(EOESettingsPage));
            this._grpSettings = new ExpandableGroupBox();
            this._grpIPSettings = new ExpandableGroupBox();
            this._lblDNSName = new System.Windows.Forms.Label();
            this._lblDNSServer = new System.Windows.Forms.Label();
            this._lblDefaultGateway = new System.Windows.Forms.Label();
            this._lblSubnetMask = new System.Windows.Forms.Label();
            this._lblIPAddress = new System.Windows.Forms.Label();
            this._tbDNSName = new System.Windows.Forms.TextBox();
            this._DNSServer = new IPAddressControl();
            this._DefaultGateway = new IPAddressControl();
            this._SubnetMask = new IPAddressControl();
            this._IpAddress = new IPAddressControl();
            this._rbIPPort = new System.Windows.Forms.RadioButton();
            this._rbSwitchPort = new System.Windows.Forms.RadioButton();
            this._tbVirtualMACId = new System.Windows.Forms.TextBox();
            this.label1 = new System.Windows.Forms.Label();
            this._ckbVirtualPort = new System.Windows.Forms.CheckBox();
            this.errorProvider1 = new System.Windows.Forms.ErrorProvider(this.components);
            this._grpSettings.SuspendLayout();
            this._grpIPSettings.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider1)).BeginInit();
            this.SuspendLayout();
            // 
            // _grpSettings
            // 
            this._grpSettings.BackColor = System.Drawing.Color.Transparent;
            this._grpSettings.Controls.Add(this._grpIPSettings);
            this._grpSettings.Controls.Add(this._rbIPPort);
            this._grpSettings.Controls.Add(this._rbSwitchPort);
            this._grpSettings.Controls.Add(this._tbVirtualMACId);
            this._grpSettings.Controls.Add(this.label1);
            this._grpSettings.Controls.Add(this._ckbVirtualPort);
            this._grpSettings.ExpandedHeight = 276;
            resources.ApplyResources(this._grpSettings, "_grpSettings");
            this._grpSettings.HeaderTooltip = null;
            this._grpSettings.Name = "_grpSettings";
            // 
            // _grpIPSettings
            // 
            this._grpIPSettings.BackColor = System.Drawing.Color.Transparent;
            this._grpIPSettings.Controls.Add(this._lblDNSName);
            this._grpIPSettings.Controls.Add(this._lblDNSServer);
            this._grpIPSettings.Controls.Add(this._lblDefaultGateway);
            this._grpIPSettings.Controls.Add(this._lblSubnetMask);
            this._grpIPSettings.Controls.Add(this._lblIPAddress);
            this._grpIPSettings.Controls.Add(this._tbDNSName);
            this._grpIPSettings.Controls.Add(this._DNSServer);
            this._grpIPSettings.Controls.Add(this._DefaultGateway);
            this._grpIPSettings.Controls.Add(this._SubnetMask);
            this._grpIPSettings.Controls.Add(this._IpAddress);
            this._grpIPSettings.ExpandedHeight = 158;
            resources.ApplyResources(this._grpIPSettings, "_grpIPSettings");
            this._grpIPSettings.HeaderTooltip = null;
            this._grpIPSettings.Name = "_grpIPSettings";
            // 
            // _lblDNSName
            // 
            resources.ApplyResources(this._lblDNSName, "_lblDNSName");
            this._lblDNSName.Name = "_lblDNSName";
            // 
            // _lblDNSServer
            // 
            resources.ApplyResources(this._lblDNSServer, "_lblDNSServer");
            this._lblDNSServer.Name = "_lblDNSServer";
            // 
            // _lblDefaultGateway
            // 
            resources.ApplyResources(this._lblDefaultGateway, "_lblDefaultGateway");
            this._lblDefaultGateway.Name = "_lblDefaultGateway";
            // 
            // _lblSubnetMask
            // 
            resources.ApplyResources(this._lblSubnetMask, "_lblSubnetMask");
            this._lblSubnetMask.Name = "_lblSubnetMask";
            // 
            // _lblIPAddress
            // 
            resources.ApplyResources(this._lblIPAddress, "_lblIPAddress");
            this._lblIPAddress.Name = "_lblIPAddress";
            // 
            // _tbDNSName
            // 
            resources.ApplyResources(this._tbDNSName, "_tbDNSName");
            this._tbDNSName.Name = "_tbDNSName";
            this._tbDNSName.TextChanged += new System.EventHandler(this._tbDNSName_TextChanged);
            // 
            // _DNSServer
            // 
            this._DNSServer.AddressBytes = new byte[4];
            this._DNSServer.BackColor = System.Drawing.SystemColors.Window;
            resources.ApplyResources(this._DNSServer, "_DNSServer");
            this._DNSServer.Name = "_DNSServer";
            this._DNSServer.ReadOnly = false;
            this._DNSServer.FieldChangedEvent += new System.EventHandler<FieldChangedEventArgs>(this._DNSServer_FieldChangedEvent);
            // 
            // _DefaultGateway
            // 
            this._DefaultGateway.AddressBytes = new byte[4];
            this._DefaultGateway.BackColor = System.Drawing.SystemColors.Window;
            resources.ApplyResources(this._DefaultGateway, "_DefaultGateway");
            this._DefaultGateway.Name = "_DefaultGateway";
            this._DefaultGateway.ReadOnly = false;
            this._DefaultGateway.FieldChangedEvent += new System.EventHandler<FieldChangedEventArgs>(this._DefaultGateway_FieldChangedEvent);
            // 
            // _SubnetMask
            // 
            this._SubnetMask.AddressBytes = new byte[4];
            this._SubnetMask.BackColor = System.Drawing.SystemColors.Window;
            resources.ApplyResources(this._SubnetMask, "_SubnetMask");
            this._SubnetMask.Name = "_SubnetMask";
            this._SubnetMask.ReadOnly = false;
            this._SubnetMask.FieldChangedEvent += new System.EventHandler<FieldChangedEventArgs>(this._SubnetMask_FieldChangedEvent);
            // 
            // _IpAddress
            // 
            this._IpAddress.AddressBytes = new byte[4];
            this._IpAddress.BackColor = System.Drawing.SystemColors.Window;
            resources.ApplyResources(this._IpAddress, "_IpAddress");
            this._IpAddress.Name = "_IpAddress";
            this._IpAddress.ReadOnly = false;
            this._IpAddress.FieldChangedEvent += new System.EventHandler<FieldChangedEventArgs>(this._IpAddress_FieldChangedEvent);
            // 
            // _rbIPPort
            // 
            resources.ApplyResources(this._rbIPPort, "_rbIPPort");
            this._rbIPPort.Name = "_rbIPPort";
            this._rbIPPort.UseVisualStyleBackColor = true;
            this._rbIPPort.CheckedChanged += new System.EventHandler(this._rbIPPort_CheckedChanged);
            // 
            // _rbSwitchPort
            // 
            resources.ApplyResources(this._rbSwitchPort, "_rbSwitchPort");
            this._rbSwitchPort.Checked = true;
            this._rbSwitchPort.Name = "_rbSwitchPort";
            this._rbSwitchPort.TabStop = true;
            this._rbSwitchPort.UseVisualStyleBackColor = true;
            this._rbSwitchPort.CheckedChanged += new System.EventHandler(this._rbSwitchPort_CheckedChanged);
            // 
            // _tbVirtualMACId
            // 
            resources.ApplyResources(this._tbVirtualMACId, "_tbVirtualMACId");
            this._tbVirtualMACId.Name = "_tbVirtualMACId";
            this._tbVirtualMACId.TextChanged += new System.EventHandler(this._tbVirtualMACId_TextChanged);
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // _ckbVirtualPort
            // 
            resources.ApplyResources(this._ckbVirtualPort, "_ckbVirtualPort");
            this._ckbVirtualPort.Name = "_ckbVirtualPort";
            this._ckbVirtualPort.UseVisualStyleBackColor = true;
            this._ckbVirtualPort.CheckedChanged += new System.EventHandler(this._ckbVirtualPort_CheckedChanged);
            // 
            // errorProvider1
            // 
            this.errorProvider1.ContainerControl = this;
            // 
            // EOESettingsPage
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this._grpSettings);
            this.Name = "EOESettingsPage";
            this._grpSettings.ResumeLayout(false);
            this._grpSettings.PerformLayout();
            this._grpIPSettings.ResumeLayout(false);
            this._grpIPSettings.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider1)).EndInit();
            this.ResumeLayout(false);
        }

        #endregion
    }
}
