/*
 * A WinForms control edits a scanner's TCP/IP address, address mode, Ethernet configuration choice
 * and one option flag, all stored as parameters in the connector's host parameter set.
 * LoadParameter first reads a capability bitmask that decides which panels and controls are
 * visible or enabled. It then fills the address fields, radio buttons, combo box and checkbox,
 * partly by decoding a 32-bit flags word. SaveParameter works the other way: it writes the
 * addresses as strings and encodes the mode, the non-zero addresses and the combo index back into
 * that flags word. While loading, _bReloadActive stops the change handlers from calling
 * BeginEdit/EndEdit, which they otherwise do for every user change. All four radio buttons have
 * AutoCheck off, so Click and CheckedChanged handlers together keep fixed versus automatic, and
 * BootP versus DHCP, mutually exclusive.
 */
namespace PELTELOR.ElreVia.DeviceEditorCIP.EtherNetIP
{
    using System;
    using System.Collections;
    using System.Drawing;
    using System.Windows.Forms;
    using PELTELOR.ElreVia.Controls.Controls;
    using PELTELOR.ElreVia.DeviceEditorCIP.Ctrl;
    using PELTELOR.ElreVia.DeviceObject;
    using IPAddressControlLib;
    using FieldChangedEventArgs = IPAddressControlLib.FieldChangedEventArgs;

    /// <summary>
    /// Implementation of the scanner address control for the Ethernet/IP scanner
    /// </summary>
    ///
    public class EthernetIPScannerAddressCtrl : ControlGroupBase, IControlGroup
    {
        /// <summary>
        /// True only while LoadParameter runs; every change handler tests it and skips
        /// BeginEdit/EndEdit, so filling the controls from code is not reported as a user edit,
        /// while the radio exclusion logic in the handlers still runs.
        /// </summary>
        private bool _bReloadActive;

        #region Designer Fields
        private System.ComponentModel.IContainer components;
        private Label _lblConfig;
        private Label _lblGateway;
        private IPAddressControlLib.IPAddressControl _ipGatewayCtrl;
        private Label _lblSubnetMask;
        private IPAddressControlLib.IPAddressControl _ipSubnetCtrl;
        private Label _lblIPAddress;
        private IPAddressControlLib.IPAddressControl _ipAddressCtrl;
        private RadioButton _rbFixedIP;
        private GroupBox _grpFixedIP;
        private RadioButton _rbAutomaticIP;
        private GroupBox _grpAutomaticIP;
        private RadioButton _rbBootP;
        private RadioButton _rbDHCP;
        private ExpandableGroupBox _grpEthSettings;
        private ExpandableGroupBox _grbGeneral;
        private Panel _pnAutomaticIP;
        private Panel _pnFixedIP;
        private PictureBox pictureBox1;
        private ExpandableGroupBox _grpOptions;
        private CheckBox _cbAutoReestablishConnections;
        private Panel _panelAddressSettings;
        private Panel _panelEthernetSettings;
        private ComboBox _comboConfig;
        private Panel _panelOptions;
        private Panel panel1;
        #endregion

        #region Constructors
        /// <summary>
        /// Default constructor.
        /// </summary>
        public EthernetIPScannerAddressCtrl()
        {
            InitializeComponent();
        }
        #endregion

