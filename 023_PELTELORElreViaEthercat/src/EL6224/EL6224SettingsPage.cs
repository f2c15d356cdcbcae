/*
 * Edits the IO-Link identification parameter of an EL6224 connector inside a connector editor
 * frame: whether the vendor and device IDs are checked, and the cycle time. Reload reads the
 * parameter's sub-elements from the frame's connector into two check boxes and a numeric field.
 * Save writes them back, and only when committing. The frame's ParameterChanged event only sets a
 * flag, and the next Paint of the page performs the Reload, so the frame must be assigned before
 * the page is painted. Control events call SetProjectChange, which does nothing while Reload is
 * filling the controls.
 */
using System;
using System.Windows.Forms;
using System.Diagnostics.CodeAnalysis;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.DeviceEditor;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.Controls;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Ethercat.Controls;
using System.Drawing;

namespace PELTELOR.ElreVia.Ethercat.EL6224
{
    [AssociatedOnlineHelpTopic("EtherCAT_IOLink_Terminal_EL6224.chm::/EL6224_settings.htm")]
    public class EL6224SettingsPage : UserControl, IEditorPage, IEditorPageAppearance
    {
        EL6224ConnectorEditor _editor;
        IConnectorEditorFrame _ParentFrame;
        Int32 _ConnectorId;
        /// <summary>
        /// Set by the frame's ParameterChanged event and consumed by the next Paint, so several
        /// changes between two repaints cause a single Reload.
        /// </summary>
        Boolean _bReload;
        /// <summary>
        /// True only while Reload runs; SetProjectChange checks it so that values Reload writes
        /// into the controls are not treated as user edits.
        /// </summary>
        Boolean _bReloadActive;

        private System.ComponentModel.IContainer components = null;
        private ExpandableGroupBox groupBox1;
        private Label label1;
        private NumericUpDownWarning _numCycleTime;
        private CheckBox _ckbDeviceID;
        private CheckBox _ckbCheckVendor;
        private Label label2;

        /// <summary>
        /// Default constructor
        /// </summary>
        public EL6224SettingsPage()
        {
            InitializeComponent();
        }

		#region IEditorPage Members
		/// <summary>
		/// Unique identifier of the page
		/// </summary>
		public string PageIdentifier
		{
			get { return "EL6224SettingsPage"; }
		}

		/// <summary>
		/// Page Icon, currently not used
		/// </summary>
		public Icon Icon
		{
			get { return null; }
		}

		/// <summary>
		/// Pagename shown as page name in editor
		/// </summary>
		public string PageName
		{
			get { return Strings.EL6224SettingsPageName; }
		}

		/// <summary>
		/// Control for page editing or null if not available
		/// </summary>
		public Control Control
		{
			get { return this; }
		}

		/// <summary>
		/// Parent frame of this editor page
		/// </summary>
		public IConnectorEditorFrame ConnectorEditorFrame
		{
			get { return _ParentFrame; }
			set 
			{ 
					// Passing null unsubscribes from the frame and clears the
					// reference; any other value replaces the frame and subscribes to its
					// ParameterChanged.
					if (value == null)
					{
						// Remove event handler
						if (_ParentFrame != null)
							_ParentFrame.ParameterChanged -= this._ehParameterChanged;
						_ParentFrame = null;
					}
					else
					{
						_ParentFrame = value;
						// Add event handler
						_ParentFrame.ParameterChanged += this._ehParameterChanged;
					}
			}
		}
		/// <summary>
		/// ConnectorId for connector handling
		/// </summary>
		public int ConnectorId
		{
			get { return _ConnectorId; }
			set { _ConnectorId = value; }
		}

		/// <summary>
		/// Connection to the connector editor to which this page belongs.
		/// </summary>
		internal EL6224ConnectorEditor Editor
		{
            get { return _editor; }
            set { _editor = value; }
		}
		#endregion

		#region Reload, Save

