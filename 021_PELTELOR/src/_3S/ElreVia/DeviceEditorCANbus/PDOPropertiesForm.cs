/*
 * Shows a modal dialog for one RPDO or TPDO: its COB-ID formula, RTR flag, transmission type,
 * number of syncs, event and inhibit times, and whether the CANopen manager processes it.
 * SetFormData must run before the dialog is shown. It stores the PDO and node id, fills the
 * transmission-type list from the PDO's allowed range and loads the current values. While the
 * dialog is open, each edit of the COB-ID text is evaluated against the node id and validated.
 * UpdateControlVisibility enables fields according to the chosen transmission type and the PDO's
 * read-only flags. After OK, GetFormData copies the edited values into a PDO.
 */
namespace PELTELOR.ElreVia.DeviceEditorCANbus
{
    using System;
    using System.ComponentModel;
    using System.Drawing;
    using System.Linq;
    using System.Windows.Forms;

    using PELTELOR.ElreVia.DeviceEditorCANbus.MathFunctions;
    using PELTELOR.ElreVia.Core.LanguageModel;
    using PELTELOR.ElreVia.Core.OnlineHelp;

    [AssociatedOnlineHelpTopic(@"core_CANbus_Configuration_Editor.chm::/_can_edt_canopen_manager_general.htm")]
    [AssociatedOnlineHelpTopic(@"core_canbus_configuration_editor.chm::/canopen_manager_dialog.htm")]
    /// <summary>
    /// A class that implements a dialog that is used to edit the properties for a RPDO or a TPDO.
    /// </summary>
    public class PDOPropertiesForm : System.Windows.Forms.Form
    {
        #region members
        private System.Windows.Forms.Button _btOK;
        private System.Windows.Forms.Button _btCancel;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.ComboBox _cbbTransmissionType;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.NumericUpDown _numNumberOfSyncs;
        private System.Windows.Forms.NumericUpDown _numEventTime;
        private System.Windows.Forms.NumericUpDown _numInhibitTime;
        private System.Windows.Forms.ErrorProvider errorProvider1;
        private System.Windows.Forms.CheckBox _ckbRTR;
        private System.Windows.Forms.TextBox _tbCOBID;
        private System.Windows.Forms.Label _lblCOBIDResult;
        private System.Windows.Forms.CheckBox _chkProcessByCANopenManager;
        private System.Windows.Forms.ToolTip toolTip1;
        private System.ComponentModel.IContainer components;

        /// <summary>
        /// Set once in SetFormData. Both timer flags decide whether the matching field can be
        /// enabled and whether GetFormData writes that timer back.
        /// </summary>
        private bool _bPDOEventTimerAvailable;
        private bool _bPDOInhibitTimerAvailable;
        /// <summary>
        /// Taken from the PDO and passed unchanged to SetFormulaPDOProperties when the COB-ID
        /// formula is rebuilt.
        /// </summary>
        private bool _bPDOEnabled;
        /// <summary>
        /// Set by a COB-ID text edit or an RTR toggle, and cleared at the end of the initial fill.
        /// This way only user edits make GetFormData rewrite the formula.
        /// </summary>
        private bool _bCobIdChange;
        /// <summary>
        /// In RPDO mode the RTR box is hidden and types 252 and 253 are left out of the list.
        /// </summary>
        private bool _bRPDO_Mode;
        /// <summary>
        /// Kept for the read-only flags and as the source of the transmission type when the combo
        /// box has no selection.
        /// </summary>
        private PDO _pdo;
        /// <summary>
        /// Node id substituted into the COB-ID formula. It stays 1 until SetFormData sets it.
        /// </summary>
        private uint _uiNodeId = 1;
        #endregion

        #region Properties
        #endregion

        #region Construction and destruction

        public PDOPropertiesForm()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Releases the resources used by the Form.
        /// </summary>
        /// <param name="disposing">True if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }
        #endregion