        #region IControlGroup Members
        /// <summary>
        /// Each parameter is written only if the host parameter set contains it, and missing ones
        /// are skipped. The three address parameters are handled first because their "given" flags
        /// feed the flags word built below.
        /// </summary>
        public void SaveParameter(IConnector con)
        {
            bool ip_given = false;
            bool subnet_given = false;
            bool gateway_given = false;

            if (con.HostParameterSet.Contains(CIPConstants.ETHERNETIPSCANNER_IPADDRESS) == true)
            {
                byte[] parameterIpAddress = this._ipAddressCtrl.GetAddressBytes();
                foreach (byte b in parameterIpAddress)
                {
                    if (b != 0)
                    {
                        ip_given = true;
                        break;
                    }
                }
                // The address text is stored even when it is all zeros; only the matching flag bit
                // differs.
                con.HostParameterSet.GetParameter(CIPConstants.ETHERNETIPSCANNER_IPADDRESS).Value =
                    CIPHelper.ConvertArrayToString(parameterIpAddress);
            }

            if (con.HostParameterSet.Contains(CIPConstants.ETHERNETIPSCANNER_SUBNETMASK) == true)
            {
                byte[] parameterIpAddress = this._ipSubnetCtrl.GetAddressBytes();
                foreach (byte b in parameterIpAddress)
                {
                    if (b != 0)
                    {
                        subnet_given = true;
                        break;
                    }
                }
                con.HostParameterSet.GetParameter(CIPConstants.ETHERNETIPSCANNER_SUBNETMASK).Value =
                    CIPHelper.ConvertArrayToString(parameterIpAddress);
            }

            if (con.HostParameterSet.Contains(CIPConstants.ETHERNETIPSCANNER_GATEWAYADDRESS) == true)
            {
                byte[] parameterIpAddress = this._ipGatewayCtrl.GetAddressBytes();
                foreach (byte b in parameterIpAddress)
                {
                    if (b != 0)
                    {
                        gateway_given = true;
                        break;
                    }
                }
                con.HostParameterSet.GetParameter(CIPConstants.ETHERNETIPSCANNER_GATEWAYADDRESS).Value =
                    CIPHelper.ConvertArrayToString(parameterIpAddress);
            }

            if (con.HostParameterSet.Contains(CIPConstants.ETHERNETIPSCANNER_TCPFLAGS) == true)
            {
                // The flags word starts as 32 cleared bits, so every bit not set below is written
                // as zero, whatever the stored value held before.
                BitArray config = new BitArray(32);
                int sel_conig = this._comboConfig.SelectedIndex;
                // Index to bit mapping, the reverse of LoadParameter: 0 sets bit 10, 1 sets
                // nothing, 2 sets bit 11, 3 sets bit 12, and 4 sets bits 11 and 12; an index of -1
                // (no selection) also falls to default.
                switch(sel_conig)
                {
                    case 0:
                        config.Set(10, true);
                        break;

                    case 2:
                        config.Set(11, true);
                        break;

                    case 3:
                        config.Set(12, true);
                        break;

                    case 4:
                        config.Set(11, true);
                        config.Set(12, true);
                        break;

                    default:
                        break;
                }

                if (this._rbFixedIP.Checked == true)
                {
                    if (ip_given == true)
                    {
                        config.Set(0, true);
                    }
                    if (subnet_given == true)
                    {
                        config.Set(1, true);
                    }
                    if (gateway_given == true)
                    {
                        config.Set(2, true);
                    }
                }
                else if (this._rbBootP.Checked == true)
                {
                    config.Set(3, true);
                }
                else
                {
                    config.Set(4, true);
                }


                // CopyTo packs bit 0 into the lowest bit of intArray[0], and the 32 bits fill
                // exactly one int. Because no bit above 12 is set here, the decimal text is never
                // negative and LoadParameter can read it back with uint.TryParse.
                int[] intArray = new int[1];

                config.CopyTo(intArray,0);
                con.HostParameterSet.GetParameter(CIPConstants.ETHERNETIPSCANNER_TCPFLAGS).Value =
                    intArray[0].ToString();
            }

            // The option is stored as "True" or "False" in the first sub-element; a parameter
            // without sub-elements is left untouched.
            if (con.HostParameterSet.Contains(CIPConstants.ETHERNETIPSCANNER_OPTIONS) == true)
            {
                IParameter parameter = con.HostParameterSet.GetParameter(CIPConstants.ETHERNETIPSCANNER_OPTIONS);
                if (parameter.SubElements.Count > 0)
                {
                    parameter.SubElements[0].Value = Convert.ToString(this._cbAutoReestablishConnections.Checked);
                }
            }
        }

