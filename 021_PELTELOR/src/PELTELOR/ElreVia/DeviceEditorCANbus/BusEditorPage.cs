/*
 * Shows and edits the CAN bus settings of one connector: the baud rate, the network id and the
 * blocked FDT access flag. The page gets the connector from the frame held in
 * ConnectorEditorFrame, using ConnectorId. Reload copies the stored parameter values into the
 * controls. The change handlers write user edits back to the same parameters, and _bReloadActive
 * stops them from writing while Reload fills the controls. A ParameterChanged event from the frame
 * only marks the page as stale, and the reload runs the next time IsHidden is set to false.
 */
namespace PELTELOR.ElreVia.DeviceEditorCANbus
{
    using PELTELOR.ElreVia;
    using PELTELOR.ElreVia.Core.OnlineHelp;
    using PELTELOR.ElreVia.DeviceEditor;
    using PELTELOR.ElreVia.DeviceObject;
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Diagnostics;
    using System.Drawing;
    using System.Windows.Forms;

    [AssociatedOnlineHelpTopic("core_CANbus_Configuration_Editor.chm::/_can_edt_canbus_general.htm"), AssociatedOnlineHelpTopic("core_canbus_configuration_editor.chm::/canbus_node.htm")]
    public partial class BusEditorPage : UserControl, IEditorPage, IEditorPageAppearance3, IEditorPageAppearance2, IEditorPageAppearance, IVisibleEditor
    {
        private Label label1;
        private ComboBox _cbbBaudrate;
        private ErrorProvider _errorProvider1;
        private PELTELOR.ElreVia.Controls.Controls.ExpandableGroupBox _grbFDT;
        private CheckBox _ckbBlockSdo;
        private NumericUpDown _numNetID;
        private Label _lblNetId;
        private PELTELOR.ElreVia.Controls.Controls.ExpandableGroupBox _grbGeneral;
        private PELTELOR.ElreVia.DeviceEditorCANbus.Controls.HighQualitySmoothPictureBox pictureBox1;
        private Label _lbBaudrate;
        private IContainer components;
        /// <summary>
        /// Frame that supplies the connector; the setter subscribes _ehParameterChanged on it.
        /// </summary>
        private IConnectorEditorFrame _ParentFrame;
        private int _ConnectorId;
        /// <summary>
        /// Pending-reload mark, set by frame changes or a rejected baud rate and cleared by the
        /// IsHidden setter after it reloads.
        /// </summary>
        private bool _bReload;
        /// <summary>
        /// True only while Reload runs, so the control events it fires do not write the same values
        /// back.
        /// </summary>
        private bool _bReloadActive;
        private bool _bFirstReloadDone;
        /// <summary>
        /// Set through IEditorPageAppearance3.IsOnline; while true, SetAccessRight leaves Enabled
        /// states as they are.
        /// </summary>
        private bool _bIsOnline;
        /// <summary>
        /// Text shown in the baud rate box when the stored value is "0".
        /// </summary>
        private string _strUseCurrentSetting = Strings.UseCurrentSetting;
        private CheckCANbusSettings _check = new CheckCANbusSettings();
        /// <summary>
        /// Starts hidden, so the first reload happens when the host first shows the page.
        /// </summary>
        private bool _bIsHidden = true;

