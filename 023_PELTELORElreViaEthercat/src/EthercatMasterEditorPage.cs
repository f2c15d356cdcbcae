/*
 * Edits the host parameters of a master connector through a Windows Forms page. The parameters
 * cover the network adapter for the primary adapter and an optional redundant one, process image
 * addresses, autoconfiguration, cycle time, sync mode, sync offset, sync window monitoring and
 * option flags. Reload fills every control from the connector while _bReloadActive is set, so the
 * change handlers skip writing back; outside a reload each handler writes its control's value into
 * the connector fetched with true. Save(true) pushes a changed cycle time into the slaves below
 * the master inside one undo compound action, and recalculates the manual configuration after
 * address or LRW changes. While the page's handle exists it follows online-manager events and
 * watches variables of a function block instance, which feed the last-message box and the bus load
 * bar.
 */
namespace PELTELOR.ElreVia.Ethercat
{
    using PELTELOR.ElreVia.Core;
    using PELTELOR.ElreVia.Core.LanguageModel;
    using PELTELOR.ElreVia.Core.OnlineHelp;
    using PELTELOR.ElreVia.Core.Views;
    using PELTELOR.ElreVia.DeviceEditor;
    using PELTELOR.ElreVia.DeviceObject;
    using PELTELOR.ElreVia.EthercatModularDevice;
    using System;
    using System.ComponentModel;
    using System.Drawing;
    using System.Windows.Forms;

    [AssociatedOnlineHelpTopic("core_EtherCAT_Configuration_Editor.chm::/_ecat_edt_master_master.htm"), AssociatedOnlineHelpTopic("core_EtherCAT_Configuration_Editor.chm::/Master.htm"), AssociatedOnlineHelpTopic("ELREVIA.chm::/Master.htm"), AssociatedOnlineHelpTopic("core.DeviceEditorEtherCat.Editor.chm::/Master.htm")]
    public class EthercatMasterEditorPage : UserControl, IEditorPage, IEditorPageAppearance
    {
        private TextBox _DeviceDest;
        private TextBox _DeviceSource;
        /// <summary>
        /// Frame that supplies the connector and the associated device object; assigned through
        /// ConnectorEditorFrame, which also subscribes _ehParameterChanged to it.
        /// </summary>
        private IConnectorEditorFrame _ParentFrame;
        /// <summary>
        /// Mirrors bit 0 of the autoconfig parameter; when true, updateAutoconfig hides and
        /// disables the address controls and Save skips the manual configuration calculation.
        /// </summary>
        private bool bAutoconfig = false;
        /// <summary>
        /// Id passed to every GetConnector call, so it must be set before Reload or any handler
        /// runs.
        /// </summary>
        private int _ConnectorId;
        private Label label2;
        private CheckBox _checkBroadcast;
        private Button _btnBrowse;
        private Ethercat.Controls.NumericalHexControl _OutAdress;
        private Label label6;
        private Ethercat.Controls.NumericalHexControl _InAdress;
        private Label label7;
        private PELTELOR.ElreVia.Controls.Controls.ExpandableGroupBox groupBox1;
        private PELTELOR.ElreVia.Controls.Controls.ExpandableGroupBox groupBox2;
        private CheckBox _checkAutoconfig;
        private Label label3;
        private ErrorProvider errorProvider1;
        private TextBox _tbLastMessage;
        private Label label11;
        private IContainer components;
        private PELTELOR.ElreVia.Controls.Controls.ExpandableGroupBox _grpOptions;
        private CheckBox _ckbUseLRW;
        private PELTELOR.ElreVia.Controls.Controls.ExpandableGroupBox groupBox3;
        private Label label5;
        private Label label4;
        private Ethercat.Controls.NumericUpDownWarning numericUpDown1;
        private RadioButton _rbSelectByName;
        private RadioButton _rbSelectByMac;
        private TextBox _tbNetworkName;
        private Label label1;
        private CheckBox _ckbTaskMessage;
        private CheckBox _ckbAutoRestart;
        private Label _lblPercent;
        private Label _lblSyncOffset;
        private Ethercat.Controls.NumericUpDownWarning _numSyncOffset;
        /// <summary>
        /// Set by _ehParameterChanged when the frame reports a parameter change; the Paint handler
        /// then calls Reload once and clears it.
        /// </summary>
        private bool _bReload;
        private PELTELOR.ElreVia.Controls.Controls.ExpandableGroupBox groupBox4;
        private RadioButton _rbRedundancySelectByName;
        private RadioButton _rbRedundancySelectByMac;
        private TextBox _tbRedundancyNetworkName;
        private Label label8;
        private Button _btnRedundancyBrowse;
        private CheckBox _RedundancycheckBroadcast;
        private Label label9;
        private TextBox _RedundancyDeviceSource;
        private Label label10;
        private TextBox _RedundancyDeviceDest;
        private CheckBox _ckbEnableRedundancy;
        private Panel panel1;
        private Panel _panelAddresses;
        private Panel _panelDiagnosis;
        private Panel panel7;
        private Panel _panelRedundancy;
        private Panel _panelMacAddress;
        private Panel panel3;
        private Label _lblSyncMonitoring;
        private Label _lblSyncMonitoringus;
        private Ethercat.Controls.NumericUpDownWarning _numSyncMonitoring;
        private CheckBox _ckbSyncMonitoring;
        private VerticalProgressBar _progressBusLoad;
        private Label _lblBusLoad;
        private Label _lblPercentage;
        private TextBox _tbBusLoad;
        private RadioButton _rbDCMode3;
        private RadioButton _rbDCMode2;
        private RadioButton _rbDCMode1;
        /// <summary>
        /// True while Reload fills controls, and briefly while the cycle time handler writes back a
        /// rounded value; every change handler checks it so that programmatic assignments are not
        /// written back into the connector.
        /// </summary>
        private bool _bReloadActive;
        /// <summary>
        /// Watches indexed like _varname; slot 0 is never filled because every loop that creates
        /// watches starts at index 1.
        /// </summary>
        private Core.Online.IOnlineVarRef[] _ovr;
        /// <summary>
        /// Variable names appended to the function block instance prefix; index 1 feeds the
        /// last-message box and index 2 feeds the bus load display.
        /// </summary>
        private readonly string[] _varname = new string[] { "", "m_sLastMessage", "m_diBytesSent" };
        /// <summary>
        /// Set to _varname.Length by PrepareWatchParameter and used as the loop bound in
        /// OnOvrChanged.
        /// </summary>
        private int _numVars = 0;
        private PictureBox pictureBox1;
        /// <summary>
        /// Set by the address and LRW handlers; Save(true) consumes it to run the manual
        /// configuration calculation when autoconfig is off.
        /// </summary>
        private bool _bAddressChange = false;
        /// <summary>
        /// Owning connector editor; Reload reads IsOnline from it and CreateWatchParameter reads
        /// its host, so it must be assigned before Reload runs.
        /// </summary>
        private EthercatMasterConnectorEditor _editor = null;
        /// <summary>
        /// True if autoconfiguration is activated
        /// </summary>
        public bool bExpertstate
        {
            // Setting this only stores the flag; the address controls follow it only when
            // updateAutoconfig runs next.
            set { bAutoconfig = value; }
            get { return bAutoconfig; }
        }

        /// <summary>
        /// Filled by Reload from the device object; when false, cycle times are kept at whole
        /// multiples of 1000 in both Reload and numericUpDown1_ValueChanged.
        /// </summary>
        private bool _bSupportsMicroSecond = true;
        /// <summary>
        /// Set by numericUpDown1_ValueChanged and cleared by UpdateSlaveData, so slaves are updated
        /// only after the cycle time was edited.
        /// </summary>
        private bool _bCycleTimeChange = false;

        /// <summary>
        /// Initializes a new instance of the <see cref="EthercatMasterEditorPage"/> class.
        /// </summary>
        public EthercatMasterEditorPage()
        {
            // Builds the control tree and wires the event handlers; no connector data is loaded
            // until Reload is called.
            InitializeComponent();
        }

        /// <summary>
        /// The page is its own hosted control.
        /// </summary>
        public Control Control
        {
            get { return this; }
        }