        /// <summary>
        /// Capabilities are read first and decide what is enabled, then the stored values are
        /// shown. A null connector skips all of that, but the final fixed/automatic sync and the
        /// flag reset still run.
        /// </summary>
        public void LoadParameter(IConnector con)
        {
            // This must be set before any control is touched, because each assignment below can
            // raise a change handler.
            _bReloadActive = true;

            if (con != null)
            {
                string sValue = null;
                byte[] addressArray;

                BitArray config;
                // Braces in the stored text are turned into square brackets before the text goes
                // to CIPHelper.ConvertStringToArray. Without this parameter, all 32 capability
                // bits are assumed set (-1) except bit 8, so every section stays visible and
                // enabled.
                if (con.HostParameterSet.Contains(CIPConstants.ETHERNETIPSCANNER_SUPPORTED_FUNCTIONS) == true)
                {
                    sValue = con.HostParameterSet.GetParameter(CIPConstants.ETHERNETIPSCANNER_SUPPORTED_FUNCTIONS).Value;
                    sValue = sValue.Replace("{", "[");
                    sValue = sValue.Replace("}", "]");
                    config = new BitArray(CIPHelper.ConvertStringToArray(sValue));
                }
                else
                {
                    config = new BitArray(new int[] { -1 });
                    config[8] = false;
                }

                // Bit 8 hides both the address panel and the Ethernet panel; the Count test keeps
                // config[8] from being read when the array has 8 or fewer bits.
                if (config.Count > 8 && config[8] == true)
                {
                    _panelAddressSettings.Visible = false;
                    _panelEthernetSettings.Visible = false;
                }
                else
                {
                    _panelAddressSettings.Visible = true;
                    _panelEthernetSettings.Visible = true;
                }

                // Bit 2 enables fixed addressing. Inside it, the subnet also needs bit 3 and the
                // gateway bit 4, while the IP needs only its parameter. A missing parameter or a
                // cleared bit disables the label and field rather than clearing them.
                if (config[2] == true)
                {
                    if (con.HostParameterSet.Contains(CIPConstants.ETHERNETIPSCANNER_IPADDRESS) == true)
                    {
                        sValue = con.HostParameterSet.GetParameter(CIPConstants.ETHERNETIPSCANNER_IPADDRESS).Value;
                        // A null or empty value leaves the field showing what it already had; text
                        // that does not convert to exactly 4 bytes is shown as 0.0.0.0.
                        if (sValue != null && sValue != String.Empty)
                        {
                            addressArray = CIPHelper.ConvertStringToArray(sValue, 4);
                            if (addressArray != null && addressArray.Length == 4)
                            {
                                this._ipAddressCtrl.SetAddressBytes(addressArray);
                            }
                            else
                            {
                                addressArray = new byte[4];
                                this._ipAddressCtrl.SetAddressBytes(addressArray);
                            }
                        }
                    }
                    else
                    {
                        this._lblIPAddress.Enabled = false;
                        this._ipAddressCtrl.Enabled = false;
                    }

                    if ( (con.HostParameterSet.Contains(CIPConstants.ETHERNETIPSCANNER_SUBNETMASK) == true)
                        && config[3] == true)
                    {
                        sValue = con.HostParameterSet.GetParameter(CIPConstants.ETHERNETIPSCANNER_SUBNETMASK).Value;
                        if (sValue != null && sValue != String.Empty)
                        {
                            addressArray = CIPHelper.ConvertStringToArray(sValue, 4);
                            if (addressArray != null && addressArray.Length == 4)
                            {
                                this._ipSubnetCtrl.SetAddressBytes(addressArray);
                            }
                            else
                            {
                                addressArray = new byte[4];
                                this._ipSubnetCtrl.SetAddressBytes(addressArray);
                            }
                        }
                    }
                    else
                    {
                        this._lblSubnetMask.Enabled = false;
                        this._ipSubnetCtrl.Enabled = false;
                    }

                    if ( (con.HostParameterSet.Contains(CIPConstants.ETHERNETIPSCANNER_GATEWAYADDRESS) == true)
                        && config[4] == true)
                    {
                        sValue = con.HostParameterSet.GetParameter(CIPConstants.ETHERNETIPSCANNER_GATEWAYADDRESS).Value;
                        if (sValue != null && sValue != String.Empty)
                        {
                            addressArray = CIPHelper.ConvertStringToArray(sValue, 4);
                            if (addressArray != null && addressArray.Length == 4)
                            {
                                this._ipGatewayCtrl.SetAddressBytes(addressArray);
                            }
                            else
                            {
                                addressArray = new byte[4];
                                this._ipGatewayCtrl.SetAddressBytes(addressArray);
                            }
                        }
                    }
                    else
                    {
                        this._lblGateway.Enabled = false;
                        this._ipGatewayCtrl.Enabled = false;
                    }
                }
                else
                {
                    // Without fixed addressing, checking automatic fires its CheckedChanged
                    // handler, which enables the automatic panel and checks DHCP.
                    this._grpFixedIP.Enabled = false;
                    this._rbAutomaticIP.Checked = true;
                }

                // If the flags parameter is absent, the radio buttons, combo and Ethernet group
                // keep their current state.
                if (con.HostParameterSet.Contains(CIPConstants.ETHERNETIPSCANNER_TCPFLAGS) == true)
                {
                    uint value = 0;
                    if(uint.TryParse(con.HostParameterSet.GetParameter(CIPConstants.ETHERNETIPSCANNER_TCPFLAGS).Value, out value) == false)
                    {
                        // The fallback for text that is not a valid uint is 1040 = 1024 + 16, that
                        // is bits 10 and 4. Below, this shows as automatic with DHCP and combo
                        // index 0, the same word SaveParameter writes for DHCP with index 0.
                        value = 1040;
                    }
                    // Casting the uint to int keeps all 32 bits, so the BitArray holds bits 0 to
                    // 31 with bit 0 lowest.
                    BitArray CapabilityValue = new BitArray(new int[] { (int)value });

                    // Capability bit 1 enables BootP. Automatic must be set before BootP and DHCP:
                    // its handler forces DHCP on, and checking BootP then clears DHCP again
                    // through the BootP handler.
                    if (config[1] == true)
                    {
                        this._rbAutomaticIP.Checked = CapabilityValue[3];
                        this._rbBootP.Checked = CapabilityValue[3];
                    }
                    else
                    {
                        this._rbBootP.Enabled = false;
                    }

                    // Capability bit 0 enables DHCP. The OR keeps automatic checked if the BootP
                    // step already checked it, and the DHCP assignment overrides the default that
                    // the automatic handler chose. For 1040: bit 3 is clear and bit 4 set, so
                    // automatic and DHCP end checked and BootP unchecked.
                    if (config[0] == true)
                    {
                        this._rbAutomaticIP.Checked = this._rbAutomaticIP.Checked || CapabilityValue[4];
                        this._rbDHCP.Checked = CapabilityValue[4];
                    }
                    else
                    {
                        this._rbDHCP.Enabled = false;
                    }

                    // With neither BootP nor DHCP available, the whole automatic section is
                    // disabled.
                    if ( (config[0] == false)
                    && (config[1] == false) )
                    {
                        this._grpAutomaticIP.Enabled = false;
                        this._rbAutomaticIP.Enabled = false;
                    }

                    // The combo is set only when capability bits 5 and 6 are both set. Bit 10 wins
                    // over bits 11 and 12. Example: flags 6144 = 2048 + 4096 (bits 11 and 12)
                    // selects index 4; if none of bits 10 to 12 is set, index 1 is chosen.
                    if ( (config[6] == true)
                        && (config[5] == true) )
                    {
                        if (CapabilityValue[10] == true)
                        {
                            this._comboConfig.SelectedIndex = 0;
                        }
                        else if (CapabilityValue[12] == true)
                        {
                            if (CapabilityValue[11] == true)
                            {
                                this._comboConfig.SelectedIndex = 4;
                            }
                            else
                            {
                                this._comboConfig.SelectedIndex = 3;
                            }
                        }
                        else if (CapabilityValue[12] == false)
                        {
                            if (CapabilityValue[11] == true)
                            {
                                this._comboConfig.SelectedIndex = 2;
                            }
                            else
                            {
                                this._comboConfig.SelectedIndex = 1;
                            }
                        }
                    }
                    else
                    {
                        _grpEthSettings.Enabled = false;
                    }
                }
                // Convert.ToBoolean accepts "True" or "False" in any letter case, turns null into
                // false and throws FormatException on other text. If the parameter exists with bit
                // 7 set but has no sub-elements, the checkbox's enabled state is left as it was.
                if (con.HostParameterSet.Contains(CIPConstants.ETHERNETIPSCANNER_OPTIONS) == true
                    && config[7] == true)
                {
                    if(con.HostParameterSet.GetParameter(CIPConstants.ETHERNETIPSCANNER_OPTIONS).SubElements.Count > 0)
                    {
                        this._cbAutoReestablishConnections.Enabled = true;
                        sValue = con.HostParameterSet.GetParameter(CIPConstants.ETHERNETIPSCANNER_OPTIONS).SubElements[0].Value;
                        this._cbAutoReestablishConnections.Checked = Convert.ToBoolean(sValue);
                    }
                }
                else
                {
                    this._cbAutoReestablishConnections.Enabled = false;
                }
            }

            // After loading, fixed is always the opposite of automatic, even for a null connector;
            // unchecking fixed makes its handler disable the fixed panel. The flag is cleared only
            // afterwards, so handlers fired by this line still skip BeginEdit/EndEdit.
            this._rbFixedIP.Checked = !this._rbAutomaticIP.Checked;
            _bReloadActive = false;
        }