		/// <summary>
		/// Loads and displays the IO-Link identification settings of the connector.
		/// </summary>
		public void Reload()
		{
            try
            {
                // Raised before any control is touched, because setting Value further down fires
                // _numCycleTime_ValueChanged, whose SetProjectChange must then return early.
                _bReloadActive = true;
                // The range is reset on every reload because an earlier reload may have raised
                // Minimum to the parameter's default.
                _numCycleTime.Minimum = 0.0M;
                _numCycleTime.Maximum = 537.6M;
                _numCycleTime.Increment = 0.1M;

                // Reading passes false as the second argument, while Save and SetProjectChange
                // pass true.
                IConnector conn = ConnectorEditorFrame.GetConnector(ConnectorId, false);

                // Without the identification parameter the controls keep whatever they showed
                // before.
                if (conn.HostParameterSet.Contains(EL6224Constants.IOLinkIdentParamID))
                {
                    IParameter parIOLink = conn.HostParameterSet.GetParameter(EL6224Constants.IOLinkIdentParamID);
                    // parameters from the IO-Link slave
                    if (parIOLink.SubElements.Contains("VendorID"))
                    {
                        string sss = parIOLink.SubElements["VendorID"].Value;

                        if (!string.IsNullOrEmpty(sss))
                        {
                            int vvv;
                            // A failed parse leaves 0, so an unparsable ID counts the same as an
                            // unchecked one; the box is checked for a nonzero ID and cleared otherwise.
                            int.TryParse(sss, out vvv);
                            _ckbCheckVendor.Checked = (vvv != 0);
                        }
                    }

                    if (parIOLink.SubElements.Contains("DeviceID"))
                    {
                        string sss = parIOLink.SubElements["DeviceID"].Value;

                        if (!string.IsNullOrEmpty(sss))
                        {
                            int vvv;
                            int.TryParse(sss, out vvv);
                            // Same rule as for the vendor ID: a nonzero value checks the box, and
                            // a zero or unparsable one clears it.
                            _ckbDeviceID.Checked = (vvv != 0);
                        }
                    }

                    if (parIOLink.SubElements.Contains("CycleTime"))
                    {
                        string sss = parIOLink.SubElements["CycleTime"].Value;
                        if (!string.IsNullOrEmpty(sss))
                        {
                            int vvv;
                            int.TryParse(sss, out vvv);
                            // The parameter stores the cycle time in thousandths of the displayed
                            // unit, so a stored "6400" shows as 6.4 and a failed parse shows 0.
                            _numCycleTime.Value = (decimal)vvv / 1000;
                        }
                        // The default value becomes the lower bound, so the user cannot pick a
                        // cycle time below it; a default of "1000" would make 1.0 the minimum.
                        sss = parIOLink.SubElements["CycleTime"].DefaultValue;
                        if (!string.IsNullOrEmpty(sss))
                        {
                            int vvv;
                            int.TryParse(sss, out vvv);
                            _numCycleTime.Minimum = (decimal)vvv / 1000;
                        }
                    }
                }
            }
            catch
            {
            }
            finally
            {
                // Cleared in finally so that an exception while reading cannot leave
                // SetProjectChange switched off.
                _bReloadActive = false;
            }
        }

		/// <summary>
		/// Writes the IO-Link identification settings back to the connector.
		/// </summary>
		public void Save(bool bCommit)
		{
			// With bCommit false nothing is written.
			if (bCommit)
			{
                IConnector conn = ConnectorEditorFrame.GetConnector(ConnectorId, true);
                if (conn != null && conn.HostParameterSet.Contains(EL6224Constants.IOLinkIdentParamID))
                {
                    IParameter parIOLink = conn.HostParameterSet.GetParameter(EL6224Constants.IOLinkIdentParamID);
                    // parameters from the IO-Link slave
                    if (parIOLink.SubElements.Contains("VendorID"))
                    {
                        IDataElement VendorID = parIOLink.SubElements["VendorID"];
                        // A checked box restores the ID from the element's default, and an
                        // unchecked box writes "0", which Reload reads back as unchecked.
                        if (_ckbCheckVendor.Checked)
                        {
                            VendorID.Value = VendorID.DefaultValue;
                        }
                        else
                        {
                            VendorID.Value = "0";
                        }
                    }

                    if (parIOLink.SubElements.Contains("DeviceID"))
                    {
                        IDataElement DeviceID = parIOLink.SubElements["DeviceID"];
                        if (_ckbDeviceID.Checked)
                        {
                            DeviceID.Value = DeviceID.DefaultValue;
                        }
                        else
                        {
                            DeviceID.Value = "0";
                        }
                    }

                    if (parIOLink.SubElements.Contains("CycleTime"))
                    {
                        IDataElement CycleTime = parIOLink.SubElements["CycleTime"];
                        // Scales back to the stored unit, so 6.4 is written as "6400"; the cast
                        // drops any fraction left after the multiplication.
                        int ucCycleTime = (int)(_numCycleTime.Value * 1000);
                        CycleTime.Value = ucCycleTime.ToString();
                    }
                }
			}
        }
		#endregion

		#region Event handlers