        #region Formuilder generated methods
        
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(PDOPropertiesForm));
            this._btOK = new System.Windows.Forms.Button();
            this._btCancel = new System.Windows.Forms.Button();
            this.label1 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this._cbbTransmissionType = new System.Windows.Forms.ComboBox();
            this.label3 = new System.Windows.Forms.Label();
            this.label4 = new System.Windows.Forms.Label();
            this.label5 = new System.Windows.Forms.Label();
            this._numNumberOfSyncs = new System.Windows.Forms.NumericUpDown();
            this._numEventTime = new System.Windows.Forms.NumericUpDown();
            this._numInhibitTime = new System.Windows.Forms.NumericUpDown();
            this.errorProvider1 = new System.Windows.Forms.ErrorProvider(this.components);
            this._ckbRTR = new System.Windows.Forms.CheckBox();
            this._tbCOBID = new System.Windows.Forms.TextBox();
            this._lblCOBIDResult = new System.Windows.Forms.Label();
            this._chkProcessByCANopenManager = new System.Windows.Forms.CheckBox();
            this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
            ((System.ComponentModel.ISupportInitialize)(this._numNumberOfSyncs)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._numEventTime)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._numInhibitTime)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider1)).BeginInit();
            this.SuspendLayout();
            // 
            // _btOK
            // 
            resources.ApplyResources(this._btOK, "_btOK");
            this._btOK.Name = "_btOK";
            this._btOK.Click += new System.EventHandler(this._btOK_Click);
            // 
            // _btCancel
            // 
            resources.ApplyResources(this._btCancel, "_btCancel");
            this._btCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this._btCancel.Name = "_btCancel";
            // 
            // label1
            // 
            this.label1.AutoEllipsis = true;
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // label2
            // 
            resources.ApplyResources(this.label2, "label2");
            this.label2.Name = "label2";
            // 
            // _cbbTransmissionType
            // 
            this._cbbTransmissionType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            resources.ApplyResources(this._cbbTransmissionType, "_cbbTransmissionType");
            this._cbbTransmissionType.Name = "_cbbTransmissionType";
            this._cbbTransmissionType.SelectedIndexChanged += new System.EventHandler(this._cbbTransmissionType_SelectedIndexChanged);
            // 
            // label3
            // 
            resources.ApplyResources(this.label3, "label3");
            this.label3.Name = "label3";
            // 
            // label4
            // 
            resources.ApplyResources(this.label4, "label4");
            this.label4.Name = "label4";
            // 
            // label5
            // 
            resources.ApplyResources(this.label5, "label5");
            this.label5.Name = "label5";
            // 
            // _numNumberOfSyncs
            // 
            resources.ApplyResources(this._numNumberOfSyncs, "_numNumberOfSyncs");
            this._numNumberOfSyncs.Name = "_numNumberOfSyncs";
            // 
            // _numEventTime
            // 
            resources.ApplyResources(this._numEventTime, "_numEventTime");
            this._numEventTime.Name = "_numEventTime";
            // 
            // _numInhibitTime
            // 
            resources.ApplyResources(this._numInhibitTime, "_numInhibitTime");
            this._numInhibitTime.Name = "_numInhibitTime";
            // 
            // errorProvider1
            // 
            this.errorProvider1.ContainerControl = this;
            // 
            // _ckbRTR
            // 
            resources.ApplyResources(this._ckbRTR, "_ckbRTR");
            this._ckbRTR.Name = "_ckbRTR";
            this._ckbRTR.UseVisualStyleBackColor = true;
            this._ckbRTR.CheckedChanged += new System.EventHandler(this._ckbRTR_CheckedChanged);
            // 
            // _tbCOBID
            // 
            this._tbCOBID.CharacterCasing = System.Windows.Forms.CharacterCasing.Upper;
            resources.ApplyResources(this._tbCOBID, "_tbCOBID");
            this._tbCOBID.Name = "_tbCOBID";
            this._tbCOBID.TextChanged += new System.EventHandler(this._tbCobId_ValueChanged);
            // 
            // _lblCOBIDResult
            // 
            resources.ApplyResources(this._lblCOBIDResult, "_lblCOBIDResult");
            this._lblCOBIDResult.Name = "_lblCOBIDResult";
            // 
            // _chkProcessByCANopenManager
            // 
            resources.ApplyResources(this._chkProcessByCANopenManager, "_chkProcessByCANopenManager");
            this._chkProcessByCANopenManager.Checked = true;
            this._chkProcessByCANopenManager.CheckState = System.Windows.Forms.CheckState.Checked;
            this._chkProcessByCANopenManager.Name = "_chkProcessByCANopenManager";
            this._chkProcessByCANopenManager.UseVisualStyleBackColor = true;
            // 
            // toolTip1
            // 
            this.toolTip1.AutoPopDelay = 32766;
            this.toolTip1.InitialDelay = 500;
            this.toolTip1.ReshowDelay = 100;
            // 
            // PDOPropertiesForm
            // 
            this.AcceptButton = this._btOK;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this._btCancel;
            this.Controls.Add(this._chkProcessByCANopenManager);
            this.Controls.Add(this._lblCOBIDResult);
            this.Controls.Add(this._tbCOBID);
            this.Controls.Add(this._ckbRTR);
            this.Controls.Add(this.label5);
            this.Controls.Add(this._numInhibitTime);
            this.Controls.Add(this._numEventTime);
            this.Controls.Add(this._numNumberOfSyncs);
            this.Controls.Add(this.label4);
            this.Controls.Add(this.label3);
            this.Controls.Add(this._cbbTransmissionType);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.label1);
            this.Controls.Add(this._btCancel);
            this.Controls.Add(this._btOK);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "PDOPropertiesForm";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            ((System.ComponentModel.ISupportInitialize)(this._numNumberOfSyncs)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._numEventTime)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._numInhibitTime)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider1)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        #region Event handling
        private void _btOK_Click(object sender, EventArgs e)
        {
            // An empty error text means the last COB-ID evaluation succeeded.
            string stReturn = errorProvider1.GetError(_tbCOBID);
            if (stReturn == "")
            {
                this.Close();
                this.DialogResult = DialogResult.OK;
            }
            else
            {
                // Clearing and then setting the same text makes the error provider signal the
                // error again, instead of treating it as unchanged.
                errorProvider1.SetError(_tbCOBID, null);
                errorProvider1.SetError(_tbCOBID, stReturn);
            }
        }

        private void _cbbTransmissionType_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Switching the type changes which of sync count, event time and inhibit time may be
            // edited.
            UpdateControlVisibility();
        }

        #endregion

        #region Methods
        public void SetFormData(bool bRPDO, PDO pdo, uint uiNodeId, StackFeatures Features)
        {
            _pdo = pdo;
            _bRPDO_Mode = bRPDO;
            _uiNodeId = uiNodeId;

            _bPDOEnabled = pdo.Enabled;
            uint uiCOBID;

            //Calculate COB-ID from Formula
            COBIDFormulaParser.CalculateCOBID(_uiNodeId, pdo.stGenericCobID, out uiCOBID);

            // Bit 30 set in a CANopen COB-ID means RTR is not allowed, so the box is checked only
            // when that bit is clear. For example, 0x181 checks it and 0x40000181 clears it.
            _ckbRTR.Checked = (uiCOBID & 0x40000000u) == 0;

            // The RTR option exists only for a TPDO. The tooltip text also differs between the two
            // PDO kinds.
            if (_bRPDO_Mode)
            {
                _ckbRTR.Visible = false;
                toolTip1.SetToolTip(_chkProcessByCANopenManager, Strings.ToolTipRPDOProcessByManager);

            }
            else
            {
                _ckbRTR.Visible = true;
                toolTip1.SetToolTip(_chkProcessByCANopenManager, Strings.ToolTipTPDOProcessByManager);
            }

            uiCOBID = uiCOBID & 0x7FFu;

            //Set Formula-Text to Edit-Box
            if (!String.IsNullOrWhiteSpace(pdo.stGenericCobID))
                _tbCOBID.Text = COBIDFormulaParser.NormalizeFormula(pdo.stGenericCobID); 
            else
                _tbCOBID.Text = COBIDFormulaParser.NormalizeFormula(pdo.pdodata.uiCobID.ToString());

            // The text assignment above already fires the handler. The explicit call makes the
            // validation and the result label certain. The flag is cleared afterwards because both
            // the handler and the RTR assignment set it, and neither is a user edit.
            _tbCobId_ValueChanged(null, null);
            _bCobIdChange = false;

            //set data range of inhibit time, event timer and mapped dataq byte range.
            _numNumberOfSyncs.Minimum = 1;
            // Limits are set before any Value is assigned below, because NumericUpDown throws
            // ArgumentOutOfRangeException for a Value outside Minimum..Maximum.
            _numNumberOfSyncs.Maximum = 240;
            _numNumberOfSyncs.Increment = 1;

            _numEventTime.Minimum = 0;
            _numEventTime.Maximum = 65535;
            _numEventTime.Increment = 10;

            _numInhibitTime.Minimum = 0;
            _numInhibitTime.Maximum = 65535;
            _numInhibitTime.Increment = 10;

            // Set read only/Enabled property
            // First add all TransmissionTypes that are supported
            if (pdo.pdodata.uiTransmissionMinValue == 0x00)
            {
                // Type 0 is offered only when the allowed range starts at 0.
                _cbbTransmissionType.Items.Add(Strings.TransmissionType0);
            }

            // The 1-240 entry needs the whole range 1..240 to be allowed. For example, min 1 and
            // max 255 offers it, while max 200 does not.
            if (pdo.pdodata.uiTransmissionMinValue <= 0x01 &&
                         pdo.pdodata.uiTransmissionMaxValue >= 240)
            {
                _cbbTransmissionType.Items.Add(Strings.TransmissionType1_240);
            }

            // 252 and 253 are offered only for a TPDO, each only if it lies within the allowed
            // range.
            if (!_bRPDO_Mode)
            {
                if (pdo.pdodata.uiTransmissionMinValue <= 252 && pdo.pdodata.uiTransmissionMaxValue >= 252)
                {
                    _cbbTransmissionType.Items.Add(Strings.TransmissionType252);
                }

                if (pdo.pdodata.uiTransmissionMinValue <= 253 && pdo.pdodata.uiTransmissionMaxValue >= 253)
                {
                    _cbbTransmissionType.Items.Add(Strings.TransmissionType253);
                }
            }

            if (pdo.pdodata.uiTransmissionMinValue <= 254 && pdo.pdodata.uiTransmissionMaxValue >= 254)
            {
                _cbbTransmissionType.Items.Add(Strings.TransmissionType254);
            }
            
            if (pdo.pdodata.uiTransmissionMinValue <= 255 && pdo.pdodata.uiTransmissionMaxValue >= 255)
            {
                _cbbTransmissionType.Items.Add(Strings.TransmissionType255);
            }
            
            //Now select current value
            switch (pdo.pdodata.usTransmissionType)
            {
                case 0x00:
                    _cbbTransmissionType.SelectedItem = Strings.TransmissionType0;
                    break;
                // RPDO mode has no 252 entry, so a stored 252 shows as the 1-240 entry. A stored
                // 253 likewise shows as 254.
                case 252:
                    if (!_bRPDO_Mode)
                    {
                        _cbbTransmissionType.SelectedItem = Strings.TransmissionType252;
                    }
                    else
                    {
                        _cbbTransmissionType.SelectedItem = Strings.TransmissionType1_240;
                    }
                    break;
                case 253:
                    if (!_bRPDO_Mode)
                    {
                        _cbbTransmissionType.SelectedItem = Strings.TransmissionType253;
                    }
                    else
                    {
                        _cbbTransmissionType.SelectedItem = Strings.TransmissionType254;
                    }
                    break;
                case 254:
                    _cbbTransmissionType.SelectedItem = Strings.TransmissionType254;
                    break;
                case 255:
                    _cbbTransmissionType.SelectedItem = Strings.TransmissionType255;
                    break;
                // Any other stored value, for example 10 or 245, selects the 1-240 entry. If a
                // chosen text was not added above, the later code handles a null selection by
                // falling back to the stored type.
                default:
                    _cbbTransmissionType.SelectedItem = Strings.TransmissionType1_240;
                    break;
            }
                        
            // A timer counts as available if the PDO data says so, or if the PDO is a TPDO and the
            // stack features support that timer.
            _bPDOEventTimerAvailable = pdo.pdodata.bPDOEventTimerAvailable || (pdo.Type == PDOType.TPDO && Features.SupportsEventTime);
            _bPDOInhibitTimerAvailable = pdo.pdodata.bPDOInhibitTimeAvailable || (pdo.Type == PDOType.TPDO && Features.SupportsInhibitTime);

            //Fill dialog with current values
            if ((pdo.pdodata.usTransmissionType > 0) &&
                 (pdo.pdodata.usTransmissionType <= 240))
            {
                // Only 1..240 is a sync count. For other types the field keeps its current value.
                _numNumberOfSyncs.Value = pdo.pdodata.usTransmissionType;
            }

            if (_bPDOEventTimerAvailable)
            {
                _numEventTime.Value = pdo.pdodata.uiEventTimer;
            }

            if (_bPDOInhibitTimerAvailable == true)
            {
                _numInhibitTime.Value = pdo.pdodata.uiInhibitTime;
            }

            _chkProcessByCANopenManager.Checked = pdo.bProcessByCANopenManager;

            // Changing the selection above already ran UpdateControlVisibility before the timer
            // flags were set. This final call applies those flags.
            UpdateControlVisibility();
        }

        public void GetFormData(PDO pdo)
        {
            // The formula is rewritten only after a user change with no pending error. The new
            // formula combines the typed text with the enabled state and the RTR setting.
            if (_bCobIdChange == true && errorProvider1.GetError(_tbCOBID) == "")
            {
                pdo.stGenericCobID = COBIDFormulaParser.SetFormulaPDOProperties(_tbCOBID.Text, _bPDOEnabled, _ckbRTR.Checked);
            }

            // Timers that are not available are left untouched in the target PDO.
            if (_bPDOInhibitTimerAvailable == true)
            {
                pdo.pdodata.uiInhibitTime = (uint)_numInhibitTime.Value;
            }

            if (_bPDOEventTimerAvailable == true)
            {
                pdo.pdodata.uiEventTimer = (uint)_numEventTime.Value;
            }

            if (_cbbTransmissionType.SelectedItem != null)
            {
                if (_cbbTransmissionType.SelectedItem.ToString() == Strings.TransmissionType0)
                {
                    pdo.pdodata.usTransmissionType = 0x00;
                }

                if (_cbbTransmissionType.SelectedItem.ToString() == Strings.TransmissionType252)
                {
                    pdo.pdodata.usTransmissionType = 252;
                }

                if (_cbbTransmissionType.SelectedItem.ToString() == Strings.TransmissionType253)
                {
                    pdo.pdodata.usTransmissionType = 253;
                }

                if (_cbbTransmissionType.SelectedItem.ToString() == Strings.TransmissionType254)
                {
                    pdo.pdodata.usTransmissionType = 254;
                }

                if (_cbbTransmissionType.SelectedItem.ToString() == Strings.TransmissionType255)
                {
                    pdo.pdodata.usTransmissionType = 255;
                }

                // The 1-240 entry stores the sync count itself, so 10 syncs become transmission
                // type 10.
                if (_cbbTransmissionType.SelectedItem.ToString() == Strings.TransmissionType1_240)
                {
                    pdo.pdodata.usTransmissionType = (ushort)_numNumberOfSyncs.Value;
                }
            }
            else
            {
                // With no selection, the type comes from the PDO given to SetFormData, not from
                // the target PDO.
                pdo.pdodata.usTransmissionType = this._pdo.pdodata.usTransmissionType;
            }

            pdo.bProcessByCANopenManager = _chkProcessByCANopenManager.Checked;
        }

        private void UpdateControlVisibility()
        {
            // Codes used below: 0 means the 1-240 entry, and 254 or 255 mean those entries. Type
            // 0, 252 and 253 leave -1. With no selection, the stored type is used as it is, for
            // example 10.
            int iSelectedTransmission = -1;
            if (_cbbTransmissionType.SelectedItem != null)
            {
                if (_cbbTransmissionType.SelectedItem.ToString() == Strings.TransmissionType1_240)
                {
                    iSelectedTransmission = 0;
                }
                else if (_cbbTransmissionType.SelectedItem.ToString() == Strings.TransmissionType254)
                {
                    iSelectedTransmission = 254;
                }
                else if (_cbbTransmissionType.SelectedItem.ToString() == Strings.TransmissionType255)
                {
                    iSelectedTransmission = 255;
                }
            }
            else
            {
                iSelectedTransmission = this._pdo.pdodata.usTransmissionType;
            }

            if (null != _pdo)
            {
                _tbCOBID.ReadOnly = _pdo.IsCOBIDReadonly;

                if (_pdo.IsCOBIDReadonly)
                {
                    toolTip1.SetToolTip(_tbCOBID, Strings.ReadonlyInEDS);
                }
                else
                {
                    toolTip1.SetToolTip(_tbCOBID, String.Empty);
                }

                // Inhibit time can be edited only for types 254 and 255, only when it is
                // available, and only when it is not read-only.
                _numInhibitTime.Enabled = _bPDOInhibitTimerAvailable
                            && iSelectedTransmission >= 254 && !_pdo.IsInhibitTimeReadonly;
                if (_pdo.IsInhibitTimeReadonly)
                {
                    toolTip1.SetToolTip(_numInhibitTime, Strings.ReadonlyInEDS);
                }
                else
                {
                    toolTip1.SetToolTip(_numInhibitTime, String.Empty);
                }

                _cbbTransmissionType.Enabled = !_pdo.IsTransmissionTypeReadonly;
                if (_pdo.IsTransmissionTypeReadonly)
                {
                    toolTip1.SetToolTip(_cbbTransmissionType, Strings.ReadonlyInEDS);
                }
                else
                {
                    toolTip1.SetToolTip(_cbbTransmissionType, String.Empty);
                }

                // Sync count can be edited only while the 1-240 entry is chosen.
                _numNumberOfSyncs.Enabled = iSelectedTransmission == 0 && !_pdo.IsTransmissionTypeReadonly;
                if (_pdo.IsTransmissionTypeReadonly)
                {
                    toolTip1.SetToolTip(_numNumberOfSyncs, Strings.ReadonlyInEDS);
                }
                else
                {
                    toolTip1.SetToolTip(_numNumberOfSyncs, String.Empty);
                }

                _numEventTime.Enabled = _bPDOEventTimerAvailable
                            && (iSelectedTransmission >= 254) && !_pdo.IsEventTimeReadonly;
                if (_pdo.IsEventTimeReadonly)
                {
                    toolTip1.SetToolTip(_numEventTime, Strings.ReadonlyInEDS);
                }
                else
                {
                    toolTip1.SetToolTip(_numEventTime, String.Empty);
                }

                // RTR is part of the COB-ID, so it follows the COB-ID read-only flag.
                _ckbRTR.Enabled = !_pdo.IsCOBIDReadonly;

                if (_pdo.IsCOBIDReadonly)
                {
                    toolTip1.SetToolTip(_ckbRTR, Strings.ReadonlyInEDS);
                }
                else
                {
                    toolTip1.SetToolTip(_ckbRTR, String.Empty);
                }
            }
        }

        /// <summary>
        /// Runs on every text change and once from SetFormData with null arguments. It keeps the
        /// error marker, the OK button and the result label in step with the formula text.
        /// </summary>
        private void _tbCobId_ValueChanged(object sender, EventArgs e)
        {
            // Marks the COB-ID as changed, even when the text is set by code.
            _bCobIdChange = true;

            UInt32 uiRetValue;
            string stErrorMsg = String.Empty;

            //Calculate COB-ID and check it for errors
            if (COBIDFormulaParser.CalculateCOBID(_uiNodeId, _tbCOBID.Text, out uiRetValue) == false)
            {
                // A formula that cannot be evaluated gets this message, and the range check is
                // skipped.
                stErrorMsg = Strings.InvalidCOBIDFormula;
            }
            else
            {
                // An evaluated value outside the PDO COB-ID range is reported in hexadecimal, for
                // example 16#7FF.
                if (CobIDHelper.CheckPDOCobID(uiRetValue) == false)
                {
                    stErrorMsg = String.Format(Strings.ErrorCobIDOutsideRange, ("16#"+uiRetValue.ToString("X")));
                }
            }

            // An empty message clears the marker. OK is enabled only while no error is present.
            errorProvider1.SetError(_tbCOBID, stErrorMsg);
            _btOK.Enabled = String.IsNullOrEmpty(stErrorMsg);
            // Update Label
            string retVal = "= 16#{0} ({1})";
            // Shows the evaluated value in hexadecimal and decimal, for example 0x181 gives "=
            // 16#181 (385)".
            _lblCOBIDResult.Text = String.Format(retVal, uiRetValue.ToString("X"), uiRetValue.ToString());
        }

        #endregion

        private void _ckbRTR_CheckedChanged(object sender, EventArgs e)
        {
            // A toggle counts as a COB-ID change, so GetFormData rebuilds the formula with the new
            // RTR setting.
            _bCobIdChange = true;
        }

    }
}