        #endregion

        /// <summary>
        /// Outside a load, each field change is reported as one self-contained edit: BeginEdit and
        /// then EndEdit right away.
        /// </summary>
        private void _ipSubnetCtrl_FieldChangedEvent(object sender, FieldChangedEventArgs e)
        {
            if (_bReloadActive == false)
            {
                BeginEdit(sender, e);
                EndEdit();
            }
        }

        /// <summary>
        /// Same immediate BeginEdit/EndEdit pair for the gateway field.
        /// </summary>
        private void _ipGatewayCtrl_FieldChangedEvent(object sender, FieldChangedEventArgs e)
        {
            if (_bReloadActive == false)
            {
                BeginEdit(sender, e);
                EndEdit();
            }
        }

        /// <summary>
        /// Same immediate BeginEdit/EndEdit pair for the IP address field.
        /// </summary>
        private void _ipAddressCtrl_FieldChangedEvent(object sender, FieldChangedEventArgs e)
        {
            if (_bReloadActive == false)
            {
                BeginEdit(sender, e);
                EndEdit();
            }
        }

        /// <summary>
        /// Same pattern for the combo; LoadParameter's SelectedIndex assignments land here but are
        /// skipped by the flag.
        /// </summary>
        private void _comboConfig_SelectedIndexChanged(object sender, EventArgs e)
        {
            if(_bReloadActive == false)
            {
                BeginEdit(sender, e);
                EndEdit();
            }
        }