		private void _numCycleTime_ValueChanged(object sender, EventArgs e)
		{
            // Passes the value through its byte form and back, which snaps it to a cycle time that
            // the byte can express; if this changes Value, the handler runs again with the snapped
            // value.
            byte ucCycleTime = EL6224Helper.ConvertCycleTimeToByte(_numCycleTime.Value);
            _numCycleTime.Value = EL6224Helper.ConvertByteToCycleTime(ucCycleTime);
            // The step grows with the value: 0.1 below 6.4, 0.4 from 6.4, 1.6 from 32.0 and 6.4
            // from 134.4, so at 40.0 the spin buttons move by 1.6.
            if (_numCycleTime.Value >= 134.4M)
            {
                _numCycleTime.Increment = 6.4M;
            }
            else if (_numCycleTime.Value >= 32.0M)
            {
                _numCycleTime.Increment = 1.6M;
            }
            else if (_numCycleTime.Value >= 6.4M)
            {
                _numCycleTime.Increment = 0.4M;
            }
            else
            {
                _numCycleTime.Increment = 0.1M;
            }
			SetProjectChange();
		}

		private void _ckbCheckVendor_CheckedChanged(object sender, EventArgs e)
		{
			SetProjectChange();
		}

		/// <summary>
		/// Handles the DeviceID check box, as wired in InitializeComponent.
		/// </summary>
		private void checkBox2_CheckedChanged(object sender, EventArgs e)
		{
			SetProjectChange();
		}

		[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity", Justification = "Complexity acceptable")]
		private void SetProjectChange()
		{
				// Do not set project change during reloading
				if(_bReloadActive) return;
				// The returned connector is discarded; only the call with true as the second
				// argument, in the same form Save uses, is wanted here.
				ConnectorEditorFrame.GetConnector(ConnectorId, true);
		}


        private void _ehParameterChanged(object sender, ParameterChangedEventArgs e)
        {
            // Only flags the page; the reload itself happens on the next Paint.
            _bReload = true;
        }
		private void EL6224SettingsPage_Paint(object sender, PaintEventArgs e)
		{
			// Resetting the flag before Reload lets a change raised during the reload schedule
			// another one.
			if(_bReload)
			{
				_bReload = false;
				this.Reload();
			}
		}
		#endregion

        #region Component Designer generated code

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(EL6224SettingsPage));
            this.groupBox1 = new ExpandableGroupBox();
            this.label2 = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            this._numCycleTime = new NumericUpDownWarning();
            this._ckbDeviceID = new System.Windows.Forms.CheckBox();
            this._ckbCheckVendor = new System.Windows.Forms.CheckBox();
            this.groupBox1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this._numCycleTime)).BeginInit();
            this.SuspendLayout();
            // 
            // groupBox1
            // 
            this.groupBox1.BackColor = System.Drawing.Color.Transparent;
            this.groupBox1.Controls.Add(this.label2);
            this.groupBox1.Controls.Add(this.label1);
            this.groupBox1.Controls.Add(this._numCycleTime);
            this.groupBox1.Controls.Add(this._ckbDeviceID);
            this.groupBox1.Controls.Add(this._ckbCheckVendor);
            this.groupBox1.ExpandedHeight = 99;
            resources.ApplyResources(this.groupBox1, "groupBox1");
            this.groupBox1.HeaderTooltip = null;
            this.groupBox1.Name = "groupBox1";
            // 
            // label2
            // 
            resources.ApplyResources(this.label2, "label2");
            this.label2.Name = "label2";
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // _numCycleTime
            // 
            this._numCycleTime.DecimalPlaces = 1;
            resources.ApplyResources(this._numCycleTime, "_numCycleTime");
            this._numCycleTime.Name = "_numCycleTime";
            this._numCycleTime.ValueChanged += new System.EventHandler(this._numCycleTime_ValueChanged);
            // 
            // _ckbDeviceID
            // 
            resources.ApplyResources(this._ckbDeviceID, "_ckbDeviceID");
            this._ckbDeviceID.Name = "_ckbDeviceID";
            this._ckbDeviceID.UseVisualStyleBackColor = true;
            this._ckbDeviceID.CheckedChanged += new System.EventHandler(this.checkBox2_CheckedChanged);
            // 
            // _ckbCheckVendor
            // 
            resources.ApplyResources(this._ckbCheckVendor, "_ckbCheckVendor");
            this._ckbCheckVendor.Name = "_ckbCheckVendor";
            this._ckbCheckVendor.UseVisualStyleBackColor = true;
            this._ckbCheckVendor.CheckedChanged += new System.EventHandler(this._ckbCheckVendor_CheckedChanged);
            // 
            // EL6224SettingsPage
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.groupBox1);
            this.Name = "EL6224SettingsPage";
            this.Paint += new System.Windows.Forms.PaintEventHandler(this.EL6224SettingsPage_Paint);
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this._numCycleTime)).EndInit();
            this.ResumeLayout(false);
        }

        #endregion
	}
}