        /// <summary>
        /// Creates every control, applies layout and text from the resources, nests the group boxes
        /// in panels under panel1, and wires each handler. The initial state has select-by-MAC
        /// checked for both adapters, the first DC mode checked and the options group collapsed.
        /// Because no connector data is loaded here, the handlers fire with _bReloadActive false
        /// only after Reload has run, or on user input.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(EthercatMasterEditorPage));
            this._DeviceDest = new System.Windows.Forms.TextBox();
            this._DeviceSource = new System.Windows.Forms.TextBox();
            this.label2 = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
            this._checkBroadcast = new System.Windows.Forms.CheckBox();
            this._btnBrowse = new System.Windows.Forms.Button();
            this.label6 = new System.Windows.Forms.Label();
            this.label7 = new System.Windows.Forms.Label();
            this._checkAutoconfig = new System.Windows.Forms.CheckBox();
            this.groupBox1 = new PELTELOR.ElreVia.Controls.Controls.ExpandableGroupBox();
            this._ckbEnableRedundancy = new System.Windows.Forms.CheckBox();
            this._rbSelectByName = new System.Windows.Forms.RadioButton();
            this._rbSelectByMac = new System.Windows.Forms.RadioButton();
            this._tbNetworkName = new System.Windows.Forms.TextBox();
            this.label1 = new System.Windows.Forms.Label();
            this.groupBox2 = new PELTELOR.ElreVia.Controls.Controls.ExpandableGroupBox();
            this._OutAdress = new PELTELOR.ElreVia.Ethercat.Controls.NumericalHexControl();
            this._InAdress = new PELTELOR.ElreVia.Ethercat.Controls.NumericalHexControl();
            this.errorProvider1 = new System.Windows.Forms.ErrorProvider(this.components);
            this._tbLastMessage = new System.Windows.Forms.TextBox();
            this.label11 = new System.Windows.Forms.Label();
            this.pictureBox1 = new System.Windows.Forms.PictureBox();
            this.groupBox3 = new PELTELOR.ElreVia.Controls.Controls.ExpandableGroupBox();
            this._rbDCMode3 = new System.Windows.Forms.RadioButton();
            this._rbDCMode2 = new System.Windows.Forms.RadioButton();
            this._rbDCMode1 = new System.Windows.Forms.RadioButton();
            this._ckbSyncMonitoring = new System.Windows.Forms.CheckBox();
            this._lblSyncMonitoring = new System.Windows.Forms.Label();
            this._lblSyncMonitoringus = new System.Windows.Forms.Label();
            this._numSyncMonitoring = new PELTELOR.ElreVia.Ethercat.Controls.NumericUpDownWarning();
            this._lblPercent = new System.Windows.Forms.Label();
            this._lblSyncOffset = new System.Windows.Forms.Label();
            this._numSyncOffset = new PELTELOR.ElreVia.Ethercat.Controls.NumericUpDownWarning();
            this.label5 = new System.Windows.Forms.Label();
            this.label4 = new System.Windows.Forms.Label();
            this.numericUpDown1 = new PELTELOR.ElreVia.Ethercat.Controls.NumericUpDownWarning();
            this._grpOptions = new PELTELOR.ElreVia.Controls.Controls.ExpandableGroupBox();
            this._ckbAutoRestart = new System.Windows.Forms.CheckBox();
            this._ckbTaskMessage = new System.Windows.Forms.CheckBox();
            this._ckbUseLRW = new System.Windows.Forms.CheckBox();
            this.groupBox4 = new PELTELOR.ElreVia.Controls.Controls.ExpandableGroupBox();
            this._rbRedundancySelectByName = new System.Windows.Forms.RadioButton();
            this._rbRedundancySelectByMac = new System.Windows.Forms.RadioButton();
            this._tbRedundancyNetworkName = new System.Windows.Forms.TextBox();
            this.label8 = new System.Windows.Forms.Label();
            this._btnRedundancyBrowse = new System.Windows.Forms.Button();
            this._RedundancycheckBroadcast = new System.Windows.Forms.CheckBox();
            this.label9 = new System.Windows.Forms.Label();
            this._RedundancyDeviceSource = new System.Windows.Forms.TextBox();
            this.label10 = new System.Windows.Forms.Label();
            this._RedundancyDeviceDest = new System.Windows.Forms.TextBox();
            this.panel1 = new System.Windows.Forms.Panel();
            this._panelAddresses = new System.Windows.Forms.Panel();
            this._panelDiagnosis = new System.Windows.Forms.Panel();
            this._lblPercentage = new System.Windows.Forms.Label();
            this._tbBusLoad = new System.Windows.Forms.TextBox();
            this._progressBusLoad = new VerticalProgressBar();
            this._lblBusLoad = new System.Windows.Forms.Label();
            this.panel7 = new System.Windows.Forms.Panel();
            this._panelRedundancy = new System.Windows.Forms.Panel();
            this._panelMacAddress = new System.Windows.Forms.Panel();
            this.panel3 = new System.Windows.Forms.Panel();
            this.groupBox1.SuspendLayout();
            this.groupBox2.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this._OutAdress)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._InAdress)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
            this.groupBox3.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this._numSyncMonitoring)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._numSyncOffset)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDown1)).BeginInit();
            this._grpOptions.SuspendLayout();
            this.groupBox4.SuspendLayout();
            this.panel1.SuspendLayout();
            this._panelAddresses.SuspendLayout();
            this._panelDiagnosis.SuspendLayout();
            this.panel7.SuspendLayout();
            this._panelRedundancy.SuspendLayout();
            this._panelMacAddress.SuspendLayout();
            this.panel3.SuspendLayout();
            this.SuspendLayout();
            // 
            // _DeviceDest
            // 
            resources.ApplyResources(this._DeviceDest, "_DeviceDest");
            this._DeviceDest.Name = "_DeviceDest";
            this._DeviceDest.TextChanged += new System.EventHandler(this._DeviceDest_TextChanged);
            // 
            // _DeviceSource
            // 
            resources.ApplyResources(this._DeviceSource, "_DeviceSource");
            this._DeviceSource.Name = "_DeviceSource";
            this._DeviceSource.TextChanged += new System.EventHandler(this._DeviceSource_TextChanged);
            // 
            // label2
            // 
            resources.ApplyResources(this.label2, "label2");
            this.label2.Name = "label2";
            // 
            // label3
            // 
            resources.ApplyResources(this.label3, "label3");
            this.label3.Name = "label3";
            // 
            // _checkBroadcast
            // 
            resources.ApplyResources(this._checkBroadcast, "_checkBroadcast");
            this._checkBroadcast.Name = "_checkBroadcast";
            this._checkBroadcast.CheckedChanged += new System.EventHandler(this._checkBroadcast_CheckedChanged);
            // 
            // _btnBrowse
            // 
            resources.ApplyResources(this._btnBrowse, "_btnBrowse");
            this._btnBrowse.Name = "_btnBrowse";
            this._btnBrowse.Click += new System.EventHandler(this._btnBrowse_Click);
            // 
            // label6
            // 
            resources.ApplyResources(this.label6, "label6");
            this.label6.Name = "label6";
            // 
            // label7
            // 
            resources.ApplyResources(this.label7, "label7");
            this.label7.Name = "label7";
            // 
            // _checkAutoconfig
            // 
            resources.ApplyResources(this._checkAutoconfig, "_checkAutoconfig");
            this._checkAutoconfig.Name = "_checkAutoconfig";
            this._checkAutoconfig.CheckedChanged += new System.EventHandler(this._checkAutoconfig_CheckedChanged);
            // 
            // groupBox1
            // 
            this.groupBox1.BackColor = System.Drawing.Color.Transparent;
            this.groupBox1.Controls.Add(this._ckbEnableRedundancy);
            this.groupBox1.Controls.Add(this._rbSelectByName);
            this.groupBox1.Controls.Add(this._rbSelectByMac);
            this.groupBox1.Controls.Add(this._tbNetworkName);
            this.groupBox1.Controls.Add(this.label1);
            this.groupBox1.Controls.Add(this._btnBrowse);
            this.groupBox1.Controls.Add(this._checkBroadcast);
            this.groupBox1.Controls.Add(this.label3);
            this.groupBox1.Controls.Add(this._DeviceSource);
            this.groupBox1.Controls.Add(this.label2);
            this.groupBox1.Controls.Add(this._DeviceDest);
            this.groupBox1.ExpandedHeight = 125;
            resources.ApplyResources(this.groupBox1, "groupBox1");
            this.groupBox1.HeaderTooltip = null;
            this.groupBox1.Name = "groupBox1";
            // 
            // _ckbEnableRedundancy
            // 
            resources.ApplyResources(this._ckbEnableRedundancy, "_ckbEnableRedundancy");
            this._ckbEnableRedundancy.Name = "_ckbEnableRedundancy";
            this._ckbEnableRedundancy.UseVisualStyleBackColor = true;
            this._ckbEnableRedundancy.CheckedChanged += new System.EventHandler(this._ckbEnableRedundancy_CheckedChanged);
            // 
            // _rbSelectByName
            // 
            resources.ApplyResources(this._rbSelectByName, "_rbSelectByName");
            this._rbSelectByName.Name = "_rbSelectByName";
            this._rbSelectByName.UseVisualStyleBackColor = true;
            this._rbSelectByName.CheckedChanged += new System.EventHandler(this._rbSelectByName_CheckedChanged);
            // 
            // _rbSelectByMac
            // 
            resources.ApplyResources(this._rbSelectByMac, "_rbSelectByMac");
            this._rbSelectByMac.Checked = true;
            this._rbSelectByMac.Name = "_rbSelectByMac";
            this._rbSelectByMac.TabStop = true;
            this._rbSelectByMac.UseVisualStyleBackColor = true;
            this._rbSelectByMac.CheckedChanged += new System.EventHandler(this._rbSelectByMac_CheckedChanged);
            // 
            // _tbNetworkName
            // 
            resources.ApplyResources(this._tbNetworkName, "_tbNetworkName");
            this._tbNetworkName.Name = "_tbNetworkName";
            this._tbNetworkName.TextChanged += new System.EventHandler(this._tbNetworkName_TextChanged);
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // groupBox2
            // 
            this.groupBox2.BackColor = System.Drawing.Color.Transparent;
            this.groupBox2.Controls.Add(this.label7);
            this.groupBox2.Controls.Add(this._OutAdress);
            this.groupBox2.Controls.Add(this.label6);
            this.groupBox2.Controls.Add(this._InAdress);
            this.groupBox2.ExpandedHeight = 78;
            resources.ApplyResources(this.groupBox2, "groupBox2");
            this.groupBox2.HeaderTooltip = null;
            this.groupBox2.Name = "groupBox2";
            // 
            // _OutAdress
            // 
            this._OutAdress.Hexadecimal = true;
            resources.ApplyResources(this._OutAdress, "_OutAdress");
            this._OutAdress.Name = "_OutAdress";
            this._OutAdress.TextChanged += new System.EventHandler(this._OutAdress_TextChanged);
            // 
            // _InAdress
            // 
            this._InAdress.Hexadecimal = true;
            resources.ApplyResources(this._InAdress, "_InAdress");
            this._InAdress.Name = "_InAdress";
            this._InAdress.TextChanged += new System.EventHandler(this._InAdress_TextChanged);
            // 
            // errorProvider1
            // 
            this.errorProvider1.ContainerControl = this;
            // 
            // _tbLastMessage
            // 
            resources.ApplyResources(this._tbLastMessage, "_tbLastMessage");
            this._tbLastMessage.Name = "_tbLastMessage";
            this._tbLastMessage.ReadOnly = true;
            // 
            // label11
            // 
            resources.ApplyResources(this.label11, "label11");
            this.label11.Name = "label11";
            // 
            // pictureBox1
            // 
            this.pictureBox1.Image = Strings.logo;
            resources.ApplyResources(this.pictureBox1, "pictureBox1");
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.TabStop = false;
            // 
            // groupBox3
            // 
            this.groupBox3.BackColor = System.Drawing.Color.Transparent;
            this.groupBox3.Collapsible = true;
            this.groupBox3.Controls.Add(this._rbDCMode3);
            this.groupBox3.Controls.Add(this._rbDCMode2);
            this.groupBox3.Controls.Add(this._rbDCMode1);
            this.groupBox3.Controls.Add(this._ckbSyncMonitoring);
            this.groupBox3.Controls.Add(this._lblSyncMonitoring);
            this.groupBox3.Controls.Add(this._lblSyncMonitoringus);
            this.groupBox3.Controls.Add(this._numSyncMonitoring);
            this.groupBox3.Controls.Add(this._lblPercent);
            this.groupBox3.Controls.Add(this._lblSyncOffset);
            this.groupBox3.Controls.Add(this._numSyncOffset);
            this.groupBox3.Controls.Add(this.label5);
            this.groupBox3.Controls.Add(this.label4);
            this.groupBox3.Controls.Add(this.numericUpDown1);
            this.groupBox3.ExpandedHeight = 214;
            resources.ApplyResources(this.groupBox3, "groupBox3");
            this.groupBox3.HeaderTooltip = null;
            this.groupBox3.Name = "groupBox3";
            // 
            // _rbDCMode3
            // 
            resources.ApplyResources(this._rbDCMode3, "_rbDCMode3");
            this._rbDCMode3.Name = "_rbDCMode3";
            this._rbDCMode3.UseVisualStyleBackColor = true;
            this._rbDCMode3.CheckedChanged += new System.EventHandler(this._rbDCMode_CheckedChanged);
            // 
            // _rbDCMode2
            // 
            resources.ApplyResources(this._rbDCMode2, "_rbDCMode2");
            this._rbDCMode2.Name = "_rbDCMode2";
            this._rbDCMode2.UseVisualStyleBackColor = true;
            this._rbDCMode2.CheckedChanged += new System.EventHandler(this._rbDCMode_CheckedChanged);
            // 
            // _rbDCMode1
            // 
            resources.ApplyResources(this._rbDCMode1, "_rbDCMode1");
            this._rbDCMode1.Checked = true;
            this._rbDCMode1.Name = "_rbDCMode1";
            this._rbDCMode1.TabStop = true;
            this._rbDCMode1.UseVisualStyleBackColor = true;
            this._rbDCMode1.CheckedChanged += new System.EventHandler(this._rbDCMode_CheckedChanged);
            // 
            // _ckbSyncMonitoring
            // 
            resources.ApplyResources(this._ckbSyncMonitoring, "_ckbSyncMonitoring");
            this._ckbSyncMonitoring.Name = "_ckbSyncMonitoring";
            this._ckbSyncMonitoring.UseVisualStyleBackColor = true;
            this._ckbSyncMonitoring.CheckedChanged += new System.EventHandler(this._ckbSyncMonitoring_CheckedChanged);
            // 
            // _lblSyncMonitoring
            // 
            resources.ApplyResources(this._lblSyncMonitoring, "_lblSyncMonitoring");
            this._lblSyncMonitoring.Name = "_lblSyncMonitoring";
            // 
            // _lblSyncMonitoringus
            // 
            resources.ApplyResources(this._lblSyncMonitoringus, "_lblSyncMonitoringus");
            this._lblSyncMonitoringus.Name = "_lblSyncMonitoringus";
            // 
            // _numSyncMonitoring
            // 
            resources.ApplyResources(this._numSyncMonitoring, "_numSyncMonitoring");
            this._numSyncMonitoring.Name = "_numSyncMonitoring";
            this._numSyncMonitoring.ValueChanged += new System.EventHandler(this._numSyncMonitoring_ValueChanged);
            // 
            // _lblPercent
            // 
            resources.ApplyResources(this._lblPercent, "_lblPercent");
            this._lblPercent.Name = "_lblPercent";
            // 
            // _lblSyncOffset
            // 
            resources.ApplyResources(this._lblSyncOffset, "_lblSyncOffset");
            this._lblSyncOffset.Name = "_lblSyncOffset";
            // 
            // _numSyncOffset
            // 
            resources.ApplyResources(this._numSyncOffset, "_numSyncOffset");
            this._numSyncOffset.Name = "_numSyncOffset";
            this._numSyncOffset.ValueChanged += new System.EventHandler(this._numSyncOffset_ValueChanged);
            // 
            // label5
            // 
            resources.ApplyResources(this.label5, "label5");
            this.label5.Name = "label5";
            // 
            // label4
            // 
            resources.ApplyResources(this.label4, "label4");
            this.label4.Name = "label4";
            // 
            // numericUpDown1
            // 
            resources.ApplyResources(this.numericUpDown1, "numericUpDown1");
            this.numericUpDown1.Name = "numericUpDown1";
            this.numericUpDown1.ValueChanged += new System.EventHandler(this.numericUpDown1_ValueChanged);
            // 
            // _grpOptions
            // 
            this._grpOptions.BackColor = System.Drawing.Color.Transparent;
            this._grpOptions.Collapsed = true;
            this._grpOptions.Collapsible = true;
            this._grpOptions.Controls.Add(this._ckbAutoRestart);
            this._grpOptions.Controls.Add(this._ckbTaskMessage);
            this._grpOptions.Controls.Add(this._ckbUseLRW);
            this._grpOptions.ExpandedHeight = 118;
            resources.ApplyResources(this._grpOptions, "_grpOptions");
            this._grpOptions.HeaderTooltip = null;
            this._grpOptions.Name = "_grpOptions";
            // 
            // _ckbAutoRestart
            // 
            resources.ApplyResources(this._ckbAutoRestart, "_ckbAutoRestart");
            this._ckbAutoRestart.Name = "_ckbAutoRestart";
            this._ckbAutoRestart.UseVisualStyleBackColor = true;
            this._ckbAutoRestart.CheckedChanged += new System.EventHandler(this._ckbAutoRestart_CheckedChanged);
            // 
            // _ckbTaskMessage
            // 
            resources.ApplyResources(this._ckbTaskMessage, "_ckbTaskMessage");
            this._ckbTaskMessage.Name = "_ckbTaskMessage";
            this._ckbTaskMessage.UseVisualStyleBackColor = true;
            this._ckbTaskMessage.CheckedChanged += new System.EventHandler(this._ckbTaskMessage_CheckedChanged);
            // 
            // _ckbUseLRW
            // 
            resources.ApplyResources(this._ckbUseLRW, "_ckbUseLRW");
            this._ckbUseLRW.Name = "_ckbUseLRW";
            this._ckbUseLRW.UseVisualStyleBackColor = true;
            this._ckbUseLRW.CheckedChanged += new System.EventHandler(this._ckbUseLRW_CheckedChanged);
            // 
            // groupBox4
            // 
            this.groupBox4.BackColor = System.Drawing.Color.Transparent;
            this.groupBox4.Controls.Add(this._rbRedundancySelectByName);
            this.groupBox4.Controls.Add(this._rbRedundancySelectByMac);
            this.groupBox4.Controls.Add(this._tbRedundancyNetworkName);
            this.groupBox4.Controls.Add(this.label8);
            this.groupBox4.Controls.Add(this._btnRedundancyBrowse);
            this.groupBox4.Controls.Add(this._RedundancycheckBroadcast);
            this.groupBox4.Controls.Add(this.label9);
            this.groupBox4.Controls.Add(this._RedundancyDeviceSource);
            this.groupBox4.Controls.Add(this.label10);
            this.groupBox4.Controls.Add(this._RedundancyDeviceDest);
            this.groupBox4.ExpandedHeight = 125;
            resources.ApplyResources(this.groupBox4, "groupBox4");
            this.groupBox4.HeaderTooltip = null;
            this.groupBox4.Name = "groupBox4";
            // 
            // _rbRedundancySelectByName
            // 
            resources.ApplyResources(this._rbRedundancySelectByName, "_rbRedundancySelectByName");
            this._rbRedundancySelectByName.Name = "_rbRedundancySelectByName";
            this._rbRedundancySelectByName.UseVisualStyleBackColor = true;
            this._rbRedundancySelectByName.CheckedChanged += new System.EventHandler(this._rbRedundancySelectByName_CheckedChanged);
            // 
            // _rbRedundancySelectByMac
            // 
            resources.ApplyResources(this._rbRedundancySelectByMac, "_rbRedundancySelectByMac");
            this._rbRedundancySelectByMac.Checked = true;
            this._rbRedundancySelectByMac.Name = "_rbRedundancySelectByMac";
            this._rbRedundancySelectByMac.TabStop = true;
            this._rbRedundancySelectByMac.UseVisualStyleBackColor = true;
            this._rbRedundancySelectByMac.CheckedChanged += new System.EventHandler(this._rbRedundancySelectByMac_CheckedChanged);
            // 
            // _tbRedundancyNetworkName
            // 
            resources.ApplyResources(this._tbRedundancyNetworkName, "_tbRedundancyNetworkName");
            this._tbRedundancyNetworkName.Name = "_tbRedundancyNetworkName";
            this._tbRedundancyNetworkName.TextChanged += new System.EventHandler(this._tbRedundancyNetworkName_TextChanged);
            // 
            // label8
            // 
            resources.ApplyResources(this.label8, "label8");
            this.label8.Name = "label8";
            // 
            // _btnRedundancyBrowse
            // 
            resources.ApplyResources(this._btnRedundancyBrowse, "_btnRedundancyBrowse");
            this._btnRedundancyBrowse.Name = "_btnRedundancyBrowse";
            this._btnRedundancyBrowse.Click += new System.EventHandler(this._btnRedundancyBrowse_Click);
            // 
            // _RedundancycheckBroadcast
            // 
            resources.ApplyResources(this._RedundancycheckBroadcast, "_RedundancycheckBroadcast");
            this._RedundancycheckBroadcast.Name = "_RedundancycheckBroadcast";
            this._RedundancycheckBroadcast.CheckedChanged += new System.EventHandler(this._RedundancycheckBroadcast_CheckedChanged);
            // 
            // label9
            // 
            resources.ApplyResources(this.label9, "label9");
            this.label9.Name = "label9";
            // 
            // _RedundancyDeviceSource
            // 
            resources.ApplyResources(this._RedundancyDeviceSource, "_RedundancyDeviceSource");
            this._RedundancyDeviceSource.Name = "_RedundancyDeviceSource";
            this._RedundancyDeviceSource.TextChanged += new System.EventHandler(this._RedundancyDeviceSource_TextChanged);
            // 
            // label10
            // 
            resources.ApplyResources(this.label10, "label10");
            this.label10.Name = "label10";
            // 
            // _RedundancyDeviceDest
            // 
            resources.ApplyResources(this._RedundancyDeviceDest, "_RedundancyDeviceDest");
            this._RedundancyDeviceDest.Name = "_RedundancyDeviceDest";
            this._RedundancyDeviceDest.TextChanged += new System.EventHandler(this._RedundancyDeviceDest_TextChanged);
            // 
            // panel1
            // 
            resources.ApplyResources(this.panel1, "panel1");
            this.panel1.Controls.Add(this._panelAddresses);
            this.panel1.Controls.Add(this._panelDiagnosis);
            this.panel1.Controls.Add(this.panel7);
            this.panel1.Controls.Add(this._panelRedundancy);
            this.panel1.Controls.Add(this._panelMacAddress);
            this.panel1.Controls.Add(this.panel3);
            this.panel1.Name = "panel1";
            // 
            // _panelAddresses
            // 
            this._panelAddresses.Controls.Add(this.groupBox2);
            resources.ApplyResources(this._panelAddresses, "_panelAddresses");
            this._panelAddresses.Name = "_panelAddresses";
            // 
            // _panelDiagnosis
            // 
            this._panelDiagnosis.Controls.Add(this._lblPercentage);
            this._panelDiagnosis.Controls.Add(this._tbBusLoad);
            this._panelDiagnosis.Controls.Add(this._progressBusLoad);
            this._panelDiagnosis.Controls.Add(this._lblBusLoad);
            this._panelDiagnosis.Controls.Add(this._tbLastMessage);
            this._panelDiagnosis.Controls.Add(this.label11);
            resources.ApplyResources(this._panelDiagnosis, "_panelDiagnosis");
            this._panelDiagnosis.Name = "_panelDiagnosis";
            // 
            // _lblPercentage
            // 
            resources.ApplyResources(this._lblPercentage, "_lblPercentage");
            this._lblPercentage.Name = "_lblPercentage";
            // 
            // _tbBusLoad
            // 
            resources.ApplyResources(this._tbBusLoad, "_tbBusLoad");
            this._tbBusLoad.Name = "_tbBusLoad";
            this._tbBusLoad.ReadOnly = true;
            // 
            // _progressBusLoad
            // 
            resources.ApplyResources(this._progressBusLoad, "_progressBusLoad");
            this._progressBusLoad.Name = "_progressBusLoad";
            this._progressBusLoad.Step = 1;
            this._progressBusLoad.Style = System.Windows.Forms.ProgressBarStyle.Continuous;
            // 
            // _lblBusLoad
            // 
            resources.ApplyResources(this._lblBusLoad, "_lblBusLoad");
            this._lblBusLoad.Name = "_lblBusLoad";
            // 
            // panel7
            // 
            resources.ApplyResources(this.panel7, "panel7");
            this.panel7.Controls.Add(this._grpOptions);
            this.panel7.Controls.Add(this.groupBox3);
            this.panel7.Name = "panel7";
            // 
            // _panelRedundancy
            // 
            this._panelRedundancy.Controls.Add(this.groupBox4);
            resources.ApplyResources(this._panelRedundancy, "_panelRedundancy");
            this._panelRedundancy.Name = "_panelRedundancy";
            // 
            // _panelMacAddress
            // 
            this._panelMacAddress.Controls.Add(this.groupBox1);
            resources.ApplyResources(this._panelMacAddress, "_panelMacAddress");
            this._panelMacAddress.Name = "_panelMacAddress";
            // 
            // panel3
            // 
            this.panel3.Controls.Add(this._checkAutoconfig);
            this.panel3.Controls.Add(this.pictureBox1);
            resources.ApplyResources(this.panel3, "panel3");
            this.panel3.Name = "panel3";
            // 
            // $this
            // 
            resources.ApplyResources(this, "$this");
            this.Controls.Add(this.panel1);
            this.Name = "EthercatMasterEditorPage";
            this.Paint += new System.Windows.Forms.PaintEventHandler(this.EthercatMasterEditorPage_Paint);
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.groupBox2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this._OutAdress)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._InAdress)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
            this.groupBox3.ResumeLayout(false);
            this.groupBox3.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this._numSyncMonitoring)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._numSyncOffset)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDown1)).EndInit();
            this._grpOptions.ResumeLayout(false);
            this._grpOptions.PerformLayout();
            this.groupBox4.ResumeLayout(false);
            this.groupBox4.PerformLayout();
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            this._panelAddresses.ResumeLayout(false);
            this._panelDiagnosis.ResumeLayout(false);
            this._panelDiagnosis.PerformLayout();
            this.panel7.ResumeLayout(false);
            this._panelRedundancy.ResumeLayout(false);
            this._panelMacAddress.ResumeLayout(false);
            this.panel3.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        /// <summary>
        /// No icon is provided for this page.
        /// </summary>
        public Icon Icon
        {
            get
            {
                return null;
            }
        }

        /// <summary>
        /// Title shown for the page, taken from the string resources.
        /// </summary>
        public string PageName
        {
            get
            {
                return Strings.EtherCATMasterPageName;
            }
        }


        /// <summary>
        /// Internal accessor for _editor; the connector editor assigns it before the page is
        /// reloaded.
        /// </summary>
        internal EthercatMasterConnectorEditor Editor
        {
            get{return _editor;}
            set{_editor = value;}
        }

        /// <summary>
        /// Reads each known host parameter of the connector into the matching control, and shows or
        /// hides groups depending on which parameters the connector has. Parse failures leave the
        /// control's current value or the TryParse default. At the end it clears _bReloadActive,
        /// rebuilds the watches and applies the online and adaptation visibility rules. The Paint
        /// handler, the cycle time handler and UpdateSlaveData also call it to resync the page.
        /// </summary>
        public void Reload()
        {
            string strItem;
            TypeClass type;
            object objResult;

            IConverterFromIEC convdisedtoIEC;
            ulong iMachinePLCAddressValue;
            int irLong;

            // Must be set before any control is touched, because each assignment below raises a
            // change handler that would otherwise write the value straight back.
            _bReloadActive = true;
            // Ranges are set before any Value is assigned, so a stored address between 1 and
            // 0x1FFFFFFF is accepted and anything outside throws inside the guarded blocks below.
            this._InAdress.Minimum = 1;
            this._InAdress.Maximum = 0x1FFFFFFF;
            this._OutAdress.Minimum = 1;
            this._OutAdress.Maximum = 0x1FFFFFFF;

            // The process image addresses are stored as IEC integer literals; this converter
            // parses them into a number and its type.
            convdisedtoIEC = APEnvironment.LanguageModelMgr.GetConverterFromIEC();
            
            // Paired with the ResumeLayout at the end, so the many visibility changes relayout
            // only once.
            this.SuspendLayout();

            _bSupportsMicroSecond = ETCHelper.SupportsMicroSeconds(_ParentFrame.GetAssociatedDeviceObject(false));
            // Reload fetches the connector with false, while every change handler fetches it with
            // true before writing.
            PELTELOR.ElreVia.DeviceObject.IConnector iConn = _ParentFrame.GetConnector(this.ConnectorId, false);

            // Without a connector nothing is loaded.
            if (iConn == null)
                return;

            _checkBroadcast.Enabled = true;

            try
            {
                // Each MAC address is stored as two decimal dwords. The whole group is shown only
                // when all four parameters exist; otherwise the MAC panel is hidden.
                if (iConn.HostParameterSet.Contains(ETCConstants.ETC_MACADR1)
                    && iConn.HostParameterSet.Contains(ETCConstants.ETC_MACADR2)
                    && iConn.HostParameterSet.Contains(ETCConstants.ETC_MACADRDEST1)
                    && iConn.HostParameterSet.Contains(ETCConstants.ETC_MACADRDEST2))
                {
                    MacAddress deviceSource = new MacAddress();
                    MacAddress deviceDest = new MacAddress();
                    strItem = iConn.HostParameterSet.GetParameter((long)ETCConstants.ETC_MACADR1).Value;
                    uint parseDest;
                    // An empty value keeps the default dword of the new MacAddress; an unparsable
                    // value gives 0, because uint.TryParse sets its out value to 0 on failure.
                    if (strItem.Length != 0)
                    {
                        uint.TryParse(strItem, out parseDest);
                        deviceSource.FirstDWord = parseDest;
                    }

                    strItem = iConn.HostParameterSet.GetParameter((long)ETCConstants.ETC_MACADR2).Value;
                    if (strItem.Length != 0)
                    {
                        uint.TryParse(strItem, out parseDest);
                        deviceSource.SecondDWord = parseDest;
                    }

                    strItem = iConn.HostParameterSet.GetParameter((long)ETCConstants.ETC_MACADRDEST1).Value;
                    if (strItem.Length != 0)
                    {
                        uint.TryParse(strItem, out parseDest);
                        deviceDest.FirstDWord = parseDest;
                    }

                    strItem = iConn.HostParameterSet.GetParameter((long)ETCConstants.ETC_MACADRDEST2).Value;
                    if (strItem.Length != 0)
                    {
                        uint.TryParse(strItem, out parseDest);
                        deviceDest.SecondDWord = parseDest;
                    }

                    // Only valid addresses are written into the text boxes, so an invalid stored
                    // value leaves the previous text.
                    if (deviceSource.IsValid)
                    {
                        _DeviceSource.Text = deviceSource.GetDashedMacAddress();
                    }
                    if (deviceDest.IsValid)
                    {
                        _DeviceDest.Text = deviceDest.GetDashedMacAddress();
                        // An all-FF destination checks the broadcast box and locks the field; the
                        // broadcast handler returns early during reload, so nothing is written
                        // back.
                        if (deviceDest.GetMacAddress().CompareTo("FFFFFFFFFFFF") == 0)
                        {
                            _checkBroadcast.Checked = true;
                            _DeviceDest.Enabled = false;
                        }
                        else
                        {
                            _DeviceDest.Enabled = true;
                        }
                    }
                }
                else
                {
                    _panelMacAddress.Visible = false;
                }
            }
            catch{}

            // When the parameter parses as true, both browse buttons are hidden; an unparsable
            // value gives false, which leaves them visible.
            if (iConn.HostParameterSet.Contains(ETCConstants.ETC_MASTER_HIDEBROWSEBUTTON))
            {
                strItem = iConn.HostParameterSet.GetParameter((long)ETCConstants.ETC_MASTER_HIDEBROWSEBUTTON).Value;
                bool bVisible;
                Boolean.TryParse(strItem, out bVisible);
                _btnBrowse.Visible = !bVisible;
                _btnRedundancyBrowse.Visible = !bVisible;
            }

            // The LRW box is usable only when the connector has the parameter; it is checked only
            // on a true value and never unchecked here.
            if (iConn.HostParameterSet.Contains(ETCConstants.ETC_MASTER_USELRW))
            {
                _ckbUseLRW.Enabled = true;
                strItem = iConn.HostParameterSet.GetParameter((long)ETCConstants.ETC_MASTER_USELRW).Value;
                bool bValue;
                Boolean.TryParse(strItem, out bValue);
                if (bValue)
                {
                    _ckbUseLRW.Checked = true;
                }
            }
            else
            {
                _ckbUseLRW.Enabled = false;
            }

            // The input address is read without a Contains check. GetInteger parses the literal,
            // and the result is unboxed to ulong. A parse failure, an unboxing mismatch or a value
            // outside the range set above throws and is ignored, leaving the control unchanged.
            strItem = iConn.HostParameterSet.GetParameter((long)ETCConstants.ETC_PIMAGEINADR).Value;
            if (strItem.Length != 0)
            {
                try
                {
                    convdisedtoIEC.GetInteger(strItem, out objResult, out type);
                    iMachinePLCAddressValue = (ulong)objResult;
                    this._InAdress.Value = iMachinePLCAddressValue;
                }
                catch{}
            }

            // Same handling as the input address, for the output process image address.
            strItem = iConn.HostParameterSet.GetParameter((long)ETCConstants.ETC_PIMAGEOUTADR).Value;
            if (strItem.Length != 0)
            {
                try
                {
                    convdisedtoIEC.GetInteger(strItem, out objResult, out type);
                    iMachinePLCAddressValue = (ulong)objResult;
                    this._OutAdress.Value = iMachinePLCAddressValue;
                }
                catch { }
            }

            // A none access right hides the box and a read-only access right disables it. Only bit
            // 0 of the value counts: "3" gives 3 & 1 = 1 and checks it, while "2" gives 0 and
            // leaves it unchecked.
            if (iConn.HostParameterSet.Contains(ETCConstants.ETC_AUTOCONFIG))
            {
                PELTELOR.ElreVia.DeviceObject.IParameter autoconfigParam = iConn.HostParameterSet.GetParameter(ETCConstants.ETC_AUTOCONFIG);
                if (autoconfigParam.GetAccessRight(false) == AccessRight.noneAR)
                {
                    _checkAutoconfig.Visible = false;
                }
                if (autoconfigParam.GetAccessRight(false) == AccessRight.readonlyAR)
                {
                    _checkAutoconfig.Enabled = false;
                }
                Int32.TryParse(autoconfigParam.Value, out irLong);
                this.bAutoconfig = this._checkAutoconfig.Checked = ((irLong & 0x01) != 0);
            }
            else
            {
                _checkAutoconfig.Visible = false;
            }

            // Applies the loaded autoconfig flag to the address panel.
            this.updateAutoconfig();

            // The cycle time range is set before the stored value is applied. With microsecond
            // support the minimum and step are 100, otherwise 1000; the maximum is 1000000 in both
            // cases.
            this.numericUpDown1.Minimum = 0;
            this.numericUpDown1.Maximum = 1000000;
            if (_bSupportsMicroSecond)
            {
                this.numericUpDown1.Minimum = 100;
                this.numericUpDown1.Increment = 100;
            }
            else
            {
                this.numericUpDown1.Minimum = 1000;
                this.numericUpDown1.Increment = 1000;
            }

            if (iConn.HostParameterSet.Contains(ETCConstants.ETC_MASTER_CYCLETIME))
            {
                strItem = iConn.HostParameterSet.GetParameter((long)ETCConstants.ETC_MASTER_CYCLETIME).Value;
                if (strItem.Length != 0)
                {
                    long lCycleTime;
                    Int64.TryParse(strItem, out lCycleTime);
                    // Rounds down to a multiple of 1000 when microseconds are unsupported; for
                    // example 2500 becomes (2500 / 1000) * 1000 = 2000.
                    if (!_bSupportsMicroSecond)
                    {
                        lCycleTime = (lCycleTime / 1000) * 1000;
                    }
                    // A value outside the control's range, for example 0 from an empty parse,
                    // throws here and the control keeps its previous value.
                    try
                    {
                        this.numericUpDown1.Value = lCycleTime;
                    }
                    catch{}
                }
            }

            // Setting the two radio buttons raises their handlers, which switch the enabled state
            // of the name and MAC boxes but skip the write because _bReloadActive is set. Without
            // the parameter the choice is locked.
            if (iConn.HostParameterSet.Contains(ETCConstants.ETC_MASTER_SELECTNETWORKBYNAME))
            {
                strItem = iConn.HostParameterSet.GetParameter((long)ETCConstants.ETC_MASTER_SELECTNETWORKBYNAME).Value;
                if (!string.IsNullOrEmpty(strItem))
                {
                    bool bVisible;
                    Boolean.TryParse(strItem, out bVisible);
                    _rbSelectByMac.Checked = !bVisible;
                    _rbSelectByName.Checked = bVisible;
                }
            }
            else
            {
                _tbNetworkName.Enabled = false;
                _rbSelectByMac.Enabled = false;
                _rbSelectByName.Enabled = false;
            }

            if (iConn.HostParameterSet.Contains(ETCConstants.ETC_MASTER_NETWORKNAME))
            {
                strItem = iConn.HostParameterSet.GetParameter((long)ETCConstants.ETC_MASTER_NETWORKNAME).Value;
                if (!string.IsNullOrEmpty(strItem))
                {
                    // The name handler stores the text wrapped in quotes, so quotes are stripped
                    // for display; for example 'Net' is shown as Net.
                    _tbNetworkName.Text = strItem.Replace("'", "").Replace("\"", "");
                }
            }

            if (iConn.HostParameterSet.Contains(ETCConstants.ETC_MASTER_ENABLETASKMESSAGE))
            {
                strItem = iConn.HostParameterSet.GetParameter((long)ETCConstants.ETC_MASTER_ENABLETASKMESSAGE).Value;
                if (!string.IsNullOrEmpty(strItem))
                {
                    bool bChecked;
                    Boolean.TryParse(strItem, out bChecked);
                    _ckbTaskMessage.Checked = bChecked;
                }
            }
            else
            {
                _ckbTaskMessage.Enabled = false;
            }

            if (iConn.HostParameterSet.Contains(ETCConstants.ETC_MASTER_SLAVEAUTORESTART))
            {
                strItem = iConn.HostParameterSet.GetParameter((long)ETCConstants.ETC_MASTER_SLAVEAUTORESTART).Value;
                if (!string.IsNullOrEmpty(strItem))
                {
                    bool bChecked;
                    Boolean.TryParse(strItem, out bChecked);
                    _ckbAutoRestart.Checked = bChecked;
                }
            }
            else
            {
                _ckbAutoRestart.Enabled = false;
            }

            // Offset limits are -50 to 50 in steps of 10. SByte.TryParse yields 0 for unparsable
            // or overflowing text, and 0 is accepted. A parsed value outside -50..50 is ignored.
            // Without the parameter the offset controls are hidden.
            if (iConn.HostParameterSet.Contains(ETCConstants.ETC_MASTER_SYNCOFFSET))
            {
                _numSyncOffset.Minimum = (decimal)-50.0;
                _numSyncOffset.Maximum = (decimal)50.0;
                _numSyncOffset.Increment = 10;
                strItem = iConn.HostParameterSet.GetParameter((long)ETCConstants.ETC_MASTER_SYNCOFFSET).Value;
                if (!string.IsNullOrEmpty(strItem))
                {
                    sbyte offset;
                    SByte.TryParse(strItem, out offset);
                    if (offset >= -50 && offset <= 50)
                    {
                        _numSyncOffset.Value = offset;
                    }
                }
            }
            else
            {
                _numSyncOffset.Visible = false;
                _lblPercent.Visible = false;
                _lblSyncOffset.Visible = false;
            }

            // The redundancy box and all second-adapter settings below depend on this parameter;
            // without it the redundancy panel stays hidden.
            _ckbEnableRedundancy.Visible = iConn.HostParameterSet.Contains(ETCConstants.ETC_ENABLESECONDADAPTER);
            if (_ckbEnableRedundancy.Visible)
            {
                bool bconected = false;
                strItem = iConn.HostParameterSet.GetParameter((long)ETCConstants.ETC_ENABLESECONDADAPTER).Value;
                if (!string.IsNullOrEmpty(strItem))
                {
                    bool.TryParse(strItem, out bconected);
                }
                // The panel's visibility follows the stored enable flag; the check box handler
                // sets it again, because visibility is updated even during reload.
                _ckbEnableRedundancy.Checked = bconected;
                _panelRedundancy.Visible = _ckbEnableRedundancy.Checked;
                try
                {
                    // The second adapter's addresses are stored as six-byte array strings
                    // converted by PrmDataUtil, not as two dwords like the primary adapter. Both
                    // parameters must exist, or the redundancy panel is hidden.
                    if (iConn.HostParameterSet.Contains(ETCConstants.ETC_SECONDMACADR)
                        && iConn.HostParameterSet.Contains(ETCConstants.ETC_SECONDMACADRDEST))
                    {
                        MacAddress deviceSource = new MacAddress();
                        MacAddress deviceDest = new MacAddress();
                        strItem = iConn.HostParameterSet.GetParameter((long)ETCConstants.ETC_SECONDMACADR).Value;
                        if (!string.IsNullOrEmpty(strItem))
                        {
                            deviceSource.SetMacAddress(PrmDataUtil.ConvertStringToArray(strItem, 6));
                        }
                        strItem = iConn.HostParameterSet.GetParameter((long)ETCConstants.ETC_SECONDMACADRDEST).Value;
                        if (!string.IsNullOrEmpty(strItem))
                        {
                            deviceDest.SetMacAddress(PrmDataUtil.ConvertStringToArray(strItem, 6));
                        }

                        if (deviceSource.IsValid)
                        {
                            _RedundancyDeviceSource.Text = deviceSource.GetDashedMacAddress();
                        }
                        if (deviceDest.IsValid)
                        {
                            _RedundancyDeviceDest.Text = deviceDest.GetDashedMacAddress();
                            // An all-FF redundant destination checks its broadcast box and locks
                            // the field, matching the primary adapter.
                            if (deviceDest.GetMacAddress().CompareTo("FFFFFFFFFFFF") == 0)
                            {
                                _RedundancycheckBroadcast.Checked = true;
                                _RedundancyDeviceDest.Enabled = false;
                            }
                            else
                            {
                                _RedundancyDeviceDest.Enabled = true;
                            }
                        }
                    }
                    else
                    {
                        _panelRedundancy.Visible = false;
                    }
                }
                catch { }

                // The second adapter's select-by-name choice is loaded like the primary one and
                // locked when the parameter is missing.
                if (iConn.HostParameterSet.Contains(ETCConstants.ETC_MASTER_SECONDSELECTNETWORKBYNAME))
                {
                    strItem = iConn.HostParameterSet.GetParameter((long)ETCConstants.ETC_MASTER_SECONDSELECTNETWORKBYNAME).Value;
                    if (!string.IsNullOrEmpty(strItem))
                    {
                        bool bVisible;
                        Boolean.TryParse(strItem, out bVisible);
                        _rbRedundancySelectByMac.Checked = !bVisible;
                        _rbRedundancySelectByName.Checked = bVisible;
                    }
                }
                else
                {
                    _tbRedundancyNetworkName.Enabled = false;
                    _rbRedundancySelectByMac.Enabled = false;
                    _rbRedundancySelectByName.Enabled = false;
                }

                if (iConn.HostParameterSet.Contains(ETCConstants.ETC_MASTER_SECONDNETWORKNAME))
                {
                    strItem = iConn.HostParameterSet.GetParameter((long)ETCConstants.ETC_MASTER_SECONDNETWORKNAME).Value;
                    if (!string.IsNullOrEmpty(strItem))
                    {
                        // The quotes added by the redundant name handler are stripped for display.
                        _tbRedundancyNetworkName.Text = strItem.Replace("'", "").Replace("\"", "");
                    }
                }
            }
            else
            {
                _panelRedundancy.Visible = false;
            }

            // The stored value is 1000 times the displayed one. It is converted by rounding up and
            // clamped to 1..32768: 1500 gives (1500 + 999) / 1000 = 2, and 40000000 gives 40000,
            // clamped to 32768. A stored 0 unchecks monitoring, disables the field and shows the
            // minimum.
            if (iConn.HostParameterSet.Contains(ETCConstants.ETC_MASTER_SYNCWINDOWMONITORING))
            {
                _numSyncMonitoring.Minimum = 1;
                _numSyncMonitoring.Maximum = 32768;
                _numSyncMonitoring.Increment = 10;
                strItem = iConn.HostParameterSet.GetParameter((long)ETCConstants.ETC_MASTER_SYNCWINDOWMONITORING).Value;
                if (!string.IsNullOrEmpty(strItem))
                {
                    uint SyncWindow;
                    UInt32.TryParse(strItem, out SyncWindow);
                    //0 --> deactivate
                    if (SyncWindow > 0)
                    {
                        _ckbSyncMonitoring.Checked = true;
                        SyncWindow = (SyncWindow+999) / 1000;
                        if (SyncWindow > _numSyncMonitoring.Maximum)
                            _numSyncMonitoring.Value = _numSyncMonitoring.Maximum;
                        else if (SyncWindow < _numSyncMonitoring.Minimum)
                            _numSyncMonitoring.Value = _numSyncMonitoring.Minimum;
                        else
                            _numSyncMonitoring.Value = SyncWindow;
                    }
                    else
                    {
                        _ckbSyncMonitoring.Checked = false;
                        _numSyncMonitoring.Enabled = false;
                        _numSyncMonitoring.Value = _numSyncMonitoring.Minimum;
                    }
                }
            }
            else
            {
                _ckbSyncMonitoring.Visible = false;
                _lblSyncMonitoring.Visible = false;
                _lblSyncMonitoringus.Visible = false;
                _numSyncMonitoring.Visible = false;
            }

            // Mode buttons are disabled for a read-only access right and hidden for none. The
            // third button's Enabled state is then set from the external sync check alone.
            if (iConn.HostParameterSet.Contains(ETCConstants.ETC_MASTER_SYNCMODE))
            {
                bool blclkin = ETCHelper.CheckExternalSyncMode(iConn as PELTELOR.ElreVia.DeviceObject.IIoProvider);
                PELTELOR.ElreVia.DeviceObject.IParameter DCparam = iConn.HostParameterSet.GetParameter(ETCConstants.ETC_MASTER_SYNCMODE);
                if (DCparam.GetAccessRight(false) == AccessRight.readonlyAR)
                {
                    _rbDCMode1.Enabled = false;
                    _rbDCMode2.Enabled = false;
                    _rbDCMode3.Enabled = false;
                }
                if (DCparam.GetAccessRight(false) == AccessRight.noneAR)
                {
                    _rbDCMode1.Visible = false;
                    _rbDCMode2.Visible = false;
                    _rbDCMode3.Visible = false;
                }
                _rbDCMode3.Enabled = blclkin;
                if (!string.IsNullOrEmpty(DCparam.Value))
                {
                    uint iMode;
                    UInt32.TryParse(DCparam.Value, out iMode);
                    //0 --> Not Sync 1--> Dc Sync 2--> Frame synchonus
                    switch (iMode)
                    {
                        case 0:
                            _rbDCMode1.Checked = true;
                            break;
                        case 1:
                            _rbDCMode2.Checked = true;
                            break;
                        case 2:
                            _rbDCMode3.Checked = true;
                            if (blclkin == false)
                            {
                                errorProvider1.SetError(_rbDCMode3, Strings.ErrorNoExternalSync);
                            }
                            else
                            {
                                errorProvider1.SetError(_rbDCMode3, string.Empty);
                            }
                            break;
                        default:
                            break;
                    }
                }
            }
            else
            {
                _rbDCMode1.Visible = false;
                _rbDCMode2.Visible = false;
                _rbDCMode3.Visible = false;
            }
            // Layout resumes and the flag is cleared before the watches are built, so later user
            // edits are written again.
            this.ResumeLayout();
            _bReloadActive = false;
            PrepareWatchParameter();
            // The diagnosis panel's initial visibility comes from the editor; afterwards the login
            // and logout handlers toggle it.
            _panelDiagnosis.Visible = _editor.IsOnline; //Only visible while communication is active
            _ckbAutoRestart.Visible = EtherCATAdaption.AutoRestartSlavesVisible;
            _ckbTaskMessage.Visible = EtherCATAdaption.MessagePerTaskVisible;

            // The collapsed options group is expanded whenever any of its three options is
            // checked, so active settings are not hidden.
            if (this._ckbUseLRW.Checked == true ||
                this._ckbAutoRestart.Checked == true ||
                this._ckbTaskMessage.Checked == true)
            {
                _grpOptions.Collapsed = false;
            }
        }

        /// <summary>
        /// Assigning a frame stores it and subscribes _ehParameterChanged to its ParameterChanged
        /// event; assigning null unsubscribes from the current frame.
        /// </summary>
        public IConnectorEditorFrame ConnectorEditorFrame
        {
            get
            {
                return _ParentFrame;
            }
            set
            {
                if (value == null)
                {
                    if (_ParentFrame != null)
                        _ParentFrame.ParameterChanged -= _ehParameterChanged;
                }
                else
                {
                    _ParentFrame = value;
                    value.ParameterChanged += _ehParameterChanged;
                }
            }
        }

        public int ConnectorId
        {
            get { return _ConnectorId; }
            set { _ConnectorId = value; }
        }

        /// <summary>
        /// Builds the prefix of the function block instance and creates watches for indices 1 and 2
        /// of _varname. The prefix is the variable of the last instance whose FbName equals
        /// iodrvethercat, compared case-insensitively, across all connectors' required libraries;
        /// without a match, the device object's name is used. The result plus "." plus the variable
        /// name is the watched expression.
        /// </summary>
        public void PrepareWatchParameter()
        {
            string stFB_Instance = string.Empty;
            _numVars = _varname.Length;
            // The array is allocated once and reused; CreateWatchParameter releases an existing
            // watch in a slot before replacing it.
            if (_ovr == null)
                _ovr = new Core.Online.IOnlineVarRef[_numVars];
            PELTELOR.ElreVia.DeviceObject.IDeviceObject deviceObject = _ParentFrame.GetAssociatedDeviceObject(false);
            if (deviceObject != null)
            {
                foreach (PELTELOR.ElreVia.DeviceObject.IConnector2 connector in deviceObject.Connectors)
                {
                    foreach (PELTELOR.ElreVia.DeviceObject.IRequiredLib library in connector.DriverInfo.RequiredLibs)
                    {
                        foreach (PELTELOR.ElreVia.DeviceObject.IFbInstance instance in library.FbInstances)
                        {
                            // The loops do not stop at a match, so a later matching instance
                            // overrides an earlier one.
                            if (instance.FbName.ToLowerInvariant() == "iodrvethercat")
                            {
                                stFB_Instance = instance.Instance.Variable + ".";
                            }
                        }
                    }
                }
                if (string.IsNullOrEmpty(stFB_Instance))
                {
                    stFB_Instance = deviceObject.MetaObject.Name + ".";
                }
            }
            // An empty prefix means no device object was found, and no watch is created.
            if (stFB_Instance != string.Empty)
            {
                for (int i = 1; i < _numVars; ++i)
                {
                    bool bValue = CreateWatchParameter(stFB_Instance, i);
                    // The result for the last message is not used; the bus load controls are shown
                    // only if the watch for index 2 could be set up or was skipped.
                    if (i != 1)
                    {
                        if (i == 2)
                        {
                            this._progressBusLoad.Visible = bValue;
                            this._lblBusLoad.Visible = bValue;
                            this._tbBusLoad.Visible = bValue;
                            this._lblPercentage.Visible = bValue;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Creates a watch for one _varname entry and reports whether the variable could be
        /// addressed. The IO application guid comes from the driver info of the editor's host
        /// device. Without that guid, or without a compile context for it, nothing is created and
        /// the result is still true. False means the variable has no address information or an
        /// exception occurred.
        /// </summary>
        private bool CreateWatchParameter(string stFBName, int nIndex)
        {
            Guid projectGuid = Guid.Empty;
            Core.Objects.IMetaObject iMetaObject = _editor.GetHost();
            if (iMetaObject != null)
            {
                PELTELOR.ElreVia.DeviceObject.IDeviceObject2 deviceObject =
                    iMetaObject.Object as PELTELOR.ElreVia.DeviceObject.IDeviceObject2;
                if (deviceObject != null)
                {
                    projectGuid = (deviceObject.DriverInfo as PELTELOR.ElreVia.DeviceObject.IDriverInfo2).IoApplication;
                }
            }

            if (projectGuid != Guid.Empty)
            {
                if (_ovr[nIndex] != null)
                {
                    // The handler is detached before release, so the old watch cannot update the
                    // page after it is replaced.
                    _ovr[nIndex].Changed -= new Core.Online.OnlineVarRefEventHandler(OnOvrChanged);
                    _ovr[nIndex].Release();
                    _ovr[nIndex] = null;
                }
                IVarRef refOVR = null;
                try
                {
                    //Is Offline Compiled?
                    if (APEnvironment.LanguageModelMgr.GetCompileContext(projectGuid) != null)
                    {
                        refOVR = APEnvironment.LanguageModelMgr.GetVarReference(projectGuid, stFBName + _varname[nIndex]);
                        // No address information means the variable does not exist in the compiled
                        // application, so no watch is created.
                        if (refOVR.AddressInfo != null)
                        {
                            _ovr[nIndex] = APEnvironment.OnlineMgr.CreateWatch(refOVR);
                            _ovr[nIndex].Changed += new Core.Online.OnlineVarRefEventHandler(OnOvrChanged);
                            // Called once by hand so the controls show the current value without
                            // waiting for the first change event.
                            OnOvrChanged(_ovr[nIndex]);
                        }
                        else
                        {
                            return false;
                        }
                    }
                }
                catch
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Matches the changed reference against _ovr to find its slot. A non-OK state writes "&lt;
        /// State &gt;" into the message box for slot 1, or disables the bus load controls for slot
        /// 2. An OK value is dispatched by its runtime type: a string goes to the message box, and
        /// an Int32 becomes a percentage, value / 125000 capped at 100. For example 6250000 shows
        /// 50 and 20000000 shows 100.
        /// </summary>
        private void OnOvrChanged(Core.Online.IOnlineVarRef varRef)
        {
            for (int i = 1; i < _numVars; i++)
            {
                if (varRef == _ovr[i])
                {
                    if (varRef.State != Core.Online.VarRefState.OK)
                    {
                        switch (i)
                        {
                            case 1:
                                _tbLastMessage.Text = "< " + varRef.State.ToString() + " >";
                                break;
                            case 2:
                                this._progressBusLoad.Enabled = false;
                                this._tbBusLoad.Enabled = false;
                                break;
                            default:
                                break;
                        }
                    }
                    else
                    {
                        if (varRef.Value.GetType() == typeof(System.String))
                        {
                            string striVal = (string)varRef.Value;
                            _tbLastMessage.Text = striVal;
                        }
                        if (varRef.Value.GetType() == typeof(System.Int32))
                        {
                            int iPercent = System.Math.Min((int)varRef.Value / 125000, 100);
                            this._progressBusLoad.Value = iPercent;
                            _tbBusLoad.Text = iPercent.ToString();
                            this._progressBusLoad.Enabled = true;
                            _tbBusLoad.Enabled = true;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Rebuilds all watches when the operating state changes.
        /// </summary>
        private void OnOperatingChange(object sender, Core.Online.OnlineEventArgs e)
        {
            PrepareWatchParameter();
        }

        /// <summary>
        /// When the application reaches state none, the last message is cleared; an unknown
        /// application guid is ignored.
        /// </summary>
        private void OnApplicationStateChanged(object sender, Core.Online.OnlineEventArgs e)
        {
            Core.Online.IOnlineApplication oa = APEnvironment.OnlineMgr.GetApplication(e.GuidObject);
            if (oa == null) return;
            if (oa.ApplicationState == Core.Online.ApplicationState.none)
            {
                _tbLastMessage.Text = string.Empty;
            }
        }

        private void OnlineMgr_AfterDeviceLogin(object sender, Core.Online.OnlineEventArgs e)
        {
            //Only visible while communication is active
            _panelDiagnosis.Visible = true;
        }

        private void OnlineMgr_AfterDeviceLogout(object sender, Core.Online.OnlineEventArgs e)
        {
            //Only visible while communication is active
            _panelDiagnosis.Visible = false;
        }

        /// <summary>
        /// The four online-manager subscriptions live only while the handle exists;
        /// OnHandleDestroyed removes them with equal delegates built from the same methods.
        /// </summary>
        protected override void OnHandleCreated(EventArgs e)
        {
            APEnvironment.OnlineMgr.ApplicationStateChanged += new Core.Online.ApplicationStateChangedEventHandler(OnApplicationStateChanged);
            APEnvironment.OnlineMgr.OperatingStateChanged += new Core.Online.OperatingStateChangedEventHandler(OnOperatingChange);
            APEnvironment.OnlineMgr.AfterDeviceLogin += new Core.Online.AfterDeviceLoginEventHandler(OnlineMgr_AfterDeviceLogin);
            APEnvironment.OnlineMgr.AfterDeviceLogout += new Core.Online.AfterDeviceLogoutEventHandler(OnlineMgr_AfterDeviceLogout);
            base.OnHandleCreated(e);
        }

        /// <summary>
        /// Besides unsubscribing, it releases every existing watch and clears its slot, so a later
        /// PrepareWatchParameter starts fresh.
        /// </summary>
        protected override void OnHandleDestroyed(EventArgs e)
        {
            base.OnHandleDestroyed(e);
            APEnvironment.OnlineMgr.ApplicationStateChanged -= new Core.Online.ApplicationStateChangedEventHandler(OnApplicationStateChanged);
            APEnvironment.OnlineMgr.OperatingStateChanged -= new Core.Online.OperatingStateChangedEventHandler(OnOperatingChange);
            APEnvironment.OnlineMgr.AfterDeviceLogin -= new Core.Online.AfterDeviceLoginEventHandler(OnlineMgr_AfterDeviceLogin);
            APEnvironment.OnlineMgr.AfterDeviceLogout -= new Core.Online.AfterDeviceLogoutEventHandler(OnlineMgr_AfterDeviceLogout);
            if (_ovr != null)
            {
                for (int i = 0; i < _ovr.Length; i++)
                {
                    if (_ovr[i] != null)
                    {
                        _ovr[i].Changed -= new Core.Online.OnlineVarRefEventHandler(OnOvrChanged);
                        _ovr[i].Release();
                        _ovr[i] = null;
                    }
                }
            }
        }

        /// <summary>
        /// When the editor is online, watches created before the page loaded resume monitoring;
        /// this relies on _ovr having been allocated by an earlier Reload.
        /// </summary>
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            if (_editor != null && _editor.IsOnline)
            {
                foreach (Core.Online.IOnlineVarRef iVarRef in _ovr)
                {
                    if (iVarRef != null)
                    {
                        iVarRef.ResumeMonitoring();
                    }
                }
            }
        }

        /// <summary>
        /// Only flags the change; the reload happens on the next Paint.
        /// </summary>
        private void _ehParameterChanged(object sender, ParameterChangedEventArgs e)
        {
            _bReload = true;
        }

        /// <summary>
        /// Checking the box writes the two dwords of FF-FF-FF-FF-FF-FF as the destination address
        /// and locks the text box. Unchecking only unlocks it, so the broadcast address stays
        /// stored until the user types another one.
        /// </summary>
        private void _checkBroadcast_CheckedChanged(object sender, EventArgs e)
        {
            if (_bReloadActive) return;

            if (this._checkBroadcast.Checked)
            {
                MacAddress mac_broadcast = new MacAddress("FF-FF-FF-FF-FF-FF");

                _DeviceDest.Text = mac_broadcast.GetDashedMacAddress();
                _DeviceDest.Enabled = false;

                PELTELOR.ElreVia.DeviceObject.IConnector conn = _ParentFrame.GetConnector(this.ConnectorId, true);
                if (conn != null)
                {
                    conn.HostParameterSet.GetParameter((long)ETCConstants.ETC_MACADRDEST1).Value =
                        mac_broadcast.FirstDWord.ToString();
                    conn.HostParameterSet.GetParameter((long)ETCConstants.ETC_MACADRDEST2).Value =
                        mac_broadcast.SecondDWord.ToString();
                }
            }
            else
            {
                _DeviceDest.Enabled = true;
            }
        }

        /// <summary>
        /// Invalid text shows an error marker and stores nothing. Valid text clears the marker,
        /// stores the address as two decimal dwords and rewrites the box in dashed form. The caret
        /// position is saved first and restored afterwards, so typing is not thrown to the start.
        /// </summary>
        private void _DeviceDest_TextChanged(object sender, EventArgs e)
        {
            if (_bReloadActive) return;

            MacAddress mac = new MacAddress(_DeviceDest.Text);
            if (!mac.IsValid)
            {
                errorProvider1.SetError(_DeviceDest, Strings.Wrong_MACAddress);
                return;
            }
            else
            {
                errorProvider1.SetError(_DeviceDest, null);
                PELTELOR.ElreVia.DeviceObject.IConnector conn = _ParentFrame.GetConnector(this.ConnectorId, true);
                if (conn != null)
                {
                    conn.HostParameterSet.GetParameter((long)ETCConstants.ETC_MACADRDEST1).Value =
                        mac.FirstDWord.ToString();
                    conn.HostParameterSet.GetParameter((long)ETCConstants.ETC_MACADRDEST2).Value =
                        mac.SecondDWord.ToString();
                }
                int nCurPos = _DeviceDest.SelectionStart;
                _DeviceDest.Text = mac.GetDashedMacAddress();
                _DeviceDest.Select(nCurPos, 0);
            }
        }

        /// <summary>
        /// Same validation, storage and reformatting as the destination box, for the source address
        /// parameters.
        /// </summary>
        private void _DeviceSource_TextChanged(object sender, EventArgs e)
        {
            if (_bReloadActive) return;

            MacAddress mac = new MacAddress(_DeviceSource.Text);
            if (!mac.IsValid)
            {
                errorProvider1.SetError(_DeviceSource, Strings.Wrong_MACAddress);
                return;
            }
            else
            {
                errorProvider1.SetError(_DeviceSource, null);
                PELTELOR.ElreVia.DeviceObject.IConnector conn = _ParentFrame.GetConnector(this.ConnectorId, true);
                if (conn != null)
                {
                    conn.HostParameterSet.GetParameter((long)ETCConstants.ETC_MACADR1).Value =
                        mac.FirstDWord.ToString();
                    conn.HostParameterSet.GetParameter((long)ETCConstants.ETC_MACADR2).Value =
                        mac.SecondDWord.ToString();
                }

                int nCurPos = _DeviceSource.SelectionStart;
                _DeviceSource.Text = mac.GetDashedMacAddress();
                _DeviceSource.Select(nCurPos, 0);
            }
        }

        /// <summary>
        /// Stores the control's value in decimal form, which Reload parses back through the IEC
        /// converter. It also marks the change so Save(true) recalculates the manual configuration.
        /// </summary>
        private void _InAdress_TextChanged(object sender, EventArgs e)
        {
            if (_bReloadActive)
                return;

            PELTELOR.ElreVia.DeviceObject.IConnector conn = _ParentFrame.GetConnector(ConnectorId, true);
            if (conn != null)
                conn.HostParameterSet.GetParameter((long)ETCConstants.ETC_PIMAGEINADR).Value = _InAdress.Value.ToString();
            _bAddressChange = true;
        }

        /// <summary>
        /// Same as the input address handler, for the output process image address.
        /// </summary>
        private void _OutAdress_TextChanged(object sender, EventArgs e)
        {
            if (_bReloadActive)
                return;

            PELTELOR.ElreVia.DeviceObject.IConnector conn = _ParentFrame.GetConnector(ConnectorId, true);
            if (conn != null)
                conn.HostParameterSet.GetParameter((long)ETCConstants.ETC_PIMAGEOUTADR).Value = _OutAdress.Value.ToString();
            _bAddressChange = true;
        }

        /// <summary>
        /// Walks up the parent chain through the object manager and returns the first device object
        /// that allows direct communication. Reaching an object with an empty parent guid throws
        /// DeviceNotConnectedException. A parent whose Object is null ends the walk with null, and
        /// parents that are not device objects are skipped through the empty catch.
        /// </summary>
        private PELTELOR.ElreVia.DeviceObject.IDeviceObject GetOnlineDevice(PELTELOR.ElreVia.DeviceObject.IDeviceObject obj)
        {
            Core.Objects.IObject o = obj;
            while (true)
            {
                if (o.MetaObject.ParentObjectGuid == Guid.Empty)
                {
                    throw new Core.Online.DeviceNotConnectedException("There is no Parent with an online connection for this Device");
                }
                o = (Core.Objects.IObject)APEnvironment.ObjectMgr.GetObjectToRead(o.MetaObject.ProjectHandle, o.MetaObject.ParentObjectGuid).Object;
                if (o == null)
                    break;
                try
                {
                    PELTELOR.ElreVia.DeviceObject.IDeviceObject iDevObj = ((PELTELOR.ElreVia.DeviceObject.IDeviceObject)o);
                    if (iDevObj.AllowsDirectCommunication)
                    {
                        return iDevObj;
                    }
                }
                catch { }
            }
            return null;
        }

        /// <summary>
        /// When redundancy is enabled, the redundant adapter's source MAC is excluded from the
        /// list. Writing the chosen MAC into the source box raises its TextChanged handler, which
        /// validates and stores it. Writing the name raises the name handler, which stores it in
        /// quotes.
        /// </summary>
        private void _btnBrowse_Click(object sender, EventArgs e)
        {
            string stLocalMacAddress, strNetworkName;
            string stExcludeMacAddress = string.Empty;
            if (_ckbEnableRedundancy.Checked)
            {
                stExcludeMacAddress = _RedundancyDeviceSource.Text;
            }
            stLocalMacAddress = SelectAdapter(out strNetworkName, stExcludeMacAddress);
            if (!string.IsNullOrEmpty(stLocalMacAddress))
            {
                _DeviceSource.Text = stLocalMacAddress;
                _tbNetworkName.Text = strNetworkName.Replace("'", "$'");
            }
        }

        /// <summary>
        /// Lists the network adapters of an online device in a modal dialog and returns the chosen
        /// adapter's MAC, or an empty string. The exclusion is compared with each adapter's
        /// stMacAddress after dashes are removed and letters upper-cased, so 00-1a-2b-3c-4d-5e
        /// excludes 001A2B3C4D5E. Every error is reported through the message service instead of
        /// being thrown.
        /// </summary>
        private string SelectAdapter(out string stNetworkName, string stExcludeMacAddress)
        {
            String stMacStr = String.Empty;
            stNetworkName = string.Empty;
            stExcludeMacAddress = stExcludeMacAddress.Replace("-", "").ToUpperInvariant();
            try
            {
                //read adaptors of online device
                NetworkAdaptersForm frm = new NetworkAdaptersForm();

                // The guid comes from the connector's host object and is passed to
                // CreateOnlineDevice; an empty guid leads to the No_Gateway message below.
                Guid projectGuid = ((Core.Objects.IObject)((PELTELOR.ElreVia.DeviceObject.IConnector3)_ParentFrame.GetConnector(ConnectorId, false)).GetHost()).MetaObject.ObjectGuid;
                if (projectGuid != Guid.Empty)
                {
                    Core.Online.IOnlineDevice OnlineDevice = APEnvironment.OnlineMgr.CreateOnlineDevice(projectGuid);
                    if (OnlineDevice != null)
                    {
                        NetworkAdapter[] adapters = EthercatEditorFactory.GetAdapters(OnlineDevice);
                        if (adapters != null)
                        {
                            foreach (NetworkAdapter adapter in adapters)
                            {
                                if (adapter.stMacAddress != stExcludeMacAddress)
                                {
                                    frm.AddAdapter(adapter);
                                }
                            }
                        }
                        // The dialog is shown even when no adapter list was returned, and it then
                        // offers an empty list.
                        frm.ShowDialog();
                        if (frm.GetSelectedAdapter() != null)
                        {
                            stMacStr = frm.GetSelectedAdapter().stMacAddress;
                            stNetworkName = frm.GetSelectedAdapter().stName.Replace("'", "$'");
                        }
                    }
                }
                else
                {
                    APEnvironment.MessageService.Error(Strings.No_Gateway, "No_Gateway");
                }
            }
            catch (Core.Online.DeviceNotConnectedException ex)
            {
                APEnvironment.MessageService.Error(ex.Message.ToString(), "DeviceNotConnectedException");
            }
            catch (Core.Online.InvalidOnlineConfigException ex)
            {
                APEnvironment.MessageService.Error(ex.Message.ToString(), "InvalidOnlineConfigException");
            }
            catch (Core.Online.EndOfBufferException)
            {
                APEnvironment.MessageService.Error(Strings.ErrorAdapterUnkown, "EndOfBufferException");
            }
            catch (Exception ex)
            {
                APEnvironment.MessageService.Error(ex.Message.ToString(), "Exception");
            }
            return stMacStr;
        }

        /// <summary>
        /// With autoconfig on, the addresses are hidden and disabled; with it off, they are shown
        /// and editable.
        /// </summary>
        private void updateAutoconfig()
        {
            this._OutAdress.Enabled = !bAutoconfig;
            this._InAdress.Enabled = !bAutoconfig;
            this._panelAddresses.Visible = !bAutoconfig;
        }

        /// <summary>
        /// Flips bit 0 of the autoconfig parameter and keeps its other bits: "6" checked becomes 7,
        /// and "7" unchecked becomes 6. It then applies the flag to the controls, recalculates the
        /// manual configuration when autoconfig is off and saves the editor. Every other open
        /// editor whose device type is SLAVE_TYPE is then reloaded. The page and check box are
        /// disabled and a wait cursor is shown until the finally block restores them.
        /// </summary>
        private void _checkAutoconfig_CheckedChanged(object sender, EventArgs e)
        {
            // Captured before the early return and restored in finally, so ParameterChanged events
            // raised by this handler's own save and reloads do not schedule a page reload, while a
            // pending request from elsewhere survives.
            bool bReload = _bReload; //Reload triggered by something else
            if (_bReloadActive)
                return;

            try
            {
                _bReload = false; //So that we do not get triggered 
                this.Enabled = false;
                APEnvironment.FrameForm.Cursor = Cursors.WaitCursor;
                this._checkAutoconfig.Enabled = false;

                PELTELOR.ElreVia.DeviceObject.IConnector conn = _ParentFrame.GetConnector(ConnectorId, true);
                if (conn != null)
                {
                    PELTELOR.ElreVia.DeviceObject.IParameter confPar = conn.HostParameterSet.GetParameter(ETCConstants.ETC_AUTOCONFIG);
                    if (confPar != null)
                    {
                        int iConfig;
                        Int32.TryParse(confPar.Value, out iConfig);
                        if (this._checkAutoconfig.Checked)
                        {
                            int iDummy = iConfig | 0x01; 
                            conn.HostParameterSet.GetParameter((long)ETCConstants.ETC_AUTOCONFIG).Value =
                                iDummy.ToString();
                            this.bAutoconfig = true;
                        }
                        else
                        {
                            int iDummy = iConfig & ~0x01; 
                            conn.HostParameterSet.GetParameter((long)ETCConstants.ETC_AUTOCONFIG).Value =
                                iDummy.ToString();
                            this.bAutoconfig = false;
                        }
                    }
                }

                updateAutoconfig();

                if (!this.bAutoconfig)
                {
                    ETCHelper.CalcManualConfig(conn.GetDeviceObject().MetaObject, true);
                }
                ((IEditorView)this.ConnectorEditorFrame).Editor.Save(true);

                // Reload all other editors = Slaves
                Core.Objects.IEditor[] editors = APEnvironment.Engine.EditorManager.GetEditors();
                // The master's own editor is skipped by comparing against the associated device
                // object's guid.
                Guid guid = ((Core.Objects.IObject)ConnectorEditorFrame.GetAssociatedDeviceObject(false)).MetaObject.ObjectGuid;
                foreach (Core.Objects.IEditor iedi in editors)
                {
                    if (iedi.ObjectGuid != guid)
                    {
                        try
                        {
                            PELTELOR.ElreVia.DeviceObject.IDeviceObject dobj = iedi.GetObjectToRead().Object as PELTELOR.ElreVia.DeviceObject.IDeviceObject;
                            if (dobj != null)
                            {
                                if (dobj.DeviceIdentification.Type == ETCConstants.SLAVE_TYPE)
                                {
                                    iedi.Reload();
                                }
                            }
                        }
                        catch
                        { }
                    }
                }
                ((IView)this.ConnectorEditorFrame).Control.Select();
                ETCNotification.CheckData(conn.GetDeviceObject());
            }
            finally
            {
                _checkAutoconfig.Enabled = true;
                APEnvironment.FrameForm.Cursor = Cursors.Default;
                this.Enabled = true;
                _bReload = bReload;
            }
        }

        /// <summary>
        /// Only marks the cycle time as changed and validates it; the value reaches the master and
        /// the slaves through UpdateSlaveData on Save(true). Without microsecond support the value
        /// is rounded down, for example 2500 becomes 2000, and written back with _bReloadActive set
        /// so this handler does not run again. A missing connector triggers a Reload, and an
        /// exception shows an error marker on the field.
        /// </summary>
        private void numericUpDown1_ValueChanged(object sender, EventArgs e)
        {
            if (_bReloadActive)
                return;

            uint cycletime = 0;
            try
            {
                this._bCycleTimeChange = true;
                cycletime = (uint)numericUpDown1.Value;
                if (!_bSupportsMicroSecond)
                {
                    cycletime = (cycletime / 1000) * 1000;
                    if (cycletime != (uint)numericUpDown1.Value)
                    {
                        try
                        {
                            _bReloadActive = true;
                            numericUpDown1.Value = cycletime;
                        }
                        finally
                        {
                            _bReloadActive = false;
                        }
                    }
                }
                errorProvider1.SetError(numericUpDown1, null);

                PELTELOR.ElreVia.DeviceObject.IConnector conn = _ParentFrame.GetConnector(ConnectorId, true);
                if (conn == null)
                {
                    Reload();
                }

            }
            catch
            {
                errorProvider1.SetError(numericUpDown1, "This is not a valid master cycle time");
            }
        }

        /// <summary>
        /// Does nothing unless bCommit is true. The slave update runs first; the manual
        /// configuration is recalculated only when an address or LRW change is pending and
        /// autoconfig is off.
        /// </summary>
        public void Save(bool bCommit)
        {
            if (bCommit)
            {
                UpdateSlaveData();
                if (_bAddressChange && !bAutoconfig)
                {
                    _bAddressChange = false;
                    ETCHelper.CalcManualConfig(_ParentFrame.GetAssociatedDeviceObject(false).MetaObject, true);
                }
            }
        }

        /// <summary>
        /// Writes the current cycle time into connector 0 of one slave. If an editor has the slave
        /// open, the change goes through that editor and is saved. Otherwise the object is modified
        /// directly with SkipModifiedEvent set and written back through SetObject in finally. An
        /// exception in that direct path is ignored and leaves the result false unless the write
        /// had already succeeded.
        /// </summary>
        private bool UpdateOneSlave(Guid guidSlave, int nProjectHandle)
        {
            bool bUpdated = false;
            bool bInstance = false;
            Core.Objects.IEditor slaveEditor = null;
            foreach (Core.Objects.IEditor iedi in APEnvironment.Engine.EditorManager.GetEditors())
            {
                if (iedi.ObjectGuid == guidSlave)
                {
                    bInstance = true;
                    slaveEditor = iedi;
                }
            }
            if (!bInstance)
            {
                Core.Objects.IMetaObject mo = null;
                try
                {
                    ETCNotification.SkipModifiedEvent = true;
                    mo =
                        APEnvironment.ObjectMgr.GetObjectToModify(nProjectHandle, guidSlave);
                    if (mo != null)
                    {
                        ETCHelper.UpdateSlaveData(((PELTELOR.ElreVia.DeviceObject.IDeviceObject)mo.Object).Connectors[0],
                                                  (int)this.numericUpDown1.Value);
                        bUpdated = true;
                    }
                }
                catch { }
                finally
                {
                    if (mo != null && mo.IsToModify)
                        APEnvironment.ObjectMgr.SetObject(mo, true, null);
                    ETCNotification.SkipModifiedEvent = false;
                }
            }
            if (slaveEditor != null)
            {
                Core.Objects.IMetaObject mo = slaveEditor.GetObjectToModify();
                if (mo != null)
                {
                    ETCHelper.UpdateSlaveData(((PELTELOR.ElreVia.DeviceObject.IDeviceObject)mo.Object).Connectors[0],
                                              (int)this.numericUpDown1.Value);
                    slaveEditor.Save(true);
                    bUpdated = true;
                }
            }
            return bUpdated;
        }

        /// <summary>
        /// Walks the object tree below the master. Explicit connectors are descended into. Each
        /// object of slave type is updated and then descended into, since slaves can sit below
        /// slaves. The walk stops at the first failure; an empty list yields true.
        /// </summary>
        private bool UpdateSlavesRecursive(int nProjectHandle, Guid[] subguids)
        {
            bool bUpdated = true;

            foreach (Guid guid in subguids)
            {
                Core.Objects.IMetaObject mo =
                    APEnvironment.ObjectMgr.GetObjectToRead(nProjectHandle, guid);
                if (mo.Object is PELTELOR.ElreVia.DeviceObject.IExplicitConnector)
                {
                    bUpdated = UpdateSlavesRecursive(nProjectHandle, mo.SubObjectGuids);
                    if (!bUpdated)
                        break;
                }
                if (mo.Object is PELTELOR.ElreVia.DeviceObject.IDeviceObject &&
                    (mo.Object as PELTELOR.ElreVia.DeviceObject.IDeviceObject).DeviceIdentification.Type == ETCConstants.SLAVE_TYPE)
                {
                    bUpdated = UpdateOneSlave(guid, nProjectHandle);
                    if (!bUpdated)
                        break;
                    bUpdated = UpdateSlavesRecursive(nProjectHandle, mo.SubObjectGuids);
                    if (!bUpdated)
                        break;
                }
            }

            return bUpdated;
        }

        /// <summary>
        /// Runs only once per cycle time edit, because the flag is cleared before the work starts.
        /// All slave updates are grouped in one compound undo action named "Ethercat". On failure
        /// that action is undone as a whole and the page reloads. On success the task configuration
        /// is checked against the new value and the value is stored in the master's cycle time
        /// parameter.
        /// </summary>
        private void UpdateSlaveData()
        {
            if (this._bCycleTimeChange)
            {
                this._bCycleTimeChange = false;
                int nProjectHandle = -1;
                Guid deviceGuid = Guid.Empty;
                //Get Master MetaObject
                deviceGuid = this.ConnectorEditorFrame.GetAssociatedDeviceObject(false).MetaObject.ObjectGuid;
                nProjectHandle = ConnectorEditorFrame.GetAssociatedDeviceObject(false).MetaObject.ProjectHandle;
                bool bUpdated = true;

                Core.Objects.IUndoManager undoMgr = APEnvironment.ObjectMgr.GetUndoManager(nProjectHandle);
                try
                {
                    undoMgr.BeginCompoundAction("Ethercat");
                    Core.Objects.IMetaObject DevMO = APEnvironment.ObjectMgr.GetObjectToRead(nProjectHandle, deviceGuid);
                    if (DevMO != null)
                    {
                        bUpdated = UpdateSlavesRecursive(nProjectHandle, DevMO.SubObjectGuids);
                    }
                }
                finally
                {
                    try
                    {
                        // The modified notification is suppressed while the compound action is
                        // closed, and reset in its own finally even if closing throws.
                        ETCNotification.SkipModifiedEvent = true;
                        undoMgr.EndCompoundAction();
                    }
                    finally
                    {
                        ETCNotification.SkipModifiedEvent = false;
                    }
                    try
                    {
                        // Undo runs after the compound action is closed, so it reverts all slaves
                        // updated before the failure together; errors while undoing are ignored.
                        if (!bUpdated)
                        {
                            undoMgr.Undo();
                        }
                    }
                    catch
                    { }
                }

                if (bUpdated)
                {
                    ETCGlobalVariable ETCGlobalVariable = new ETCGlobalVariable();
                    ETCGlobalVariable.CheckTaskconfig(false, this.numericUpDown1.Value.ToString(), deviceGuid);
                    //Store Cycle Time in Master
                    PELTELOR.ElreVia.DeviceObject.IConnector conn = _ParentFrame.GetConnector(ConnectorId, true);
                    if (conn != null)
                    {
                        conn.HostParameterSet.GetParameter((long)ETCConstants.ETC_MASTER_CYCLETIME).Value =
                            this.numericUpDown1.Value.ToString();
                    }
                }
                if (!bUpdated)
                {
                    Reload();
                }
            }
        }


        /// <summary>
        /// Reloads lazily after a ParameterChanged event, then clears the flag.
        /// </summary>
        private void EthercatMasterEditorPage_Paint(object sender, PaintEventArgs e)
        {
            if (_bReload)
            {
                Reload();
                _bReload = false;
            }
        }

        /// <summary>
        /// Stores the LRW flag as True or False and marks an address change, so Save(true)
        /// recalculates the manual configuration when autoconfig is off.
        /// </summary>
        private void _ckbUseLRW_CheckedChanged(object sender, EventArgs e)
        {
            if (_bReloadActive)
                return;
            PELTELOR.ElreVia.DeviceObject.IConnector conn = _ParentFrame.GetConnector(ConnectorId, true);
            if (conn != null && conn.HostParameterSet.Contains(ETCConstants.ETC_MASTER_USELRW))
            {
                conn.HostParameterSet.GetParameter((long)ETCConstants.ETC_MASTER_USELRW).Value = this._ckbUseLRW.Checked.ToString();
            }
            _bAddressChange = true;
        }



        /// <summary>
        /// Fixed identifier for this page type.
        /// </summary>
        public string PageIdentifier
        {
            get { return "EthercatMasterEditorPage"; }
        }

        /// <summary>
        /// The same name is stored in up to two parameters, each only if the connector has it:
        /// wrapped in single quotes and wrapped in double quotes. For example Net becomes 'Net' and
        /// "Net".
        /// </summary>
        private void _tbNetworkName_TextChanged(object sender, EventArgs e)
        {
            if (!_bReloadActive)
            {
                PELTELOR.ElreVia.DeviceObject.IConnector conn = _ParentFrame.GetConnector(ConnectorId, true);
                if (conn != null && conn.HostParameterSet.Contains(ETCConstants.ETC_MASTER_NETWORKNAME))
                {
                    conn.HostParameterSet.GetParameter((long)ETCConstants.ETC_MASTER_NETWORKNAME).Value = "'" + _tbNetworkName.Text + "'";
                }
                if (conn != null && conn.HostParameterSet.Contains(ETCConstants.ETC_MASTER_NETWORKNAMEWSTRING))
                {
                    conn.HostParameterSet.GetParameter((long)ETCConstants.ETC_MASTER_NETWORKNAMEWSTRING).Value = "\"" + _tbNetworkName.Text + "\"";
                }
            }
        }

        /// <summary>
        /// Keeps the two radio buttons exclusive by hand and switches which box is editable: the
        /// name box is enabled and the source MAC box disabled. Enabled states change even during
        /// reload; only the parameter write is skipped.
        /// </summary>
        private void _rbSelectByName_CheckedChanged(object sender, EventArgs e)
        {
            if (_rbSelectByName.Checked)
            {
                _rbSelectByMac.Checked = false;
                _tbNetworkName.Enabled = true;
                _DeviceSource.Enabled = false;
                if (!_bReloadActive)
                {
                    PELTELOR.ElreVia.DeviceObject.IConnector conn = _ParentFrame.GetConnector(ConnectorId, true);
                    if (conn != null && conn.HostParameterSet.Contains(ETCConstants.ETC_MASTER_SELECTNETWORKBYNAME))
                    {
                        conn.HostParameterSet.GetParameter((long)ETCConstants.ETC_MASTER_SELECTNETWORKBYNAME).Value = bool.TrueString;
                    }
                }
            }
        }

        /// <summary>
        /// Mirror of the name selection: the source MAC box is editable, the name box is locked,
        /// and False is stored.
        /// </summary>
        private void _rbSelectByMac_CheckedChanged(object sender, EventArgs e)
        {
            if (_rbSelectByMac.Checked)
            {
                _rbSelectByName.Checked = false;
                _tbNetworkName.Enabled = false;
                _DeviceSource.Enabled = true;
                if (!_bReloadActive)
                {
                    PELTELOR.ElreVia.DeviceObject.IConnector conn = _ParentFrame.GetConnector(ConnectorId, true);
                    if (conn != null && conn.HostParameterSet.Contains(ETCConstants.ETC_MASTER_SELECTNETWORKBYNAME))
                    {
                        conn.HostParameterSet.GetParameter((long)ETCConstants.ETC_MASTER_SELECTNETWORKBYNAME).Value = bool.FalseString;
                    }
                }
            }
        }

        /// <summary>
        /// Stores True or False, which Reload reads back with Boolean.TryParse.
        /// </summary>
        private void _ckbTaskMessage_CheckedChanged(object sender, EventArgs e)
        {
            if (!_bReloadActive)
            {
                PELTELOR.ElreVia.DeviceObject.IConnector conn = _ParentFrame.GetConnector(ConnectorId, true);
                if (conn != null && conn.HostParameterSet.Contains(ETCConstants.ETC_MASTER_ENABLETASKMESSAGE))
                {
                    conn.HostParameterSet.GetParameter((long)ETCConstants.ETC_MASTER_ENABLETASKMESSAGE).Value = _ckbTaskMessage.Checked.ToString();
                }
            }
        }

        /// <summary>
        /// Same storage as the task message option, for the slave auto restart parameter.
        /// </summary>
        private void _ckbAutoRestart_CheckedChanged(object sender, EventArgs e)
        {
            if (!_bReloadActive)
            {
                PELTELOR.ElreVia.DeviceObject.IConnector conn = _ParentFrame.GetConnector(ConnectorId, true);
                if (conn != null && conn.HostParameterSet.Contains(ETCConstants.ETC_MASTER_SLAVEAUTORESTART))
                {
                    conn.HostParameterSet.GetParameter((long)ETCConstants.ETC_MASTER_SLAVEAUTORESTART).Value = _ckbAutoRestart.Checked.ToString();
                }
            }
        }

        /// <summary>
        /// Writes the decimal offset as text without checking that the parameter exists; the
        /// control limits it to -50..50.
        /// </summary>
        private void _numSyncOffset_ValueChanged(object sender, EventArgs e)
        {
            if (_bReloadActive)
                return;

            PELTELOR.ElreVia.DeviceObject.IConnector conn = _ParentFrame.GetConnector(ConnectorId, true);
            if (conn != null)
                conn.HostParameterSet.GetParameter((long)ETCConstants.ETC_MASTER_SYNCOFFSET).Value = _numSyncOffset.Value.ToString();
        }

        /// <summary>
        /// The redundancy panel follows the box even during reload; only the parameter write is
        /// skipped.
        /// </summary>
        private void _ckbEnableRedundancy_CheckedChanged(object sender, EventArgs e)
        {
            _panelRedundancy.Visible = _ckbEnableRedundancy.Checked;
            if (!_bReloadActive)
            {
                PELTELOR.ElreVia.DeviceObject.IConnector conn = _ParentFrame.GetConnector(ConnectorId, true);
                if (conn != null && conn.HostParameterSet.Contains(ETCConstants.ETC_ENABLESECONDADAPTER))
                {
                    conn.HostParameterSet.GetParameter((long)ETCConstants.ETC_ENABLESECONDADAPTER).Value = _ckbEnableRedundancy.Checked.ToString();
                }
            }
        }

        /// <summary>
        /// Like the primary broadcast box, but the redundant destination is stored as a byte-array
        /// string through PrmDataUtil. Unchecking only unlocks the field.
        /// </summary>
        private void _RedundancycheckBroadcast_CheckedChanged(object sender, EventArgs e)
        {
            if (_bReloadActive)
                return;

            if (this._RedundancycheckBroadcast.Checked)
            {
                MacAddress mac_broadcast = new MacAddress("FF-FF-FF-FF-FF-FF");

                _RedundancyDeviceDest.Text = mac_broadcast.GetDashedMacAddress();
                _RedundancyDeviceDest.Enabled = false;

                PELTELOR.ElreVia.DeviceObject.IConnector conn = _ParentFrame.GetConnector(ConnectorId, true);
                if (conn != null && conn.HostParameterSet.Contains(ETCConstants.ETC_SECONDMACADRDEST))
                {
                    conn.HostParameterSet.GetParameter((long)ETCConstants.ETC_SECONDMACADRDEST).Value =
                        PrmDataUtil.ConvertArrayToString(mac_broadcast.GetMacAddressArray);
                }
            }
            else
            {
                _RedundancyDeviceDest.Enabled = true;
            }
        }

        /// <summary>
        /// The primary source MAC is excluded from the adapter list, so both adapters cannot pick
        /// the same one.
        /// </summary>
        private void _btnRedundancyBrowse_Click(object sender, EventArgs e)
        {
            string stLocalMacAddress, strNetworkName;
            stLocalMacAddress = SelectAdapter(out strNetworkName, _DeviceSource.Text);
            if (!string.IsNullOrEmpty(stLocalMacAddress))
            {
                _RedundancyDeviceSource.Text = stLocalMacAddress;
                _tbRedundancyNetworkName.Text = strNetworkName.Replace("'", "$'");
            }
        }

        /// <summary>
        /// Validates like the primary destination box, but stores the address as a byte-array
        /// string, and only if the parameter exists.
        /// </summary>
        private void _RedundancyDeviceDest_TextChanged(object sender, EventArgs e)
        {
            if (_bReloadActive)
                return;

            MacAddress mac = new MacAddress(_RedundancyDeviceDest.Text);
            if (!mac.IsValid)
            {
                errorProvider1.SetError(_RedundancyDeviceDest, Strings.Wrong_MACAddress);
            }
            else
            {
                errorProvider1.SetError(_RedundancyDeviceDest, null);
                PELTELOR.ElreVia.DeviceObject.IConnector conn = _ParentFrame.GetConnector(ConnectorId, true);
                if (conn != null && conn.HostParameterSet.Contains(ETCConstants.ETC_SECONDMACADRDEST))
                {
                    conn.HostParameterSet.GetParameter((long)ETCConstants.ETC_SECONDMACADRDEST).Value =
                        PrmDataUtil.ConvertArrayToString(mac.GetMacAddressArray);
                }
                int nCurPos = _RedundancyDeviceDest.SelectionStart;
                _RedundancyDeviceDest.Text = mac.GetDashedMacAddress();
                _RedundancyDeviceDest.Select(nCurPos, 0);
            }
        }

        /// <summary>
        /// Validates like the primary source box, storing a byte-array string when the second MAC
        /// parameter exists.
        /// </summary>
        private void _RedundancyDeviceSource_TextChanged(object sender, EventArgs e)
        {
            if (_bReloadActive)
                return;

            MacAddress mac = new MacAddress(_RedundancyDeviceSource.Text);
            if (!mac.IsValid)
            {
                errorProvider1.SetError(_RedundancyDeviceSource, Strings.Wrong_MACAddress);
            }
            else
            {
                errorProvider1.SetError(_RedundancyDeviceSource, null);
                PELTELOR.ElreVia.DeviceObject.IConnector conn = _ParentFrame.GetConnector(ConnectorId, true);
                if (conn != null && conn.HostParameterSet.Contains(ETCConstants.ETC_SECONDMACADR))
                {
                    conn.HostParameterSet.GetParameter((long)ETCConstants.ETC_SECONDMACADR).Value =
                        PrmDataUtil.ConvertArrayToString(mac.GetMacAddressArray);
                }

                int nCurPos = _RedundancyDeviceSource.SelectionStart;
                _RedundancyDeviceSource.Text = mac.GetDashedMacAddress();
                _RedundancyDeviceSource.Select(nCurPos, 0);
            }
        }

        /// <summary>
        /// Stores the redundant adapter's name with single and with double quotes, each only if its
        /// parameter exists.
        /// </summary>
        private void _tbRedundancyNetworkName_TextChanged(object sender, EventArgs e)
        {
            if (!_bReloadActive)
            {
                PELTELOR.ElreVia.DeviceObject.IConnector conn = _ParentFrame.GetConnector(ConnectorId, true);
                if (conn != null && conn.HostParameterSet.Contains(ETCConstants.ETC_MASTER_SECONDNETWORKNAME))
                {
                    conn.HostParameterSet.GetParameter((long)ETCConstants.ETC_MASTER_SECONDNETWORKNAME).Value =
                        "'" + _tbRedundancyNetworkName.Text + "'";
                }
                if (conn != null && conn.HostParameterSet.Contains(ETCConstants.ETC_MASTER_SECONDNETWORKNAMEWSTRING))
                {
                    conn.HostParameterSet.GetParameter((long)ETCConstants.ETC_MASTER_SECONDNETWORKNAMEWSTRING).Value =
                        "\"" + _tbRedundancyNetworkName.Text + "\"";
                }
            }
        }

        /// <summary>
        /// Mirror of the primary MAC selection for the redundant adapter.
        /// </summary>
        private void _rbRedundancySelectByMac_CheckedChanged(object sender, EventArgs e)
        {
            if (_rbRedundancySelectByMac.Checked)
            {
                _rbRedundancySelectByName.Checked = false;
                _tbRedundancyNetworkName.Enabled = false;
                _RedundancyDeviceSource.Enabled = true;
                if (!_bReloadActive)
                {
                    PELTELOR.ElreVia.DeviceObject.IConnector conn = _ParentFrame.GetConnector(ConnectorId, true);
                    if (conn != null && conn.HostParameterSet.Contains(ETCConstants.ETC_MASTER_SECONDSELECTNETWORKBYNAME))
                    {
                        conn.HostParameterSet.GetParameter((long)ETCConstants.ETC_MASTER_SECONDSELECTNETWORKBYNAME).Value =
                            bool.FalseString;
                    }
                }
            }
        }

        /// <summary>
        /// Mirror of the primary name selection for the redundant adapter.
        /// </summary>
        private void _rbRedundancySelectByName_CheckedChanged(object sender, EventArgs e)
        {
            if (_rbRedundancySelectByName.Checked)
            {
                _rbRedundancySelectByMac.Checked = false;
                _tbRedundancyNetworkName.Enabled = true;
                _RedundancyDeviceSource.Enabled = false;
                if (!_bReloadActive)
                {
                    PELTELOR.ElreVia.DeviceObject.IConnector conn = _ParentFrame.GetConnector(ConnectorId, true);
                    if (conn != null && conn.HostParameterSet.Contains(ETCConstants.ETC_MASTER_SECONDSELECTNETWORKBYNAME))
                    {
                        conn.HostParameterSet.GetParameter((long)ETCConstants.ETC_MASTER_SECONDSELECTNETWORKBYNAME).Value =
                            bool.TrueString;
                    }
                }
            }
        }

        /// <summary>
        /// Stores 1000 times the displayed value, for example 2 becomes "2000", and only while
        /// monitoring is checked; Reload divides by 1000 when reading.
        /// </summary>
        private void _numSyncMonitoring_ValueChanged(object sender, EventArgs e)
        {
            if (!_bReloadActive)
            {
                if (_ckbSyncMonitoring.Checked)
                {
                    PELTELOR.ElreVia.DeviceObject.IConnector conn = _ParentFrame.GetConnector(ConnectorId, true);
                    if (conn != null && conn.HostParameterSet.Contains(ETCConstants.ETC_MASTER_SYNCWINDOWMONITORING))
                    {
                        conn.HostParameterSet.GetParameter(
                                        ETCConstants.ETC_MASTER_SYNCWINDOWMONITORING).Value =
                            (this._numSyncMonitoring.Value * 1000).ToString();
                    }
                }
            }
        }

        /// <summary>
        /// Checking stores "1000", which Reload shows as 1; unchecking stores "0", which Reload
        /// treats as off. The field is then enabled or cleared. Setting it to the minimum of 1
        /// raises the value handler only if the value changes, and that handler writes "1000"
        /// again, so both stay consistent.
        /// </summary>
        private void _ckbSyncMonitoring_CheckedChanged(object sender, EventArgs e)
        {
            if (!_bReloadActive)
            {
                PELTELOR.ElreVia.DeviceObject.IConnector conn = _ParentFrame.GetConnector(ConnectorId, true);
                if (conn != null && conn.HostParameterSet.Contains(
                    ETCConstants.ETC_MASTER_SYNCWINDOWMONITORING))
                {
                    conn.HostParameterSet.GetParameter((long)ETCConstants.ETC_MASTER_SYNCWINDOWMONITORING).Value =
                        _ckbSyncMonitoring.Checked ? "1000" : "0";
                }
                _numSyncMonitoring.Enabled = _ckbSyncMonitoring.Checked;
                if (!_ckbSyncMonitoring.Enabled)
                {
                    _numSyncMonitoring.Text = string.Empty;
                }
                else
                {
                    _numSyncMonitoring.Value = _numSyncMonitoring.Minimum;
                }
            }
        }
        /// <summary>
        /// Shared by all three mode buttons, so it fires for the button being unchecked as well as
        /// for the one being checked; each call writes the code of whichever button is checked:
        /// "0", "1" or "2". A missing sync mode parameter is added first as a read-write std:WORD
        /// named DCMode.
        /// </summary>
        private void _rbDCMode_CheckedChanged(object sender, EventArgs e)
        {
            if (!_bReloadActive)
            {
                PELTELOR.ElreVia.DeviceObject.IConnector conn = _ParentFrame.GetConnector(ConnectorId, true);
                PELTELOR.ElreVia.DeviceObject.IParameter syncParam = null;
                if (conn.HostParameterSet.Contains(ETCConstants.ETC_MASTER_SYNCMODE))
                {
                    syncParam = conn.HostParameterSet.GetParameter(
                        ETCConstants.ETC_MASTER_SYNCMODE);
                }
                else
                {
                    syncParam = conn.HostParameterSet.AddParameter(
                        ETCConstants.ETC_MASTER_SYNCMODE,
                        "DCMode",
                        AccessRight.readwriteAR,
                        AccessRight.readwriteAR,
                        ChannelType.None,
                        "std:WORD"
                    );
                }
                if (syncParam != null)
                {
                    if (_rbDCMode1.Checked)
                    {
                        ((PELTELOR.ElreVia.DeviceObject.IDataElement)syncParam).Value = "0";
                    }
                    if (_rbDCMode2.Checked)
                    {
                        ((PELTELOR.ElreVia.DeviceObject.IDataElement)syncParam).Value = "1";
                    }
                    if (_rbDCMode3.Checked)
                    {
                        ((PELTELOR.ElreVia.DeviceObject.IDataElement)syncParam).Value = "2";
                    }
                }
            }
        }
    }
}