        /// <summary>
        /// Fixed and automatic sit in different group boxes and have AutoCheck off, so this handler
        /// and its fixed twin keep them exclusive. Checking automatic unchecks fixed and checks
        /// DHCP, whose handler unchecks BootP. Those nested handlers run between this BeginEdit and
        /// the EndEdit in finally.
        /// </summary>
        private void _rbAutomaticIP_CheckedChanged(object sender, EventArgs e)
        {
            try
            {
                if (_bReloadActive == false)
                {
                    BeginEdit(sender, e);
                }
                if (_rbAutomaticIP.Checked)
                {
                    _rbFixedIP.Checked = false;
                    _pnAutomaticIP.Enabled = true;
                    // Every switch to automatic resets the sub-choice to DHCP; during a load,
                    // LoadParameter overrides it right after.
                    _rbDHCP.Checked = true;
                }
                else
                {
                    _pnAutomaticIP.Enabled = false;
                }
            }
            finally
            {
                if (_bReloadActive == false)
                {
                    EndEdit();
                }
            }
        }

        /// <summary>
        /// Mirror of the automatic handler: checking fixed unchecks automatic, and that handler
        /// disables the automatic panel. Unchecking fixed only disables its panel and does not
        /// check automatic.
        /// </summary>
        private void _rbFixedIP_CheckedChanged(object sender, EventArgs e)
        {
            if (_bReloadActive == false)
            {
                BeginEdit(sender, e);
            }
            try
            {
                if (_rbFixedIP.Checked)
                {
                    _rbAutomaticIP.Checked = false;
                    _pnFixedIP.Enabled = true;
                }
                else
                {
                    _pnFixedIP.Enabled = false;
                }
            }
            finally
            {
                if (_bReloadActive == false)
                {
                    EndEdit();
                }
            }
        }

        /// <summary>
        /// With AutoCheck off, a click can only check the button. Clicking one that is already
        /// checked raises no CheckedChanged, and unchecking happens only through the partner's
        /// handler.
        /// </summary>
        private void _rbFixedIP_Click(object sender, EventArgs e)
        {
            _rbFixedIP.Checked = true;
        }

        private void _rbAutomaticIP_Click(object sender, EventArgs e)
        {
            _rbAutomaticIP.Checked = true;
        }

        private void _rbBootP_Click(object sender, EventArgs e)
        {
            _rbBootP.Checked = true;
        }

        private void _rbDHCP_Click(object sender, EventArgs e)
        {
            _rbDHCP.Checked = true;
        }

        /// <summary>
        /// BootP and DHCP exclude each other only when one becomes checked; unchecking one does not
        /// check the other.
        /// </summary>
        private void _rbBootP_CheckedChanged(object sender, EventArgs e)
        {
            try
            {
                if (_bReloadActive == false)
                {
                    BeginEdit(sender, e);
                }
                if (_rbBootP.Checked)
                {
                    _rbDHCP.Checked = false;
                }
            }
            finally
            {
                if (_bReloadActive == false)
                {
                    EndEdit();
                }
            }
        }

        /// <summary>
        /// Twin of the BootP handler; checking DHCP clears BootP so SaveParameter's else branch
        /// sets bit 4.
        /// </summary>
        private void _rbDHCP_CheckedChanged(object sender, EventArgs e)
        {
           try
            {
                if (_bReloadActive == false)
                {
                    BeginEdit(sender, e);
                }
                if (_rbDHCP.Checked)
                {
                    _rbBootP.Checked = false;
                }
            }
            finally
            {
                if (_bReloadActive == false)
                {
                    EndEdit();
                }
            }
        }

        /// <summary>
        /// The checkbox keeps normal AutoCheck, so each user click arrives here directly and
        /// becomes one edit.
        /// </summary>
        private void _cbAutoReestablishConnections_CheckedChanged(object sender, EventArgs e)
        {
            if (_bReloadActive == false)
            {
                BeginEdit(sender, e);
                EndEdit();
            }
        }