        public BusEditorPage()
        {
            this.InitializeComponent();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        public IConnectorEditorFrame ConnectorEditorFrame
        {
            get
            {
                return this._ParentFrame;
            }
            set
            {
                // Detaches the handler from the previous frame when the frame is cleared or
                // replaced, so events from that frame no longer mark this page.
                if ((value == null) || (this._ParentFrame != value))
                {
                    if (this._ParentFrame != null)
                    {
                        this._ParentFrame.ParameterChanged -= new ParameterChangedEventHandler(this._ehParameterChanged);
                    }
                }
                this._ParentFrame = value;
                if (this._ParentFrame != null)
                {
                    this._ParentFrame.ParameterChanged += new ParameterChangedEventHandler(this._ehParameterChanged);
                }
            }
        }

        public int ConnectorId
        {
            get
            {
                return this._ConnectorId;
            }
            set
            {
                this._ConnectorId = value;
            }
        }

        /// <summary>
        /// Only marks the page; the values are read when the page is shown again.
        /// </summary>
        private void _ehParameterChanged(object sender, ParameterChangedEventArgs e)
        {
            this._bReload = true;
        }

        /// <summary>
        /// Loads the bus parameters of the connector (baud rate, network id, blocked FDT access)
        /// into the controls; the controls' handlers write nothing while it runs.
        /// </summary>
        public void Reload()
        {
            // Set before any control is touched, because assigning Text, Value or Checked raises
            // the change handlers; the finally block clears it even if a parameter access throws.
            this._bReloadActive = true;
            try
            {
                IConnector connector = this.ConnectorEditorFrame.GetConnector(this.ConnectorId, false);
                if (connector != null)
                {
                    if (connector.HostParameterSet.Contains(CANConstants.CAN_CANBUS_BAUDRATE))
                    {
                        IParameter parameter = connector.HostParameterSet.GetParameter(CANConstants.CAN_CANBUS_BAUDRATE);
                        string stBaudrate = ((IDataElement)parameter).Value;
                        // A stored "0" shows as the use-current-setting text, and any other value
                        // is shown as stored, e.g. "250" shows "250".
                        this._cbbBaudrate.Text = (stBaudrate == "0") ? this._strUseCurrentSetting : stBaudrate;
                        this.SetAccessRight(parameter, this._cbbBaudrate);
                    }
                    if (connector.HostParameterSet.Contains(CANConstants.CAN_CANBUS_NETID))
                    {
                        IParameter parameter = connector.HostParameterSet.GetParameter(CANConstants.CAN_CANBUS_NETID);
                        decimal dNetId;
                        // A value that does not parse leaves the control unchanged, and a parsed
                        // value is clamped into the control's range, e.g. a stored 200 becomes
                        // Maximum.
                        if (decimal.TryParse(((IDataElement)parameter).Value, out dNetId))
                            this._numNetID.Value = Math.Max(this._numNetID.Minimum, Math.Min(this._numNetID.Maximum, dNetId));
                        this.SetAccessRight(parameter, this._numNetID);
                    }
                    // The FDT group is shown only for connectors that have the block-access
                    // parameter.
                    this._grbFDT.Visible = connector.HostParameterSet.Contains(CANConstants.CAN_CANBUS_FDTBLOCKACCESS);
                    if (this._grbFDT.Visible)
                    {
                        IParameter parameter = connector.HostParameterSet.GetParameter(CANConstants.CAN_CANBUS_FDTBLOCKACCESS);
                        // Reads "TRUE" in any case as checked and every other value as unchecked,
                        // which matches the "TRUE"/"FALSE" written by _ckbBlockSdo_CheckedChanged.
                        this._ckbBlockSdo.Checked = string.Equals(((IDataElement)parameter).Value, "TRUE", StringComparison.OrdinalIgnoreCase);
                    }
                }
                // Clears any error left by an earlier rejected baud rate entry, because the box
                // now shows the stored value.
                this._errorProvider1.SetError(this._cbbBaudrate, null);
                this._bFirstReloadDone = true;
            }
            finally
            {
                this._bReloadActive = false;
            }
        }

        /// <summary>
        /// When offline, the control is enabled only if the parameter's access right includes the
        /// Write bit; when online, Enabled is not changed.
        /// </summary>
        public void SetAccessRight(IParameter param, Control ctrl)
        {
            AccessRight accessRight = param.GetAccessRight(false);
            if (!this._bIsOnline)
            {
                ctrl.Enabled = (accessRight & AccessRight.Write) > AccessRight.None;
            }
        }

        /// <summary>
        /// Builds the child controls, loads their texts and layout from resources, and attaches the
        /// change and key handlers that write edits back.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new Container();
            ComponentResourceManager resources = new ComponentResourceManager(typeof(BusEditorPage));
            this._errorProvider1 = new ErrorProvider(this.components);
            this._grbGeneral = new PELTELOR.ElreVia.Controls.Controls.ExpandableGroupBox();
            this._lbBaudrate = new Label();
            this._numNetID = new NumericUpDown();
            this._lblNetId = new Label();
            this.label1 = new Label();
            this._cbbBaudrate = new ComboBox();
            this._ckbBlockSdo = new CheckBox();
            this._grbFDT = new PELTELOR.ElreVia.Controls.Controls.ExpandableGroupBox();
            this.pictureBox1 = new PELTELOR.ElreVia.DeviceEditorCANbus.Controls.HighQualitySmoothPictureBox();
            ((ISupportInitialize)this._errorProvider1).BeginInit();
            this._grbGeneral.SuspendLayout();
            this._numNetID.BeginInit();
            this._grbFDT.SuspendLayout();
            ((ISupportInitialize)this.pictureBox1).BeginInit();
            base.SuspendLayout();
            this._errorProvider1.ContainerControl = this;
            this._grbGeneral.BackColor = Color.Transparent;
            this._grbGeneral.Controls.Add(this._lbBaudrate);
            this._grbGeneral.Controls.Add(this.pictureBox1);
            this._grbGeneral.Controls.Add(this._numNetID);
            this._grbGeneral.Controls.Add(this._lblNetId);
            this._grbGeneral.Controls.Add(this.label1);
            this._grbGeneral.Controls.Add(this._cbbBaudrate);
            this._grbGeneral.ExpandedHeight = 0x5f;
            resources.ApplyResources(this._grbGeneral, "_grbGeneral");
            this._grbGeneral.HeaderFont = new Font("Tahoma", 9.75f);
            this._grbGeneral.HeaderTooltip = null;
            this._grbGeneral.Name = "_grbGeneral";
            resources.ApplyResources(this._lbBaudrate, "_lbBaudrate");
            this._lbBaudrate.Name = "_lbBaudrate";
            resources.ApplyResources(this._numNetID, "_numNetID");
            this._numNetID.Maximum = new decimal(new int[] { 0x3f, 0, 0, 0 });
            this._numNetID.Name = "_numNetID";
            this._numNetID.ValueChanged += new EventHandler(this._numNetID_ValueChanged);
            resources.ApplyResources(this._lblNetId, "_lblNetId");
            this._lblNetId.Name = "_lblNetId";
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            this._cbbBaudrate.Items.AddRange(new object[] { resources.GetString("_cbbBaudrate.Items"), resources.GetString("_cbbBaudrate.Items1"), resources.GetString("_cbbBaudrate.Items2"), resources.GetString("_cbbBaudrate.Items3"), resources.GetString("_cbbBaudrate.Items4"), resources.GetString("_cbbBaudrate.Items5"), resources.GetString("_cbbBaudrate.Items6"), resources.GetString("_cbbBaudrate.Items7"), resources.GetString("_cbbBaudrate.Items8") });
            resources.ApplyResources(this._cbbBaudrate, "_cbbBaudrate");
            this._cbbBaudrate.Name = "_cbbBaudrate";
            this._cbbBaudrate.SelectedValueChanged += new EventHandler(this._cbbBaudrate_SelectedValueChanged);
            this._cbbBaudrate.TextChanged += new EventHandler(this._cbbBaudrate_TextChanged);
            this._cbbBaudrate.KeyPress += new KeyPressEventHandler(this._cbbBaudrate_KeyPress);
            resources.ApplyResources(this._ckbBlockSdo, "_ckbBlockSdo");
            this._ckbBlockSdo.Name = "_ckbBlockSdo";
            this._ckbBlockSdo.UseVisualStyleBackColor = true;
            this._ckbBlockSdo.CheckedChanged += new EventHandler(this._ckbBlockSdo_CheckedChanged);
            this._grbFDT.BackColor = Color.Transparent;
            this._grbFDT.Collapsible = true;
            this._grbFDT.Controls.Add(this._ckbBlockSdo);
            this._grbFDT.ExpandedHeight = 0x42;
            resources.ApplyResources(this._grbFDT, "_grbFDT");
            this._grbFDT.HeaderFont = new Font("Tahoma", 9.75f);
            this._grbFDT.HeaderTooltip = null;
            this._grbFDT.Name = "_grbFDT";
            this.pictureBox1.Image = Strings.CAN;
            resources.ApplyResources(this.pictureBox1, "pictureBox1");
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.TabStop = false;
            resources.ApplyResources(this, "$this");
            base.Controls.Add(this._grbGeneral);
            base.Controls.Add(this._grbFDT);
            base.Name = "BusEditorPage";
            ((ISupportInitialize)this._errorProvider1).EndInit();
            this._grbGeneral.ResumeLayout(false);
            this._grbGeneral.PerformLayout();
            this._numNetID.EndInit();
            this._grbFDT.ResumeLayout(false);
            this._grbFDT.PerformLayout();
            ((ISupportInitialize)this.pictureBox1).EndInit();
            base.ResumeLayout(false);
        }

