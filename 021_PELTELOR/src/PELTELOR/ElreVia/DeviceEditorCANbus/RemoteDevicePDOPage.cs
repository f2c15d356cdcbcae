/*
 * Editor page for the receive and transmit PDOs of a remote CANopen device, using the two
 * PDOEditorControl instances held by a PDOSplitView. Parameter changes reported by the connector
 * editor frame only mark the page dirty. The IsHidden setter calls Reload when the page goes from
 * hidden to visible. Reload reads config and EDS PDOs through PDOHelper, receive first and then
 * transmit, and can show an auto-config banner above the view. Save writes the combined config
 * list back, split by PDO type, and sets _bInSave so that its own parameter changes are ignored.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Security.Permissions;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.DeviceEditor;
using PELTELOR.ElreVia.DeviceEditorCANbus.EditorPages;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.DeviceEditorCANbus.Controls;


namespace PELTELOR.ElreVia.DeviceEditorCANbus
{
    public class RemoteDevicePDOPage : CANEditorPageBase,
        IEditorPageAppearance3,
        IEditorPageAppearance2,
        IEditorPageAppearance,
        IVisibleEditor
    {
        private CANopenRemoteDeviceConnectorEditor _editor;
        private int _ConnectorId;
        private IConnectorEditorFrame _ParentFrame;
        private PDOEditorControl _TPDOEditor;
        private PDOEditorControl _RPDOEditor;
        /// <summary>
        /// Holds the config PDOs of both directions, keyed by uiPDOIndex, and is handed to both
        /// editors; the two EDS lists are kept apart by direction.
        /// </summary>
        private SortedList<uint, PDO> _lConfigPDOs;
        private SortedList<uint, PDO> _lEDSRPDOs;
        private SortedList<uint, PDO> _lEDSTPDOs;
        /// <summary>
        /// _bFirstReloadDone records that Reload has loaded at least once; _bNeedsReload is the
        /// dirty flag, set by parameter changes and cleared at the end of a load.
        /// </summary>
        private bool _bFirstReloadDone = false;
        private bool _bNeedsReload = false;
        /// <summary>
        /// True only while SaveAllData runs, so the parameter change events it triggers do not mark
        /// the page dirty.
        /// </summary>
        private bool _bInSave = false;
        /// <summary>
        /// Keeps its value across reloads; Reload changes it only when the EDS helper reports
        /// modules.
        /// </summary>
        private bool _bAutoConfig = false;

        public RemoteDevicePDOPage()
        {
            InitializeComponent();
            // The split view owns the two PDO editors; the page keeps direct references to them
            // once InitializeComponent has created the view.
            _TPDOEditor = _PDOView.TPDOEditor;
            _RPDOEditor = _PDOView.RPDOEditor;
        }

        public IConnectorEditorFrame ConnectorEditorFrame
        {
            get { return _ParentFrame; }
            set
            {
                // The handler is removed from the old frame when the new value is null or a
                // different frame, and is then added to any non-null new frame.
                if (value == null || _ParentFrame != value)
                {
                    if (_ParentFrame != null)
                    {
                        _ParentFrame.ParameterChanged -= new ParameterChangedEventHandler(OnParameterChanged);
                    }
                }
                _ParentFrame = value;
                if (_ParentFrame != null)
                {
                    _ParentFrame.ParameterChanged += new ParameterChangedEventHandler(OnParameterChanged);
                }
            }
        }

        protected override void OnHandleDestroyed(EventArgs e)
        {
            // Clearing the frame when the handle is destroyed detaches OnParameterChanged, so the
            // frame's event no longer refers to this page.
            ConnectorEditorFrame = null;
            base.OnHandleDestroyed(e);
        }

        /// <summary>
        /// Eventhandler for parameter changed
        /// </summary>
        private void OnParameterChanged(object sender, ParameterChangedEventArgs e)
        {
            // Only sets the dirty flag; nothing reloads until Reload runs, and changes raised
            // while saving are ignored.
            if (e.Parameter != null && !_bInSave)
            {
                if (e.Parameter.Id == CANConstants.CAN_DEVICE_NODEID || e.Parameter.Id == CANConstants.CAN_PDO_AUTOCONFIG)
                {
                    _bNeedsReload = true;
                }
                else if (e.Parameter.Id >= CANConstants.CAN_PDORECEIVE_START_ADDRESS && e.Parameter.Id <= CANConstants.CAN_PDORECEIVE_END_ADDRESS ||
                    e.Parameter.Id >= CANConstants.CAN_PDORECEIVE_MAPPING_START_ADDRESS && e.Parameter.Id <= CANConstants.CAN_PDORECEIVE_MAPPING_END_ADDRESS)
                {
                    // Reached for any Id inside the inclusive receive parameter range or the
                    // inclusive receive mapping range.
                    _bNeedsReload = true;
                }
                else if (e.Parameter.Id >= CANConstants.CAN_PDOTRANSMIT_START_ADDRESS && e.Parameter.Id <= CANConstants.CAN_PDOTRANSMIT_END_ADDRESS
                    ||
                    e.Parameter.Id >= CANConstants.CAN_PDOTRANSMIT_START_ADDRESS && e.Parameter.Id <= CANConstants.CAN_PDOTRANSMIT_MAPPING_END_ADDRESS)
                {
                    // Reached for Ids in the transmit ranges tested above, with inclusive bounds.
                    _bNeedsReload = true;
                }
            }
        }

        /// <summary>
        /// Connector ID
        /// </summary>
        public int ConnectorId
        {
            get { return _ConnectorId; }
            set { _ConnectorId = value; }
        }

        /// <summary>
        /// Content of the page
        /// </summary>
        public override Control Control
        {
            get { return this; }
        }

        /// <summary>
        /// Icon in the page select toolbar
        /// </summary>
        public override System.Drawing.Icon Icon
        {
            get { return null; }
        }

        /// <summary>
        /// Label in page select toolbar
        /// </summary>
        public override string PageName
        {
            get { return Strings.RemoteDevicePDOPageName; }
        }

        public CANopenRemoteDeviceConnectorEditor Editor
        {
            get { return _editor; }
            set
            {
                _editor = value;
                // Reload dereferences _editor, so this property must be set before the page is
                // first shown.
                _TPDOEditor.Editor = value;
                _RPDOEditor.Editor = value;
            }
        }

        public void Reload()
        {
            // Does nothing unless the page was marked dirty, either by a parameter change or by
            // the first show.
            if (_bNeedsReload)
            {
                IDeviceObject deviceObject = _editor.ConnectorEditorFrame.GetAssociatedDeviceObject(false);
                IConnector connector = CANHelper.GetRemoteDeviceConnector(deviceObject);

                // Auto-config is evaluated only when the EDS describes modules. A missing
                // parameter then means auto-config is on, and an empty or whitespace value leaves
                // the previous flag unchanged.
                if (_editor.EDSHelper != null && _editor.EDSHelper.HasModules())
                {
                    IConverterFromIEC conv = APEnvironment.LanguageModelMgr.GetConverterFromIEC();
                    if (connector.HostParameterSet.Contains(CANConstants.CAN_PDO_AUTOCONFIG))
                    {
                        string value = connector.HostParameterSet.GetParameter((long)CANConstants.CAN_PDO_AUTOCONFIG).Value;

                        if (!string.IsNullOrWhiteSpace(value))
                        {
                             // The stored value is an IEC literal, so it is converted through the
                             // language model's IEC converter rather than parsed directly.
                             _bAutoConfig = conv.GetBoolean(value);
                        }
                    }
                    else
                    {
                        _bAutoConfig = true;
                    }
                }

                if (_bAutoConfig)
                {
                    // Takes the larger of the page size and its display rectangle in each
                    // dimension. For example, a height of 300 and a display height of 420 give
                    // 420, and the view then gets 420 minus the banner height.
                    int width = Math.Max(Width, DisplayRectangle.Width);
                    int height = Math.Max(Height, DisplayRectangle.Height);
                    if (!Controls.Contains(_AutoConfigPanel))
                    {
                        Controls.Add(_AutoConfigPanel);
                    }
                    // The banner sits at the top and spans the full width, and the PDO view is
                    // placed directly below it.
                    _AutoConfigPanel.Location = new System.Drawing.Point(0, 0);
                    _AutoConfigPanel.Width = width;
                    _AutoConfigPanel.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;

                    _PDOView.Padding = new Padding(3);
                    _PDOView.Dock = DockStyle.None;
                    _PDOView.Width = width;
                    _PDOView.Height = height - _AutoConfigPanel.Height;
                    _PDOView.Location = new System.Drawing.Point(0, _AutoConfigPanel.Height);
                    _PDOView.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
                }
                else
                {
                    // Without auto-config the banner is removed and the view fills the whole page
                    // with no padding.
                    if(Controls.Contains(_AutoConfigPanel))
                    {
                        Controls.Remove(_AutoConfigPanel);
                    }

                    _PDOView.Padding = new Padding();
                    _PDOView.Dock = DockStyle.Fill;
                }
                // Both editors are told whether PDO mapping is auto-configured.
                _TPDOEditor.AutoConfigPDOMapping = _bAutoConfig;
                _RPDOEditor.AutoConfigPDOMapping = _bAutoConfig;

                // Fresh lists are created on every load and handed to the editors below, replacing
                // the lists from the previous load.
                _lConfigPDOs = new SortedList<uint, PDO>();
                _lEDSRPDOs = new SortedList<uint, PDO>();
                _lEDSTPDOs = new SortedList<uint, PDO>();
                // A helper built with true fills the receive EDS list and one built with false
                // fills the transmit list, so the flag selects the direction. GetPDOParameter is
                // read after each load call on the same helper.
                PDOHelper helper = new PDOHelper(true, deviceObject, _editor.EDSHelper); 
                helper.LoadPDOFromConfig();
                foreach (PDO pdo in helper.GetPDOParameter)
                {
                    // SortedList.Add throws on an existing key, so receive and transmit config
                    // PDOs need distinct uiPDOIndex values to share _lConfigPDOs.
                    _lConfigPDOs.Add(pdo.uiPDOIndex, pdo);
                }
                helper.LoadPDOFromEDS();
                foreach (PDO pdo in helper.GetPDOParameter)
                {
                    _lEDSRPDOs.Add(pdo.uiPDOIndex, pdo);
                }
                helper = new PDOHelper(false, deviceObject, _editor.EDSHelper); 
                helper.LoadPDOFromConfig();
                foreach (PDO pdo in helper.GetPDOParameter)
                {
                    _lConfigPDOs.Add(pdo.uiPDOIndex, pdo);
                }
                helper.LoadPDOFromEDS();
                foreach (PDO pdo in helper.GetPDOParameter)
                {
                    _lEDSTPDOs.Add(pdo.uiPDOIndex, pdo);
                }
                // Both editors get the same combined config list but only the EDS list for their
                // own direction.
                _RPDOEditor.ConfigPDOs = _lConfigPDOs;
                _RPDOEditor.EDSPDOs = _lEDSRPDOs;
                _RPDOEditor.Reload();
                _TPDOEditor.ConfigPDOs = _lConfigPDOs;
                _TPDOEditor.EDSPDOs = _lEDSTPDOs;
                _TPDOEditor.Reload();

                // Clearing the flag means later shows skip loading until another parameter change
                // marks the page dirty.
                _bNeedsReload = false;
                _bFirstReloadDone = true;
            }
        }

        public void Save(
            bool bCommit	// accept changes
            )
        {
            // With bCommit false nothing is written, and the editors' ConfigChanged flags stay
            // set.
            if (bCommit)
		    {
                if (_RPDOEditor.ConfigChanged || _TPDOEditor.ConfigChanged)
                {
                    // The change flags are cleared only after SaveAllData finishes writing.
                    _bInSave = true;
                    SaveAllData();
                    _RPDOEditor.ConfigChanged = false;
                    _TPDOEditor.ConfigChanged = false;
                    _bInSave = false;
                }
            }
        }

        private void SaveAllData()
        {
            // Asks for the device object with true, while Reload passes false; a null connector
            // skips writing entirely.
            IDeviceObject deviceObject = ConnectorEditorFrame.GetAssociatedDeviceObject(true);

            // get Connector
            IConnector connector = CANHelper.GetRemoteDeviceConnector(deviceObject);
            if (connector != null)
            {
                List<PDO> receivePDOs = new List<PDO>();
                List<PDO> transmitPDOs = new List<PDO>();
                // Splits the combined config list by type; every entry that is not a TPDO is saved
                // as a receive PDO.
                foreach (PDO pdo in _lConfigPDOs.Values)
                {
                    if (pdo.Type == PDOType.TPDO)
                    {
                        transmitPDOs.Add(pdo);
                    }
                    else
                    {
                        receivePDOs.Add(pdo);
                    }
                }
                // For each direction the PDOs are written to the connector config and then the I/O
                // mapping is created, receive first and then transmit.
                PDOHelper helper = new PDOHelper(true, deviceObject, receivePDOs, _editor.EDSHelper);
                helper.SaveToConfig(connector);
                helper.CreateIOMapping(connector);
                helper = new PDOHelper(false, deviceObject, transmitPDOs, _editor.EDSHelper);
                helper.SaveToConfig(connector);
                helper.CreateIOMapping(connector);
            }
        }

        public string PageIdentifier
        {
            get
            {
                return "CANRemotePDOPage";
            }
        }

        public bool IsOnline
        {
            set
            {
                // Going online makes both PDO editors read-only, and going offline makes them
                // editable again.
                _TPDOEditor.ReadOnly = value;
                _RPDOEditor.ReadOnly = value;
            }
        }

        public IList<Control> OnlineModeExcludeList
        {
            // A new list holding both PDO editors is built on every read.
            get { return new List<Control>() { _RPDOEditor, _TPDOEditor }; }
        }

        public bool HasOnlineMode
        {
            get { return false; }
        }


        /// <summary>
        /// The page starts hidden, so its first show counts as a hidden-to-visible transition and
        /// triggers the first load.
        /// </summary>
        private bool _bIsHidden = true;

        public bool IsHidden
        {
            get
            {
                return _bIsHidden;
            }
            set
            {
                // Reloads only on a hidden-to-visible transition. Before the first load the dirty
                // flag is forced so that Reload really loads; after that it loads only if a
                // parameter change has marked the page dirty.
                if (_bIsHidden && !value)
                {
                    if (!_bFirstReloadDone)
                    {
                        _bNeedsReload = true;
                    }
                    Reload();
                }
                _bIsHidden = value;
            }
        }
        #region Designer stuff private void InitializeComponent() 

        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.PictureBox pictureBox1;
        private Panel _AutoConfigPanel;
        private PDOSplitView _PDOView;
       
        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose( bool disposing )
        {
            // The designer container is disposed only when disposing is true; the base control is
            // disposed in both cases.
            if( disposing )
            {
                if (components != null) 
                {
                    components.Dispose();
                }
            }
            base.Dispose( disposing );
        }
		#region Designer stuff

		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(RemoteDevicePDOPage));
            this.label1 = new System.Windows.Forms.Label();
            this.pictureBox1 = new System.Windows.Forms.PictureBox();
            this._AutoConfigPanel = new System.Windows.Forms.Panel();
            this._PDOView = new PELTELOR.ElreVia.DeviceEditorCANbus.Controls.PDOSplitView();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
            this._AutoConfigPanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // pictureBox1
            // 
            this.pictureBox1.Image = Strings._109_AllAnnotations_Info_24x24_72;
            resources.ApplyResources(this.pictureBox1, "pictureBox1");
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.TabStop = false;
            // 
            // _AutoConfigPanel
            // 
            resources.ApplyResources(this._AutoConfigPanel, "_AutoConfigPanel");
            this._AutoConfigPanel.Controls.Add(this.label1);
            this._AutoConfigPanel.Controls.Add(this.pictureBox1);
            this._AutoConfigPanel.Name = "_AutoConfigPanel";
            // 
            // _PDOView
            // 
            resources.ApplyResources(this._PDOView, "_PDOView");
            this._PDOView.Name = "_PDOView";
            // 
            // RemoteDevicePDOPage
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
            resources.ApplyResources(this, "$this");
            this.Controls.Add(this._PDOView);
            this.Controls.Add(this._AutoConfigPanel);
            this.Name = "RemoteDevicePDOPage";
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
            this._AutoConfigPanel.ResumeLayout(false);
            this._AutoConfigPanel.PerformLayout();
            this.ResumeLayout(false);

        }
		#endregion
        #endregion
    }
}
