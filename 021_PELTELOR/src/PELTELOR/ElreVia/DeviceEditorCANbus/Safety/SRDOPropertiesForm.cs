/*
 * Lets the user edit one SRDO's first COB-ID, refresh time, SCT and SRVT, and writes them back
 * only if they all pass validation. The constructor copies the SRDO's values into the numeric
 * controls, disables the read-only ones and builds tooltips that show the bus cycle in
 * milliseconds. Each value change runs CheckInput, which validates a scratch SRDO built from the
 * control values against the assigned COB-ID list and the bus cycle, and records each result in
 * the error provider. OK reads those error texts and copies the values into the SRDO only when all
 * four are empty. The second COB-ID is display-only and is derived from the first COB-ID's text.
 */
using System.Collections.Generic;
using System;
using System.Windows.Forms;
using System.ComponentModel;
using PELTELOR.ElreVia.Core.LanguageModel;
using System.Collections;
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.DeviceEditorCANbus.Controls;

namespace PELTELOR.ElreVia.DeviceEditorCANbus.Safety
{

    /// <summary>
    /// Represents a dialog to configure the properties of an SRDO.
    /// If the properties are correct the SRDO is changed.
    /// </summary>
    public class SRDOPropertiesForm : System.Windows.Forms.Form
    {
        public SRDOPropertiesForm(SortedList<uint, List<SRDO>> lAssignedCOBIDs,
                                  SRDO srdo,
                                  long lBusCycleInUs)
        {
            //
            // Required for Windows Form Designer support
            //
            InitializeComponent();

            // These fields are set before any control value is assigned, because assigning a value
            // can fire ValueChanged, which runs CheckInput and UpdateIncrements, and those read
            // the fields.
            _lBusCycleInUs = lBusCycleInUs;

            _srdo = srdo;
            _lAssignedCOBIDs = lAssignedCOBIDs;

            try
            {
                // If this assignment throws, the catch leaves the designer default of 257 in
                // place; the designer sets the Maximum to 383.
                _numCOBID1.Value = _srdo.COBID1;
            }
            catch { }
            //CobId 2 is CobId+1
            UpdateCOBID2();

            _numRefreshTime.Value = _srdo.RefreshTime;

            _numSCT.Value = _srdo.SCT;

            _numSRVT.Value = _srdo.SRVT;

            _numCOBID1.Enabled = !srdo.IsCOBID1ReadOnly;
            _numRefreshTime.Enabled = !srdo.IsRefreshTimeReadonly;
            _numSCT.Enabled = !srdo.IsSCTReadonly;
            _numSRVT.Enabled = !srdo.IsSRVTReadOnly;


            // The child control at index 1 holds the text that UpdateCOBID2 parses, so the second
            // COB-ID also follows text edits, not only committed value changes.
            _numCOBID1.Controls[1].TextChanged += new EventHandler(SRDOPropertiesForm_TextChanged);

            // An explicit check is needed because a loaded value equal to the designer default
            // raises no ValueChanged, and the error icons would then stay empty on opening.
            CheckInput();

            _toolTip.SetToolTip(_numCOBID1, Strings.COBID1Tooltip);
            _toolTip.SetToolTip(_numCOBID2, Strings.COBID2Tooltip);

            //depending on the SRDO direction, the RefreshTime limit and the input hint is different.
            string refreshTimeTooltip = Strings.RefreshTimeTooltip;
            if (_srdo.Direction == InformationDirection.RX)
            {
                refreshTimeTooltip += "\r\n" + Strings.RefreshTimeRxInputHint;

                // The integer division truncates to whole milliseconds: a bus cycle of 2500 µs
                // shows as 2.
                refreshTimeTooltip = string.Format(refreshTimeTooltip, lBusCycleInUs / 1000);
                _toolTip.SetToolTip(_numRefreshTime, refreshTimeTooltip);
            }
            else
            {
                _toolTip.SetToolTip(_numRefreshTime, refreshTimeTooltip);
            }

            //depending on the SRDO direction, the SCT limit and the input hint is different.
            string sCTTooltip = Strings.SCTTooltip;
            // The SCT hint is added for TX, while the refresh-time hint above is added for RX.
            if (_srdo.Direction == InformationDirection.TX)
            {
                sCTTooltip += "\r\n" + Strings.SCTTxInputHint;

                sCTTooltip = string.Format(sCTTooltip, lBusCycleInUs / 1000);
            }
            _toolTip.SetToolTip(_numSCT, sCTTooltip);

            _toolTip.SetToolTip(_numSRVT, Strings.SRVTTooltip);
        }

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