        /// <summary>
        /// Cleans up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            // Only the components container is released here; child controls in the Controls
            // collection are disposed by the base Control disposal.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(EthernetIPScannerAddressCtrl));
            this._grpAutomaticIP = new System.Windows.Forms.GroupBox();
            this._pnAutomaticIP = new System.Windows.Forms.Panel();
            this._rbBootP = new System.Windows.Forms.RadioButton();
            this._rbDHCP = new System.Windows.Forms.RadioButton();
            this._rbAutomaticIP = new System.Windows.Forms.RadioButton();
            this._grpFixedIP = new System.Windows.Forms.GroupBox();
            this._pnFixedIP = new System.Windows.Forms.Panel();
            this._ipAddressCtrl = new IPAddressControlLib.IPAddressControl();
            this._lblIPAddress = new System.Windows.Forms.Label();
            this._ipGatewayCtrl = new IPAddressControlLib.IPAddressControl();
            this._lblGateway = new System.Windows.Forms.Label();
            this._ipSubnetCtrl = new IPAddressControlLib.IPAddressControl();
            this._lblSubnetMask = new System.Windows.Forms.Label();
            this._rbFixedIP = new System.Windows.Forms.RadioButton();
            this._comboConfig = new System.Windows.Forms.ComboBox();
            this._lblConfig = new System.Windows.Forms.Label();
            this.pictureBox1 = new System.Windows.Forms.PictureBox();
            this._grpEthSettings = new PELTELOR.ElreVia.Controls.Controls.ExpandableGroupBox();
            this._grbGeneral = new PELTELOR.ElreVia.Controls.Controls.ExpandableGroupBox();
            this._grpOptions = new PELTELOR.ElreVia.Controls.Controls.ExpandableGroupBox();
            this._cbAutoReestablishConnections = new System.Windows.Forms.CheckBox();
            this._panelAddressSettings = new System.Windows.Forms.Panel();
            this._panelEthernetSettings = new System.Windows.Forms.Panel();
            this._panelOptions = new System.Windows.Forms.Panel();
            this.panel1 = new System.Windows.Forms.Panel();
            this._grpAutomaticIP.SuspendLayout();
            this._pnAutomaticIP.SuspendLayout();
            this._grpFixedIP.SuspendLayout();
            this._pnFixedIP.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
            this._grpEthSettings.SuspendLayout();
            this._grbGeneral.SuspendLayout();
            this._grpOptions.SuspendLayout();
            this._panelAddressSettings.SuspendLayout();
            this._panelEthernetSettings.SuspendLayout();
            this._panelOptions.SuspendLayout();
            this.panel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // _grpAutomaticIP
            // 
            this._grpAutomaticIP.Controls.Add(this._pnAutomaticIP);
            this._grpAutomaticIP.Controls.Add(this._rbAutomaticIP);
            resources.ApplyResources(this._grpAutomaticIP, "_grpAutomaticIP");
            this._grpAutomaticIP.Name = "_grpAutomaticIP";
            this._grpAutomaticIP.TabStop = false;
            // 
            // _pnAutomaticIP
            // 
            this._pnAutomaticIP.Controls.Add(this._rbBootP);
            this._pnAutomaticIP.Controls.Add(this._rbDHCP);
            resources.ApplyResources(this._pnAutomaticIP, "_pnAutomaticIP");
            this._pnAutomaticIP.Name = "_pnAutomaticIP";
            // 
            // _rbBootP
            // 
            this._rbBootP.AutoCheck = false;
            resources.ApplyResources(this._rbBootP, "_rbBootP");
            this._rbBootP.Checked = true;
            this._rbBootP.Name = "_rbBootP";
            this._rbBootP.TabStop = true;
            this._rbBootP.UseVisualStyleBackColor = true;
            this._rbBootP.CheckedChanged += new System.EventHandler(this._rbBootP_CheckedChanged);
            this._rbBootP.Click += new System.EventHandler(this._rbBootP_Click);
            // 
            // _rbDHCP
            // 
            this._rbDHCP.AutoCheck = false;
            resources.ApplyResources(this._rbDHCP, "_rbDHCP");
            this._rbDHCP.Name = "_rbDHCP";
            this._rbDHCP.UseVisualStyleBackColor = true;
            this._rbDHCP.CheckedChanged += new System.EventHandler(this._rbDHCP_CheckedChanged);
            this._rbDHCP.Click += new System.EventHandler(this._rbDHCP_Click);
            // 
            // _rbAutomaticIP
            // 
            this._rbAutomaticIP.AutoCheck = false;
            resources.ApplyResources(this._rbAutomaticIP, "_rbAutomaticIP");
            this._rbAutomaticIP.BackColor = System.Drawing.Color.White;
            this._rbAutomaticIP.Name = "_rbAutomaticIP";
            this._rbAutomaticIP.TabStop = true;
            this._rbAutomaticIP.UseVisualStyleBackColor = false;
            this._rbAutomaticIP.CheckedChanged += new System.EventHandler(this._rbAutomaticIP_CheckedChanged);
            this._rbAutomaticIP.Click += new System.EventHandler(this._rbAutomaticIP_Click);
            // 
            // _grpFixedIP
            // 
            resources.ApplyResources(this._grpFixedIP, "_grpFixedIP");
            this._grpFixedIP.Controls.Add(this._pnFixedIP);
            this._grpFixedIP.Controls.Add(this._rbFixedIP);
            this._grpFixedIP.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
            this._grpFixedIP.Name = "_grpFixedIP";
            this._grpFixedIP.TabStop = false;
            // 
            // _pnFixedIP
            // 
            resources.ApplyResources(this._pnFixedIP, "_pnFixedIP");
            this._pnFixedIP.Controls.Add(this._ipAddressCtrl);
            this._pnFixedIP.Controls.Add(this._lblIPAddress);
            this._pnFixedIP.Controls.Add(this._ipGatewayCtrl);
            this._pnFixedIP.Controls.Add(this._lblGateway);
            this._pnFixedIP.Controls.Add(this._ipSubnetCtrl);
            this._pnFixedIP.Controls.Add(this._lblSubnetMask);
            this._pnFixedIP.Name = "_pnFixedIP";
            // 
            // _ipAddressCtrl
            // 
            this._ipAddressCtrl.BackColor = System.Drawing.SystemColors.Window;
            resources.ApplyResources(this._ipAddressCtrl, "_ipAddressCtrl");
            this._ipAddressCtrl.Name = "_ipAddressCtrl";
            this._ipAddressCtrl.ReadOnly = false;
            this._ipAddressCtrl.FieldChangedEvent += new System.EventHandler<IPAddressControlLib.FieldChangedEventArgs>(this._ipAddressCtrl_FieldChangedEvent);
            // 
            // _lblIPAddress
            // 
            resources.ApplyResources(this._lblIPAddress, "_lblIPAddress");
            this._lblIPAddress.Name = "_lblIPAddress";
            // 
            // _ipGatewayCtrl
            // 
            this._ipGatewayCtrl.BackColor = System.Drawing.SystemColors.Window;
            resources.ApplyResources(this._ipGatewayCtrl, "_ipGatewayCtrl");
            this._ipGatewayCtrl.Name = "_ipGatewayCtrl";
            this._ipGatewayCtrl.ReadOnly = false;
            this._ipGatewayCtrl.FieldChangedEvent += new System.EventHandler<IPAddressControlLib.FieldChangedEventArgs>(this._ipGatewayCtrl_FieldChangedEvent);
            // 
            // _lblGateway
            // 
            resources.ApplyResources(this._lblGateway, "_lblGateway");
            this._lblGateway.Name = "_lblGateway";
            // 
            // _ipSubnetCtrl
            // 
            this._ipSubnetCtrl.BackColor = System.Drawing.SystemColors.Window;
            resources.ApplyResources(this._ipSubnetCtrl, "_ipSubnetCtrl");
            this._ipSubnetCtrl.Name = "_ipSubnetCtrl";
            this._ipSubnetCtrl.ReadOnly = false;
            this._ipSubnetCtrl.FieldChangedEvent += new System.EventHandler<IPAddressControlLib.FieldChangedEventArgs>(this._ipSubnetCtrl_FieldChangedEvent);
            // 
            // _lblSubnetMask
            // 
            resources.ApplyResources(this._lblSubnetMask, "_lblSubnetMask");
            this._lblSubnetMask.Name = "_lblSubnetMask";
            // 
            // _rbFixedIP
            // 
            this._rbFixedIP.AutoCheck = false;
            resources.ApplyResources(this._rbFixedIP, "_rbFixedIP");
            this._rbFixedIP.BackColor = System.Drawing.Color.White;
            this._rbFixedIP.Checked = true;
            this._rbFixedIP.Name = "_rbFixedIP";
            this._rbFixedIP.TabStop = true;
            this._rbFixedIP.UseVisualStyleBackColor = false;
            this._rbFixedIP.CheckedChanged += new System.EventHandler(this._rbFixedIP_CheckedChanged);
            this._rbFixedIP.Click += new System.EventHandler(this._rbFixedIP_Click);
            // 
            // _comboConfig
            // 
            this._comboConfig.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this._comboConfig.FormattingEnabled = true;
            this._comboConfig.Items.AddRange(new object[] {
            resources.GetString("_comboConfig.Items"),
            resources.GetString("_comboConfig.Items1"),
            resources.GetString("_comboConfig.Items2"),
            resources.GetString("_comboConfig.Items3"),
            resources.GetString("_comboConfig.Items4")});
            resources.ApplyResources(this._comboConfig, "_comboConfig");
            this._comboConfig.Name = "_comboConfig";
            this._comboConfig.SelectedIndexChanged += new System.EventHandler(this._comboConfig_SelectedIndexChanged);
            // 
            // _lblConfig
            // 
            resources.ApplyResources(this._lblConfig, "_lblConfig");
            this._lblConfig.Name = "_lblConfig";
            // 
            // pictureBox1
            // 
            resources.ApplyResources(this.pictureBox1, "pictureBox1");
            this.pictureBox1.Image = global::PELTELOR.ElreVia.DeviceEditorCIP.Strings.EtherNetIPLogo;
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.TabStop = false;
            // 
            // _grpEthSettings
            // 
            this._grpEthSettings.BackColor = System.Drawing.Color.Transparent;
            this._grpEthSettings.Controls.Add(this._lblConfig);
            this._grpEthSettings.Controls.Add(this._comboConfig);
            resources.ApplyResources(this._grpEthSettings, "_grpEthSettings");
            this._grpEthSettings.ExpandedHeight = 52;
            this._grpEthSettings.HeaderTooltip = null;
            this._grpEthSettings.Name = "_grpEthSettings";
            // 
            // _grbGeneral
            // 
            resources.ApplyResources(this._grbGeneral, "_grbGeneral");
            this._grbGeneral.BackColor = System.Drawing.Color.Transparent;
            this._grbGeneral.Controls.Add(this._grpAutomaticIP);
            this._grbGeneral.Controls.Add(this._grpFixedIP);
            this._grbGeneral.ExpandedHeight = 191;
            this._grbGeneral.HeaderTooltip = null;
            this._grbGeneral.Name = "_grbGeneral";
            // 
            // _grpOptions
            // 
            this._grpOptions.BackColor = System.Drawing.Color.Transparent;
            this._grpOptions.Controls.Add(this._cbAutoReestablishConnections);
            resources.ApplyResources(this._grpOptions, "_grpOptions");
            this._grpOptions.ExpandedHeight = 54;
            this._grpOptions.HeaderTooltip = null;
            this._grpOptions.Name = "_grpOptions";
            // 
            // _cbAutoReestablishConnections
            // 
            resources.ApplyResources(this._cbAutoReestablishConnections, "_cbAutoReestablishConnections");
            this._cbAutoReestablishConnections.Name = "_cbAutoReestablishConnections";
            this._cbAutoReestablishConnections.UseVisualStyleBackColor = true;
            this._cbAutoReestablishConnections.CheckedChanged += new System.EventHandler(this._cbAutoReestablishConnections_CheckedChanged);
            // 
            // _panelAddressSettings
            // 
            this._panelAddressSettings.Controls.Add(this._grbGeneral);
            resources.ApplyResources(this._panelAddressSettings, "_panelAddressSettings");
            this._panelAddressSettings.Name = "_panelAddressSettings";
            // 
            // _panelEthernetSettings
            // 
            this._panelEthernetSettings.Controls.Add(this._grpEthSettings);
            resources.ApplyResources(this._panelEthernetSettings, "_panelEthernetSettings");
            this._panelEthernetSettings.Name = "_panelEthernetSettings";
            // 
            // _panelOptions
            // 
            this._panelOptions.Controls.Add(this._grpOptions);
            resources.ApplyResources(this._panelOptions, "_panelOptions");
            this._panelOptions.Name = "_panelOptions";
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this._panelOptions);
            this.panel1.Controls.Add(this._panelEthernetSettings);
            this.panel1.Controls.Add(this._panelAddressSettings);
            resources.ApplyResources(this.panel1, "panel1");
            this.panel1.Name = "panel1";
            // 
            // EthernetIPScannerAddressCtrl
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
            this.Controls.Add(this.pictureBox1);
            this.Controls.Add(this.panel1);
            this.Name = "EthernetIPScannerAddressCtrl";
            resources.ApplyResources(this, "$this");
            this._grpAutomaticIP.ResumeLayout(false);
            this._grpAutomaticIP.PerformLayout();
            this._pnAutomaticIP.ResumeLayout(false);
            this._pnAutomaticIP.PerformLayout();
            this._grpFixedIP.ResumeLayout(false);
            this._grpFixedIP.PerformLayout();
            this._pnFixedIP.ResumeLayout(false);
            this._pnFixedIP.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
            this._grpEthSettings.ResumeLayout(false);
            this._grpEthSettings.PerformLayout();
            this._grbGeneral.ResumeLayout(false);
            this._grpOptions.ResumeLayout(false);
            this._grpOptions.PerformLayout();
            this._panelAddressSettings.ResumeLayout(false);
            this._panelAddressSettings.PerformLayout();
            this._panelEthernetSettings.ResumeLayout(false);
            this._panelOptions.ResumeLayout(false);
            this.panel1.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion
    }
}