        /// <summary>
        /// Writes the selected or typed baud rate to the connector. The use-current-setting item is
        /// written as "0", and any other text must parse as an unsigned integer, e.g. "500" is
        /// stored as "500". An empty or unparsable text, or an exception during the write, shows
        /// the error marker and marks the page for reload.
        /// </summary>
        private void _cbbBaudrate_SelectedValueChanged(object sender, EventArgs e)
        {
            bool flag = false;
            uint result = 0;
            // Skipped during Reload; in that case flag stays false and only the error marker is
            // cleared.
            if (!this._bReloadActive)
            {
                IConnector connector = this.ConnectorEditorFrame.GetConnector(this.ConnectorId, true);
                if ((connector != null) && connector.HostParameterSet.Contains(CANConstants.CAN_CANBUS_BAUDRATE))
                {
                    try
                    {
                        if (((string) this._cbbBaudrate.SelectedItem) == this._strUseCurrentSetting)
                        {
                            result = 0;
                        }
                        else if (!uint.TryParse(this._cbbBaudrate.Text, out result))
                        {
                            flag = true;
                        }
                        if (!flag)
                        {
                            ((IDataElement)connector.HostParameterSet.GetParameter(CANConstants.CAN_CANBUS_BAUDRATE)).Value = result.ToString();
                            this._errorProvider1.SetError(this._cbbBaudrate, null);
                            // Called only after a successful write.
                            this._check.CheckData();
                        }
                    }
                    catch
                    {
                        flag = true;
                    }
                }
            }
            if (flag)
            {
                this._errorProvider1.SetError(this._cbbBaudrate, Strings.Error_Value);
                // Marks the page stale, so the stored value replaces the bad entry the next time
                // the page is shown.
                this._bReload = true;
            }
            else
            {
                this._errorProvider1.SetError(this._cbbBaudrate, null);
            }
        }