        #region Buttons

        /// <summary>
        /// The button's designer DialogResult is OK, so the dialog closes unless this handler sets
        /// None.
        /// </summary>
        private void _btOK_Click(object sender, System.EventArgs e)
        {
            //going forward only with correct inputs
            string error = _errorProvider.GetError(_numCOBID1);
            bool otherErrors = _errorProvider.GetError(_numRefreshTime) != ""
                || _errorProvider.GetError(_numSCT) != ""
                || _errorProvider.GetError(_numSRVT) != "";
            if (error == "" && !otherErrors)
            {
                // The casts below fit because the designer Maximums are 383, 65535, 65535 and 255,
                // matching uint, ushort, ushort and byte.
                if (_srdo.COBID1 != (uint)_numCOBID1.Value)
                {
                    _srdo.COBID1 = (uint)_numCOBID1.Value;
                }

                // Values reach _srdo only after the error check has passed.
                _srdo.RefreshTime = (ushort)_numRefreshTime.Value;

                _srdo.SCT = (ushort)_numSCT.Value;

                _srdo.SRVT = (byte)_numSRVT.Value;

                Close();
                DialogResult = DialogResult.OK;
            }
            else
            {
                // Overrides the button's OK result so the modal dialog stays open with the error
                // icons visible.
                DialogResult = DialogResult.None;
                //refresh error provider
                _errorProvider.SetError(_numCOBID1, null);
                _errorProvider.SetError(_numCOBID1, error);
            }
        }
        #endregion Buttons

        #region Events

        private void _numCobId1_ValueChanged(object sender, EventArgs e)
        {
            // Keeps stepping on odd values. From 257 (0x101), up goes to 259. From an even value
            // such as 258, a step of 1 lands on 257 or 259, and every step after that is 2.
            if ((_numCOBID1.Value % 2) != 0)
            {
                _numCOBID1.Increment = 2;
            }
            else
            {
                _numCOBID1.Increment = 1;
            }

            this.UpdateCOBID2();

            CheckInput();
        }

        private void _numRefreshTime_ValueChanged(object sender, EventArgs e)
        {
            CheckInput();
        }

        private void _numSCT_ValueChanged(object sender, EventArgs e)
        {
            CheckInput();
        }

        private void _numSRVT_ValueChanged(object sender, EventArgs e)
        {
            CheckInput();
        }

