/*
 * Shows and edits a PROFINET slave connector's communication parameters (send clock, reduction
 * ratio, RT class, VLAN id and priority, watchdog), together with a user parameter control and a
 * read-only ident number. register must run first: it stores the editor, creates the
 * SlaveParameterModel and its UpdateHandler, tracks online state and attaches control events.
 * Reload pulls device data into the model and fills the controls, and user edits flow through the
 * change handlers into the model. Save pushes user parameters and the model back and marks the
 * device initialised, and unregister detaches again. While online, the editable controls are
 * disabled.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using PELTELOR.ElreVia.DeviceEditor;
using PELTELOR.ElreVia.DeviceEditor.Util;
using PELTELOR.ElreVia.DeviceEditorProfinetIO;
using PELTELOR.ElreVia.ProfinetIO.Data;
using PELTELOR.ElreVia.ProfinetIO.GSDML;
using PELTELOR.ElreVia.ProfinetIO.RecordDataEditor;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.OnlineUI;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.ProfinetIO.Util;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.ProfinetIO {

    [AssociatedOnlineHelpTopic("core.deviceeditorprofinetio.editor.chm::/pnio_parameters.htm")]
    public class PNIOSlaveParametersPage : UserControl, IEditorPage, IEditorPageAppearance2 {

        private IConnectorEditor _editor;
        private UpdateHandler slaveUpdateHandler;
        private SlaveParameterModel slaveModel;
        private bool _isOnline;
        /// <summary>
        /// True while DisplaySlaveValues writes into the controls; every change handler checks it
        /// so that programmatic selection changes are not written back to the model.
        /// </summary>
        private bool updateGui;

        private IContainer components;
        private UserParameterControl _userParameter;
        private GroupBox groupBox2;
        private Label labelSendClock;
        private ComboBox _comboSendClock;
        private ComboBox _comboReductionRatio;
        private Label labelReductionRatio;
        private GroupBox _watchdogGroup;
        private CheckBox _ckbWdControl;
        private Label _wdTimeLabel;
        private PictureBox pictureBox1;
        private Label label3;
        private NumericUpDown _numVLANID;
        private Label label2;
        private NumericUpDown _numVLANPriority;
        private Label label1;
        private ComboBox _comboRTClass;
        private GroupBox groupBox1;
        private TextBox _tbIdentNumber;
        private Label label5;
        private ToolTip toolTip;
        private Label _userParametersLabel;
        private WatchdogUpDown watchdogUpDown;

        #region Constructors 

        public PNIOSlaveParametersPage() {
            InitializeComponent();

            // The ranges are set after InitializeComponent, so they override designer resource
            // values: 0 to 4095 fits a 12-bit VLAN id and 0 to 7 a 3-bit priority.
            _numVLANID.Minimum = 0;
            _numVLANID.Maximum = 4095;
            _numVLANID.Increment = 1;
            _numVLANPriority.Minimum = 0;
            _numVLANPriority.Maximum = 7;
            _numVLANPriority.Increment = 1;
        }

        #endregion

        #region IEditorPageAppearance

        public Control Control {
            get { return this; }
        }

        public Icon Icon {
            get { return null; }
        }

        public string PageName {
            get { return Strings.PNIOParametersPage_Name; }
        }

        public string PageIdentifier {
            get { return "PNIOSlaveParameters"; }
        }

        #endregion

        #region IEditorPage

        public bool HasOnlineMode {
            get {
                return true;
            }
        }

        #endregion

        #region Implementation

        /// <summary>
        /// Order matters: _editor must be set before CheckOnline reads its frame, and slaveModel
        /// must exist before the update handler, Reload or Save use it.
        /// </summary>
        internal void register(PNIOSlaveConnectorEditor editor) {
            _editor = editor;
            _userParameter.register(editor);
            slaveModel = new SlaveParameterModel();
            slaveUpdateHandler = new UpdateHandler(editor, slaveModel);
            // Any model change, whatever the property, redraws every control.
            slaveModel.PropertyChanged += delegate {
                DisplaySlaveValues(slaveModel);
            };

            CheckOnline();
            // not all connector editor containers implement the IHasOnlineMode interface. Therefore
            // subscribe to the event of the connector editor container and check even more often
            // for an online state change.
            _editor.ConnectorEditorFrame.OnlineStateChanged += OnlineStateChanged;
            // Control events are attached last, once the model exists, because the handlers write
            // straight into slaveModel.
            InitEvents();
        }

        internal void unregister(PNIOSlaveConnectorEditor editor) {
            // Undoes register by detaching the user parameter controller, disposing the update
            // handler and removing the online-state handler; the control event handlers stay
            // attached.
            _userParameter.Controller.Unregister(editor);
            slaveUpdateHandler.Dispose();
            _editor.ConnectorEditorFrame.OnlineStateChanged -= OnlineStateChanged;
        }

        /// <summary>
        /// check for online mode.
        /// </summary>
        private void OnlineStateChanged(object sender, EventArgs e) {
            // The state is re-read first so that EnableControls sees the new value; controls are
            // enabled only while offline.
            CheckOnline();
            EnableControls(!IsOnline);
        }

        /// <summary>
        /// check the online mode of the container.
        /// </summary>
        private void CheckOnline() {
            IHasOnlineMode ohm = _editor.ConnectorEditorFrame as IHasOnlineMode;
            // When the frame lacks IHasOnlineMode, IsOnline keeps its previous value, which is
            // false until first set.
            if (ohm != null) {
                IsOnline = ohm.OnlineState.OnlineApplication != Guid.Empty;
            }
        }

        /// <summary>
        /// Returns <code>True</code> if device is in online mode, <code>false</code> otherwise.
        /// </summary>
        public bool IsOnline {
            get {
                return _isOnline;
            }
            private set {
                _isOnline = value;
            }
        }

        /// <summary>
        /// Refreshes UI controls with values from objects.
        /// </summary>
        public void Reload() {
            _userParameter.Controller.Reload();

            // load the slave model.
            slaveModel.EnableEvents = false;

            // Model events stay off while Init and the update handler reload the model, so the
            // PropertyChanged redraw does not run part way through. The controls are then filled
            // once, explicitly, after events are turned back on.
            IDeviceObject dev = _editor.ConnectorEditorFrame.GetAssociatedDeviceObject(false);
            ISO15745Profile gsdml = GsdmlBuffer.GetGsdml(_editor, dev);
            slaveModel.Init(dev, gsdml);
            slaveUpdateHandler.Reload();
            slaveModel.EnableEvents = true;
            DisplaySlaveValues(slaveModel);
            watchdogUpDown.SlaveModel = slaveModel;

            // init identification data.
            IConnector con = _editor.ConnectorEditorFrame.GetConnector(_editor.ConnectorId, false);
            // The ident number is refreshed only when a connector is found; otherwise the text box
            // keeps its previous text.
            if (con != null) {
                Module module = ModuleData.LoadModule(con);
                _tbIdentNumber.Text = FormatUtil.CreateIdentNr(module.identNr);
            }
        }
        
        /// <summary>
        /// init the controls with values.
        /// </summary>
        private void DisplaySlaveValues(SlaveParameterModel slave) {
            // Stays set for the whole method, including the final EnableControls call, because
            // rebinding DataSource and setting SelectedIndex raise selection events.
            updateGui = true;
            
            // set up combo boxes.
            _comboSendClock.DataSource = slave.SendClockValues;
            // Each entry is a pair: Key is the text shown, and Value is the number kept in the
            // model.
            _comboSendClock.DisplayMember = "Key";
            _comboSendClock.ValueMember = "Value";

            _comboReductionRatio.DataSource = slave.ReductionRatioValues;
            _comboReductionRatio.DisplayMember = "Key";
            _comboReductionRatio.ValueMember = "Value";

            _comboRTClass.DataSource = slave.RTClassValues;
            _comboRTClass.DisplayMember = "Key";
            _comboRTClass.ValueMember = "Value";

            _ckbWdControl.Checked = slave.WatchdogEnabled;
            int idx;
            // Selects the entry whose value equals the model's value. If none matches, the first
            // entry is shown when the list is not empty, and the model keeps its unmatched value
            // because the handlers are suppressed. For example, a ratio missing from
            // ReductionRatioValues shows entry 0 while slave.ReductionRatio stays unchanged.
            idx = slave.ReductionRatioValues.FindIndex(pair => pair.Value == slave.ReductionRatio);
            if (idx < 0) {
                if (_comboReductionRatio.Items.Count > 0) {
                    _comboReductionRatio.SelectedIndex = 0;
                }
            } else {
                _comboReductionRatio.SelectedIndex = idx;
            }

            // NumericUpDown rejects values outside its Minimum and Maximum, so the model's VLAN id
            // must lie within 0 to 4095 and its priority within 0 to 7.
            _numVLANID.Value = slave.VLANID;
            _numVLANPriority.Value = slave.VLANPriority;
            idx = slave.SendClockValues.FindIndex(pair => pair.Value == slave.SendClock);
            if (idx < 0) {
                if (_comboSendClock.Items.Count > 0) {
                    _comboSendClock.SelectedIndex = 0;
                }
            } else {
              _comboSendClock.SelectedIndex = idx;
            }
            
            idx = slave.RTClassValues.FindIndex(pair => pair.Value == slave.RTClass);
            if (idx < 0) {
                if (_comboRTClass.Items.Count > 0) {
                    _comboRTClass.SelectedIndex = 0;
                }
            } else {
                _comboRTClass.SelectedIndex = idx;
            }

            // enable/disable controls.
            EnableControls(!IsOnline);
            updateGui = false;
        }

        /// <summary>
        /// enable or disable controls, depending on the parameter.
        /// </summary>
        private void EnableControls(bool enable) {
		    // A combo with zero or one entry offers no choice, so it stays disabled even offline;
		    // for example, a single send clock entry gives Enabled false whatever enable is.
		    _comboSendClock.Enabled = _comboSendClock.Items.Count > 1 ? enable : false;
            _comboReductionRatio.Enabled = _comboReductionRatio.Items.Count > 1 ? enable : false;
            _ckbWdControl.Enabled = enable;
            // The watchdog time can be edited only when watchdog monitoring is on in the model and
            // the page is offline.
            watchdogUpDown.Enabled = slaveModel.WatchdogEnabled ? enable : false;
            _comboRTClass.Enabled = enable;
            _numVLANID.Enabled = enable;
            _numVLANPriority.Enabled = enable;
        }

        /// <summary>
        /// Update all connected objects.
        /// </summary>
        public void Save(bool bCommit) {
            // User parameters are saved first, then the model through the update handler, and then
            // the device's initialised flag is set.
            _userParameter.Controller.Save(bCommit);
            slaveUpdateHandler.Save(bCommit);
            IConnector con = _editor.ConnectorEditorFrame.GetConnector(_editor.ConnectorId, true);
            IDeviceObject dev = con.GetDeviceObject();
            // Without a device object, the saves above still stand and only the initialised
            // marking is skipped.
            if (dev != null) {
                IMetaObject mo = ((IObject)con.GetDeviceObject()).MetaObject;
                if (!DeviceInitStatus.CheckInitialized(mo)) {
                    DeviceInitStatus.MarkInitialized(mo);
                }
            }
        }

        private void InitEvents() {
            _ckbWdControl.CheckedChanged += _ckbWdControl_CheckedChanged;
            _comboRTClass.SelectedIndexChanged += _comboRTClass_SelectedIndexChanged;
            _numVLANID.ValueChanged += _numVLANID_ValueChanged;
            _numVLANPriority.ValueChanged += _numVLANPriority_ValueChanged;
            _comboReductionRatio.SelectedValueChanged += _comboReductionRatio_SelectedValueChanged;
            _comboSendClock.SelectedValueChanged += _comboSendClock_SelectedValueChanged;
        }

        void _comboSendClock_SelectedValueChanged(object sender, EventArgs e) {
            if (!updateGui) {
                // The type test skips selections that are not string/uint pairs. The uint is then
                // narrowed to ushort, which keeps only its low 16 bits, so 65536 would become 0.
                if (_comboSendClock.SelectedItem is KeyValuePair<string, uint>) {
                    KeyValuePair<String, uint> entry = (KeyValuePair<string, uint>)_comboSendClock.SelectedItem;
                    slaveModel.SendClock = (ushort)entry.Value;
                }
            }
        }

        void _comboReductionRatio_SelectedValueChanged(object sender, EventArgs e) {
            if (!updateGui) {
                if (_comboReductionRatio.SelectedItem is KeyValuePair<string, uint>) {
                    KeyValuePair<string, uint> entry = (KeyValuePair<string, uint>)_comboReductionRatio.SelectedItem;
                    slaveModel.ReductionRatio = (ushort)entry.Value;
                }
            }
        }

        void _numVLANPriority_ValueChanged(object sender, EventArgs e) {
            if (!updateGui) {
                // The cast from decimal cannot overflow UInt16 because the control's range is 0 to
                // 7, and the VLAN id control below is held to 0 to 4095.
                slaveModel.VLANPriority = (UInt16)_numVLANPriority.Value;
            }
        }

        void _numVLANID_ValueChanged(object sender, EventArgs e) {
            if (!updateGui) {
                slaveModel.VLANID = (UInt16)_numVLANID.Value;
            }
        }

        private void _comboRTClass_SelectedIndexChanged(object sender, EventArgs e) {
            if (!updateGui) {
                // RT class entries are string/ushort pairs, so no narrowing is needed; the
                // designer's plain string items fail the type test and are ignored.
                if (_comboRTClass.SelectedItem is KeyValuePair<string, ushort>) {
                    KeyValuePair<string, ushort> entry = (KeyValuePair<string, ushort>)_comboRTClass.SelectedItem;
                    slaveModel.RTClass = entry.Value;
                }
            }
        }

        private void _ckbWdControl_CheckedChanged(object sender, EventArgs e) {
            if (!updateGui) {
                slaveModel.WatchdogEnabled = _ckbWdControl.Checked;
                // The watchdog time control follows the new checkbox state at once.
                watchdogUpDown.Enabled = slaveModel.WatchdogEnabled;
            }
        }
        #endregion

        #region Component Designer generated code

        protected override void Dispose(bool disposing) {
            // Disposes the designer container, which owns the tool tip, before the base control
            // disposes its child controls.
            if (disposing && components != null) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer layout: text, positions and tool tips come from the page's resources. The RT
        /// class combo starts with four resource strings and the watchdog up-down starts at 3 until
        /// the code above binds model data.
        /// </summary>
        private void InitializeComponent() {
            components = new Container();
            ComponentResourceManager resources = new ComponentResourceManager(typeof(PNIOSlaveParametersPage));
            groupBox2 = new GroupBox();
            label3 = new Label();
            _numVLANID = new NumericUpDown();
            label2 = new Label();
            _numVLANPriority = new NumericUpDown();
            label1 = new Label();
            _comboRTClass = new ComboBox();
            _comboReductionRatio = new ComboBox();
            labelReductionRatio = new Label();
            _comboSendClock = new ComboBox();
            labelSendClock = new Label();
            _watchdogGroup = new GroupBox();
            watchdogUpDown = new WatchdogUpDown();
            _ckbWdControl = new CheckBox();
            _wdTimeLabel = new Label();
            pictureBox1 = new PictureBox();
            groupBox1 = new GroupBox();
            _tbIdentNumber = new TextBox();
            label5 = new Label();
            toolTip = new ToolTip(components);
            _userParametersLabel = new Label();
            _userParameter = new UserParameterControl();
            groupBox2.SuspendLayout();
            ((ISupportInitialize)_numVLANID).BeginInit();
            ((ISupportInitialize)_numVLANPriority).BeginInit();
            _watchdogGroup.SuspendLayout();
            ((ISupportInitialize)watchdogUpDown).BeginInit();
            ((ISupportInitialize)pictureBox1).BeginInit();
            groupBox1.SuspendLayout();
            SuspendLayout();
            // 
            // groupBox2
            // 
            groupBox2.Controls.Add(label3);
            groupBox2.Controls.Add(_numVLANID);
            groupBox2.Controls.Add(label2);
            groupBox2.Controls.Add(_numVLANPriority);
            groupBox2.Controls.Add(label1);
            groupBox2.Controls.Add(_comboRTClass);
            groupBox2.Controls.Add(_comboReductionRatio);
            groupBox2.Controls.Add(labelReductionRatio);
            groupBox2.Controls.Add(_comboSendClock);
            groupBox2.Controls.Add(labelSendClock);
            resources.ApplyResources(groupBox2, "groupBox2");
            groupBox2.Name = "groupBox2";
            groupBox2.TabStop = false;
            // 
            // label3
            // 
            resources.ApplyResources(label3, "label3");
            label3.Name = "label3";
            // 
            // _numVLANID
            // 
            resources.ApplyResources(_numVLANID, "_numVLANID");
            _numVLANID.Name = "_numVLANID";
            toolTip.SetToolTip(_numVLANID, resources.GetString("_numVLANID.ToolTip"));
            // 
            // label2
            // 
            resources.ApplyResources(label2, "label2");
            label2.Name = "label2";
            // 
            // _numVLANPriority
            // 
            resources.ApplyResources(_numVLANPriority, "_numVLANPriority");
            _numVLANPriority.Name = "_numVLANPriority";
            toolTip.SetToolTip(_numVLANPriority, resources.GetString("_numVLANPriority.ToolTip"));
            // 
            // label1
            // 
            resources.ApplyResources(label1, "label1");
            label1.Name = "label1";
            // 
            // _comboRTClass
            // 
            _comboRTClass.DropDownStyle = ComboBoxStyle.DropDownList;
            _comboRTClass.FormattingEnabled = true;
            _comboRTClass.Items.AddRange(new object[] {
                resources.GetString("_comboRTClass.Items"),
                resources.GetString("_comboRTClass.Items1"),
                resources.GetString("_comboRTClass.Items2"),
                resources.GetString("_comboRTClass.Items3")});
            resources.ApplyResources(_comboRTClass, "_comboRTClass");
            _comboRTClass.Name = "_comboRTClass";
            toolTip.SetToolTip(_comboRTClass, resources.GetString("_comboRTClass.ToolTip"));
            // 
            // _comboReductionRatio
            // 
            _comboReductionRatio.DropDownStyle = ComboBoxStyle.DropDownList;
            _comboReductionRatio.FormattingEnabled = true;
            resources.ApplyResources(_comboReductionRatio, "_comboReductionRatio");
            _comboReductionRatio.Name = "_comboReductionRatio";
            toolTip.SetToolTip(_comboReductionRatio, resources.GetString("_comboReductionRatio.ToolTip"));
            // 
            // labelReductionRatio
            // 
            resources.ApplyResources(labelReductionRatio, "labelReductionRatio");
            labelReductionRatio.Name = "labelReductionRatio";
            // 
            // _comboSendClock
            // 
            _comboSendClock.DropDownStyle = ComboBoxStyle.DropDownList;
            _comboSendClock.FormattingEnabled = true;
            resources.ApplyResources(_comboSendClock, "_comboSendClock");
            _comboSendClock.Name = "_comboSendClock";
            toolTip.SetToolTip(_comboSendClock, resources.GetString("_comboSendClock.ToolTip"));
            // 
            // labelSendClock
            // 
            resources.ApplyResources(labelSendClock, "labelSendClock");
            labelSendClock.Name = "labelSendClock";
            // 
            // _watchdogGroup
            // 
            _watchdogGroup.Controls.Add(watchdogUpDown);
            _watchdogGroup.Controls.Add(_ckbWdControl);
            _watchdogGroup.Controls.Add(_wdTimeLabel);
            _watchdogGroup.FlatStyle = FlatStyle.System;
            resources.ApplyResources(_watchdogGroup, "_watchdogGroup");
            _watchdogGroup.Name = "_watchdogGroup";
            _watchdogGroup.TabStop = false;
            // 
            // watchdogUpDown
            // 
            resources.ApplyResources(watchdogUpDown, "watchdogUpDown");
            watchdogUpDown.Name = "watchdogUpDown";
            watchdogUpDown.Value = new decimal(3);
            watchdogUpDown.WatchdogFactor = 3;
            // 
            // _ckbWdControl
            // 
            resources.ApplyResources(_ckbWdControl, "_ckbWdControl");
            _ckbWdControl.Name = "_ckbWdControl";
            _ckbWdControl.CheckedChanged += _ckbWdControl_CheckedChanged;
            // 
            // _wdTimeLabel
            // 
            resources.ApplyResources(_wdTimeLabel, "_wdTimeLabel");
            _wdTimeLabel.Name = "_wdTimeLabel";
            // 
            // pictureBox1
            // 
            resources.ApplyResources(pictureBox1, "pictureBox1");
            pictureBox1.Image = Images.Logo;
            pictureBox1.Name = "pictureBox1";
            pictureBox1.TabStop = false;
            // 
            // groupBox1
            // 
            groupBox1.Controls.Add(_tbIdentNumber);
            groupBox1.Controls.Add(label5);
            resources.ApplyResources(groupBox1, "groupBox1");
            groupBox1.Name = "groupBox1";
            groupBox1.TabStop = false;
            // 
            // _tbIdentNumber
            // 
            resources.ApplyResources(_tbIdentNumber, "_tbIdentNumber");
            _tbIdentNumber.Name = "_tbIdentNumber";
            _tbIdentNumber.ReadOnly = true;
            // 
            // label5
            // 
            resources.ApplyResources(label5, "label5");
            label5.Name = "label5";
            // 
            // _userParametersLabel
            // 
            resources.ApplyResources(_userParametersLabel, "_userParametersLabel");
            _userParametersLabel.Name = "_userParametersLabel";
            // 
            // _userParameter
            // 
            resources.ApplyResources(_userParameter, "_userParameter");
            _userParameter.MinimumSize = new Size(754, 100);
            _userParameter.Name = "_userParameter";
            // 
            // PNIOSlaveParametersPage
            // 
            AutoScaleMode = AutoScaleMode.Inherit;
            resources.ApplyResources(this, "$this");
            Controls.Add(_userParametersLabel);
            Controls.Add(groupBox1);
            Controls.Add(_watchdogGroup);
            Controls.Add(groupBox2);
            Controls.Add(_userParameter);
            Controls.Add(pictureBox1);
            Name = "PNIOSlaveParametersPage";
            groupBox2.ResumeLayout(false);
            groupBox2.PerformLayout();
            ((ISupportInitialize)_numVLANID).EndInit();
            ((ISupportInitialize)_numVLANPriority).EndInit();
            _watchdogGroup.ResumeLayout(false);
            _watchdogGroup.PerformLayout();
            ((ISupportInitialize)watchdogUpDown).EndInit();
            ((ISupportInitialize)pictureBox1).EndInit();
            groupBox1.ResumeLayout(false);
            groupBox1.PerformLayout();
            ResumeLayout(false);
            PerformLayout();
        }

        #endregion
    }
}