        /// <summary>
        /// Sends every text change through the same path, so a typed value is written on each
        /// keystroke that leaves a parsable number.
        /// </summary>
        private void _cbbBaudrate_TextChanged(object sender, EventArgs e)
        {
            this._cbbBaudrate_SelectedValueChanged(sender, e);
        }

        public Control Control
        {
            get
            {
                return this;
            }
        }

        public Icon Icon
        {
            get
            {
                return null;
            }
        }

        public string PageName
        {
            get
            {
                return Strings.BusEditorPageName;
            }
        }

        /// <summary>
        /// Writes the checkbox state as "TRUE" or "FALSE" (bool.ToString upper-cased), the form
        /// Reload reads back. If looking up the parameter throws, an error message is shown and
        /// nothing is written.
        /// </summary>
        private void _ckbBlockSdo_CheckedChanged(object sender, EventArgs e)
        {
            if (!this._bReloadActive)
            {
                IConnector connector = this.ConnectorEditorFrame.GetConnector(this.ConnectorId, true);
                if (connector != null)
                {
                    IParameter5 parameter = null;
                    try
                    {
                        if (connector.HostParameterSet.Contains(CANConstants.CAN_CANBUS_FDTBLOCKACCESS))
                        {
                            parameter = connector.HostParameterSet.GetParameter(CANConstants.CAN_CANBUS_FDTBLOCKACCESS) as IParameter5;
                        }
                    }
                    catch (Exception exception)
                    {
                        APEnvironment.Engine.Frame.MessageService.Error(Strings.ErrorSavingParams);
                        Debug.Write(exception.Message);
                    }
                    if (parameter != null)
                    {
                        ((IDataElement)parameter).Value = this._ckbBlockSdo.Checked.ToString().ToUpperInvariant();
                    }
                }
            }
        }

        protected override void OnHandleCreated(EventArgs e)
        {
            base.OnHandleCreated(e);
        }

        /// <summary>
        /// Clears the frame only when the handle is really going away, not when WinForms recreates
        /// it; the setter then detaches the ParameterChanged handler.
        /// </summary>
        protected override void OnHandleDestroyed(EventArgs e)
        {
            if (!base.RecreatingHandle)
            {
                this.ConnectorEditorFrame = null;
            }
            base.OnHandleDestroyed(e);
        }

        /// <summary>
        /// Writes the net id as the decimal's string, e.g. 5 becomes "5", unless Reload is filling
        /// the control.
        /// </summary>
        private void _numNetID_ValueChanged(object sender, EventArgs e)
        {
            if (!this._bReloadActive)
            {
                IConnector connector = this.ConnectorEditorFrame.GetConnector(this.ConnectorId, true);
                if ((connector != null) && connector.HostParameterSet.Contains(CANConstants.CAN_CANBUS_NETID))
                {
                    ((IDataElement)connector.HostParameterSet.GetParameter(CANConstants.CAN_CANBUS_NETID)).Value = this._numNetID.Value.ToString();
                }
            }
        }

        public string PageIdentifier
        {
            get
            {
                return "CANBusPage";
            }
        }

        public bool IsHidden
        {
            get
            {
                return this._bIsHidden;
            }
            set
            {
                // Reloads only when the page is being shown and a reload is pending; showing the
                // page with no pending change keeps the current control contents.
                this._bIsHidden = value;
                if (!this._bIsHidden && this._bReload)
                {
                    this.Reload();
                    this._bReload = false;
                }
            }
        }

        private void _cbbBaudrate_KeyPress(object sender, KeyPressEventArgs e)
        {
            // Blocks every typed character except digits and control keys such as backspace, so
            // typing only builds numeric baud rates.
            e.Handled = !char.IsDigit(e.KeyChar) && !char.IsControl(e.KeyChar);
        }

        public IList<Control> OnlineModeExcludeList
        {
            get
            {
                // A new empty list on each call, so no control is excluded from online mode.
                return new List<Control>();
            }
        }

        bool IEditorPageAppearance3.IsOnline
        {
            set
            {
                this._bIsOnline = value;
                // Only the checkbox is disabled here; the baud rate and net id controls keep the
                // Enabled state last set by SetAccessRight.
                this._ckbBlockSdo.Enabled = !this._bIsOnline;
            }
        }

        public bool HasOnlineMode
        {
            get
            {
                return false;
            }
        }
    }
}