        /// <summary>
        /// Validates a fresh SRDO filled from the controls, so _srdo itself is untouched until OK.
        /// </summary>
        private void CheckInput()
        {
            if (_srdo != null)
            {
                // Increments are recomputed on every check because they depend on the current
                // values.
                UpdateIncrements();
                SRDO SRDOPars = new SRDO();
                SRDOPars.Type = _srdo.Type;
                SRDOPars.Enabled = _srdo.Enabled;
                SRDOPars.DeviceGuid = _srdo.DeviceGuid;
                SRDOPars.CommObjectIndex = _srdo.CommObjectIndex;
                SRDOPars.COBID1 = (uint)_numCOBID1.Value;
                SRDOPars.RefreshTime = (ushort)_numRefreshTime.Value;
                SRDOPars.SCT = (ushort)_numSCT.Value;
                SRDOPars.SRVT = (byte)_numSRVT.Value;

                //set all necessary information
                CheckSRDO checker = new CheckSRDO(SRDOPars);
                checker.BusCycleTime = _lBusCycleInUs;
                // The assigned COB-ID list lets CheckCOBID compare the entered COB-ID with those
                // already in use.
                checker.COBIDs = _lAssignedCOBIDs;

                //do the check
                CANErrors error = checker.CheckCOBID();
                // A null result means the field is valid. An empty string clears that control's
                // error, and _btOK_Click relies on the empty text to allow saving.
                if (error != null)
                {
                    _errorProvider.SetError(_numCOBID1, error.ErrorProviderText);
                }
                else
                {
                    _errorProvider.SetError(_numCOBID1, "");
                }

                error = checker.CheckRefreshTime();
                if (error != null)
                {
                    _errorProvider.SetError(_numRefreshTime, error.ErrorProviderText);
                }
                else
                {
                    _errorProvider.SetError(_numRefreshTime, "");
                }


                error = checker.CheckSCT();
                if (error != null)
                {
                    _errorProvider.SetError(_numSCT, error.ErrorProviderText);
                }
                else
                {
                    _errorProvider.SetError(_numSCT, "");
                }


                error = checker.CheckSRVT();
                if (error != null)
                {
                    _errorProvider.SetError(_numSRVT, error.ErrorProviderText);
                }
                else
                {
                    _errorProvider.SetError(_numSRVT, "");
                }
            }
        }

        private void SRDOPropertiesForm_TextChanged(object sender, EventArgs e)
        {
            this.UpdateCOBID2();
        }
        #endregion Events

        #region Windows Form Designer generated code
        private System.Windows.Forms.Button _btCancel;
        private System.Windows.Forms.Button _btOK;
        private System.Windows.Forms.ErrorProvider _errorProvider;
        private System.Windows.Forms.GroupBox _grCOBID;
        private PELTELOR.ElreVia.DeviceEditorCANbus.Controls.NumericalHexControl _numCOBID1;
        private PELTELOR.ElreVia.DeviceEditorCANbus.Controls.NumericalHexControl _numCOBID2;
        private System.Windows.Forms.NumericUpDown _numRefreshTime;
        private System.Windows.Forms.NumericUpDown _numSCT;
        private System.Windows.Forms.NumericUpDown _numSRVT;
        private System.Windows.Forms.ToolTip _toolTip;
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.Label label6;

        /// <summary>
        /// The designer attaches the ValueChanged handlers after setting each default Value, so
        /// building the controls does not run CheckInput. The second COB-ID's Maximum of 384 is one
        /// above the first COB-ID's 383.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SRDOPropertiesForm));
            this._btOK = new System.Windows.Forms.Button();
            this._btCancel = new System.Windows.Forms.Button();
            this.label1 = new System.Windows.Forms.Label();
            this.label4 = new System.Windows.Forms.Label();
            this.label5 = new System.Windows.Forms.Label();
            this._numSCT = new System.Windows.Forms.NumericUpDown();
            this._numSRVT = new System.Windows.Forms.NumericUpDown();
            this._numRefreshTime = new System.Windows.Forms.NumericUpDown();
            this._errorProvider = new System.Windows.Forms.ErrorProvider(this.components);
            this.label6 = new System.Windows.Forms.Label();
            this._grCOBID = new System.Windows.Forms.GroupBox();
            this._numCOBID2 = new PELTELOR.ElreVia.DeviceEditorCANbus.Controls.NumericalHexControl();
            this.label2 = new System.Windows.Forms.Label();
            this._numCOBID1 = new PELTELOR.ElreVia.DeviceEditorCANbus.Controls.NumericalHexControl();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this._toolTip = new System.Windows.Forms.ToolTip(this.components);
            ((System.ComponentModel.ISupportInitialize)(this._numSCT)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._numSRVT)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._numRefreshTime)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._errorProvider)).BeginInit();
            this._grCOBID.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this._numCOBID2)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._numCOBID1)).BeginInit();
            this.groupBox1.SuspendLayout();
            this.SuspendLayout();
            // 
            // _btOK
            // 
            this._btOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            resources.ApplyResources(this._btOK, "_btOK");
            this._btOK.Name = "_btOK";
            this._btOK.Click += new System.EventHandler(this._btOK_Click);
            // 
            // _btCancel
            // 
            this._btCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            resources.ApplyResources(this._btCancel, "_btCancel");
            this._btCancel.Name = "_btCancel";
            // 
            // label1
            // 
            this.label1.AutoEllipsis = true;
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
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
            // _numSCT
            // 
            this._numSCT.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(255)))), ((int)(((byte)(130)))));
            resources.ApplyResources(this._numSCT, "_numSCT");
            this._numSCT.Maximum = new decimal(new int[] {
            65535,
            0,
            0,
            0});
            this._numSCT.Name = "_numSCT";
            this._numSCT.Value = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this._numSCT.ValueChanged += new System.EventHandler(this._numSCT_ValueChanged);
            // 
            // _numSRVT
            // 
            this._numSRVT.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(255)))), ((int)(((byte)(130)))));
            resources.ApplyResources(this._numSRVT, "_numSRVT");
            this._numSRVT.Maximum = new decimal(new int[] {
            255,
            0,
            0,
            0});
            this._numSRVT.Name = "_numSRVT";
            this._numSRVT.Value = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this._numSRVT.ValueChanged += new System.EventHandler(this._numSRVT_ValueChanged);
            // 
            // _numRefreshTime
            // 
            this._numRefreshTime.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(255)))), ((int)(((byte)(130)))));
            resources.ApplyResources(this._numRefreshTime, "_numRefreshTime");
            this._numRefreshTime.Maximum = new decimal(new int[] {
            65535,
            0,
            0,
            0});
            this._numRefreshTime.Name = "_numRefreshTime";
            this._numRefreshTime.Value = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this._numRefreshTime.ValueChanged += new System.EventHandler(this._numRefreshTime_ValueChanged);
            // 
            // _errorProvider
            // 
            this._errorProvider.BlinkStyle = System.Windows.Forms.ErrorBlinkStyle.NeverBlink;
            this._errorProvider.ContainerControl = this;
            // 
            // label6
            // 
            this.label6.AutoEllipsis = true;
            resources.ApplyResources(this.label6, "label6");
            this.label6.Name = "label6";
            // 
            // _grCOBID
            // 
            this._grCOBID.Controls.Add(this._numCOBID2);
            this._grCOBID.Controls.Add(this.label2);
            this._grCOBID.Controls.Add(this.label1);
            this._grCOBID.Controls.Add(this._numRefreshTime);
            this._grCOBID.Controls.Add(this._numCOBID1);
            this._grCOBID.Controls.Add(this.label6);
            resources.ApplyResources(this._grCOBID, "_grCOBID");
            this._grCOBID.Name = "_grCOBID";
            this._grCOBID.TabStop = false;
            // 
            // _numCOBID2
            // 
            this._numCOBID2.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(255)))), ((int)(((byte)(130)))));
            this._numCOBID2.Hexadecimal = true;
            resources.ApplyResources(this._numCOBID2, "_numCOBID2");
            this._numCOBID2.Maximum = new decimal(new int[] {
            384,
            0,
            0,
            0});
            this._numCOBID2.Name = "_numCOBID2";
            this._numCOBID2.ReadOnly = true;
            this._numCOBID2.TabStop = false;
            // 
            // label2
            // 
            resources.ApplyResources(this.label2, "label2");
            this.label2.Name = "label2";
            // 
            // _numCOBID1
            // 
            this._numCOBID1.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(255)))), ((int)(((byte)(130)))));
            this._numCOBID1.Hexadecimal = true;
            resources.ApplyResources(this._numCOBID1, "_numCOBID1");
            this._numCOBID1.Maximum = new decimal(new int[] {
            383,
            0,
            0,
            0});
            this._numCOBID1.Name = "_numCOBID1";
            this._numCOBID1.Value = new decimal(new int[] {
            257,
            0,
            0,
            0});
            this._numCOBID1.ValueChanged += new System.EventHandler(this._numCobId1_ValueChanged);
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.label4);
            this.groupBox1.Controls.Add(this._numSCT);
            this.groupBox1.Controls.Add(this.label5);
            this.groupBox1.Controls.Add(this._numSRVT);
            resources.ApplyResources(this.groupBox1, "groupBox1");
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.TabStop = false;
            // 
            // _toolTip
            // 
            this._toolTip.AutoPopDelay = 32766;
            this._toolTip.InitialDelay = 500;
            this._toolTip.IsBalloon = true;
            this._toolTip.ReshowDelay = 100;
            this._toolTip.ShowAlways = true;
            this._toolTip.ToolTipIcon = System.Windows.Forms.ToolTipIcon.Info;
            this._toolTip.ToolTipTitle = "Description";
            // 
            // SRDOPropertiesForm
            // 
            this.AcceptButton = this._btOK;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this._btCancel;
            this.Controls.Add(this.groupBox1);
            this.Controls.Add(this._grCOBID);
            this.Controls.Add(this._btCancel);
            this.Controls.Add(this._btOK);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "SRDOPropertiesForm";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            ((System.ComponentModel.ISupportInitialize)(this._numSCT)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._numSRVT)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._numRefreshTime)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._errorProvider)).EndInit();
            this._grCOBID.ResumeLayout(false);
            this._grCOBID.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this._numCOBID2)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._numCOBID1)).EndInit();
            this.groupBox1.ResumeLayout(false);
            this.ResumeLayout(false);

        }
        #endregion Windows Form Designer generated code

        #region member variables
        /// <summary>
        /// Edited in place, and only by _btOK_Click.
        /// </summary>
        private SRDO _srdo;
        private SortedList<uint, List<SRDO>> _lAssignedCOBIDs;
        /// <summary>
        /// Bus cycle time in microseconds; 0 makes UpdateIncrements fall back to 10000 µs.
        /// </summary>
        private long _lBusCycleInUs;

        #endregion member variables

        #region utility methods

        /// <summary>
        /// COBID2 is always COBID1 + 1;
        /// this method updates CobId2 with respect to CobId1.
        /// </summary>
        private void UpdateCOBID2()
        {
            // Parses the typed text with the IEC converter rather than using Value. Any exception,
            // such as text that cannot be parsed, is swallowed, and the second COB-ID keeps its
            // previous value.
            try
            {
                IConverterFromIEC converter;
                converter = APEnvironment.LanguageModelMgr.GetConverterFromIEC();
                object value;
                TypeClass typeClass;
                converter.GetInteger(_numCOBID1.Controls[1].Text, out value, out typeClass);

                _numCOBID2.Value = Convert.ToDecimal(value);
                // Zero stays zero instead of becoming 1.
                if (_numCOBID2.Value != 0)
                {
                    _numCOBID2.Value = _numCOBID2.Value + 1;
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Bus Cycle Time can differ by baudrate. Therefore different increment units must be defined.
        /// </summary>
        private void UpdateIncrements()
        {
            long refreshTime = 10000; // default refresh Time 10000 µs
            if (_lBusCycleInUs != 0)
            {
                refreshTime = _lBusCycleInUs;
            }

            // Gives the step in ms that moves the value up to the next multiple of the cycle. With
            // a cycle of 2500 µs and a value of 3 ms: 3000 mod 2500 = 500, and (2500 − 500) / 1000
            // = 2, so the next step goes to 5 ms. Decimal arithmetic allows fractional steps.
            _numRefreshTime.Increment = ((refreshTime - (_numRefreshTime.Value * 1000) % refreshTime) / 1000);

            _numSCT.Increment = ((refreshTime - (_numSCT.Value * 1000) % refreshTime) / 1000);
            _numSRVT.Increment = 1;
        }
        #endregion utility methods
    }
}
