/*
 * Shows and edits the advanced trend recording settings as the view half of a view and controller
 * pair. The constructor creates an AdvancedSettingsDialogController and hands it this form. User
 * edits in the combo box and text box are sent to it as view-listener calls. The controller pushes
 * values, the time between samples and errors back through the Show methods. The OK button asks it
 * to save.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.VisualElem.Trace.Common;

namespace PELTELOR.ElreVia.VisualElem.Trend.Advanced {

	[AssociatedOnlineHelpTopic("elrevia.chm::/_cds_dlg_trend_recording_advanced_settings.htm")]
	internal sealed class AdvancedSettingsDialog : Form, IAdvancedSettingsDialogModelListener {

		private IAdvancedSettingsDialogViewListener _advancedSettingsDialogViewListener;
		private Label m_lbTimeBetweenSamples;
		private Button m_btCancel;
		private Button m_btOK;
		private IntegerTextBox m_tbAdditionalMilliseconds;
		private Label m_lbAdditionalMilliseconds;
		private ToolTip m_tt;
		private ErrorProvider m_errorProvider;
		private Label m_lbEveryNth;
		private EditableIntegerComboBox m_cmbEveryNth;
		private Label m_lbMilliseconds;
		/// <summary>
		/// Set while a Show method writes into a control, so the change handlers can tell
		/// controller updates from user edits and don't echo values back to the controller.
		/// </summary>
		private bool _bFromController = false;
		private IContainer components = null;
		private Dictionary<Control, bool> m_errorCtrls = new Dictionary<Control, bool>();

		protected override void Dispose(bool disposing) {
			if (disposing && (components != null)) {
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent() {
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AdvancedSettingsDialog));
			this.m_btCancel = new System.Windows.Forms.Button();
			this.m_btOK = new System.Windows.Forms.Button();
			this.m_tbAdditionalMilliseconds = new PELTELOR.ElreVia.VisualElem.Trace.Common.IntegerTextBox();
			this.m_lbAdditionalMilliseconds = new System.Windows.Forms.Label();
			this.m_tt = new System.Windows.Forms.ToolTip(this.components);
			this.m_errorProvider = new System.Windows.Forms.ErrorProvider(this.components);
			this.m_lbEveryNth = new System.Windows.Forms.Label();
			this.m_cmbEveryNth = new PELTELOR.ElreVia.VisualElem.Trend.Advanced.EditableIntegerComboBox();
			this.m_lbMilliseconds = new System.Windows.Forms.Label();
			this.m_lbTimeBetweenSamples = new System.Windows.Forms.Label();
			((System.ComponentModel.ISupportInitialize)(this.m_errorProvider)).BeginInit();
			this.SuspendLayout();
			// 
			// m_btCancel
			// 
			resources.ApplyResources(this.m_btCancel, "m_btCancel");
			this.m_btCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.m_btCancel.Name = "m_btCancel";
			// 
			// m_btOK
			// 
			resources.ApplyResources(this.m_btOK, "m_btOK");
			this.m_btOK.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.m_btOK.Name = "m_btOK";
			this.m_btOK.Click += new System.EventHandler(this.m_btOK_Click);
			// 
			// m_tbAdditionalMilliseconds
			// 
			this.m_tbAdditionalMilliseconds.AllowNegativeValues = false;
			resources.ApplyResources(this.m_tbAdditionalMilliseconds, "m_tbAdditionalMilliseconds");
			this.m_tbAdditionalMilliseconds.Name = "m_tbAdditionalMilliseconds";
			this.m_tt.SetToolTip(this.m_tbAdditionalMilliseconds, resources.GetString("m_tbAdditionalMilliseconds.ToolTip"));
			this.m_tbAdditionalMilliseconds.TextChanged += new System.EventHandler(this.m_tbAdditionalMilliseconds_TextChanged);
			// 
			// m_lbAdditionalMilliseconds
			// 
			resources.ApplyResources(this.m_lbAdditionalMilliseconds, "m_lbAdditionalMilliseconds");
			this.m_lbAdditionalMilliseconds.Name = "m_lbAdditionalMilliseconds";
			// 
			// m_errorProvider
			// 
			this.m_errorProvider.ContainerControl = this;
			// 
			// m_lbEveryNth
			// 
			resources.ApplyResources(this.m_lbEveryNth, "m_lbEveryNth");
			this.m_lbEveryNth.Name = "m_lbEveryNth";
			// 
			// m_cmbEveryNth
			// 
			resources.ApplyResources(this.m_cmbEveryNth, "m_cmbEveryNth");
			this.m_cmbEveryNth.DisplayMember = "1";
			this.m_cmbEveryNth.Name = "m_cmbEveryNth";
			this.m_cmbEveryNth.ValueMember = "1";
			this.m_cmbEveryNth.SelectedIndexChanged += new System.EventHandler(this.m_cmbEveryNth_SelectedIndexChanged);
			this.m_cmbEveryNth.TextChanged += new System.EventHandler(this.m_cmbEveryNth_TextChanged);
			// 
			// m_lbMilliseconds
			// 
			resources.ApplyResources(this.m_lbMilliseconds, "m_lbMilliseconds");
			this.m_lbMilliseconds.Name = "m_lbMilliseconds";
			// 
			// m_lbTimeBetweenSamples
			// 
			resources.ApplyResources(this.m_lbTimeBetweenSamples, "m_lbTimeBetweenSamples");
			this.m_lbTimeBetweenSamples.Name = "m_lbTimeBetweenSamples";
			// 
			// AdvancedSettingsDialog
			// 
			this.AcceptButton = this.m_btOK;
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.CancelButton = this.m_btCancel;
			this.Controls.Add(this.m_lbTimeBetweenSamples);
			this.Controls.Add(this.m_lbMilliseconds);
			this.Controls.Add(this.m_lbEveryNth);
			this.Controls.Add(this.m_cmbEveryNth);
			this.Controls.Add(this.m_tbAdditionalMilliseconds);
			this.Controls.Add(this.m_lbAdditionalMilliseconds);
			this.Controls.Add(this.m_btCancel);
			this.Controls.Add(this.m_btOK);
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "AdvancedSettingsDialog";
			this.ShowInTaskbar = false;
			((System.ComponentModel.ISupportInitialize)(this.m_errorProvider)).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();

		}
		#endregion

		public AdvancedSettingsDialog(ulong? ulTaskCycleTimeMicros, ITraceMgrPacket traceMgrPacket) {
			// Must run first so the controls exist before the controller's Initialize can fill
			// them through the Show methods.
			InitializeComponent();
			this._advancedSettingsDialogViewListener = new AdvancedSettingsDialogController(this, ulTaskCycleTimeMicros, traceMgrPacket);
			this._advancedSettingsDialogViewListener.Initialize();
		}

		/// <summary>
		/// Replaces the combo list with the given steps, stored as uint items; the
		/// SelectedIndexChanged handler relies on this when it casts SelectedItem to uint.
		/// </summary>
		public void ShowCycleSteps(uint[] uiCycleSteps) {
			this._bFromController = true;
			try {
				this.m_cmbEveryNth.Items.Clear();
				foreach (uint uiCycleStep in uiCycleSteps) {
					this.m_cmbEveryNth.Items.Add(uiCycleStep);
				}
			}
			finally {
				this._bFromController = false;
			}
		}

		public void ShowCycleStep(uint uiCycleStep) {
			this._bFromController = true;
			try {
				bool bFound = false;
				int iIndex = 0;
				// Linear search for the step among the list items. A match selects that entry;
				// otherwise the value is written as free text. For example, step 7 with items {1,
				// 2, 5} shows "7" in the edit box.
				while (!bFound && iIndex < this.m_cmbEveryNth.Items.Count) {
					uint uiOld = (uint)this.m_cmbEveryNth.Items[iIndex];
					if (uiOld == uiCycleStep) {
						bFound = true;
					} else {
						iIndex++;
					}
				}
				if (bFound) {
					this.m_cmbEveryNth.SelectedIndex = iIndex;
				} else {
					this.m_cmbEveryNth.Text = uiCycleStep.ToString();
				}
			}
			finally {
				this._bFromController = false;
			}
		}

		public void ShowAdditionalRuntimeBufferForNMilliseconds(uint uiMilliseconds) {
			this._bFromController = true;
			try {
				this.m_tbAdditionalMilliseconds.Text = uiMilliseconds.ToString();
			}
			finally {
				this._bFromController = false;
			}
		}

		public void ShowTimeBetweenSamples(string stTime) {
			this.m_lbTimeBetweenSamples.Text = stTime;
		}

		/// <summary>
		/// Only these two editor positions set an error, with the icon placed left of the control;
		/// any other position leaves the error provider untouched.
		/// </summary>
		public void ShowError(EditorPosition editorPosition, string stErrorMsg) {
			switch (editorPosition) {
				case EditorPosition.AdditionalRuntimeBufferForNMilliseconds:
					this.m_errorProvider.SetError(this.m_tbAdditionalMilliseconds, stErrorMsg);
					this.m_errorProvider.SetIconAlignment(this.m_tbAdditionalMilliseconds, ErrorIconAlignment.MiddleLeft);
					break;
				case EditorPosition.EveryNCycles:
					this.m_errorProvider.SetError(this.m_cmbEveryNth, stErrorMsg);
					this.m_errorProvider.SetIconAlignment(this.m_cmbEveryNth, ErrorIconAlignment.MiddleLeft);
					break;
			}
		}

		private void m_cmbEveryNth_SelectedIndexChanged(object sender, System.EventArgs e) {
			if (!this._bFromController) {
				this._advancedSettingsDialogViewListener.CycleStepChanged((uint)this.m_cmbEveryNth.SelectedItem);
			}
		}

		private void m_cmbEveryNth_TextChanged(object sender, System.EventArgs e) {
			if (!this._bFromController) {
				ulong ulValue = 0;
				// Text that does not parse as an unsigned 64-bit number, such as an empty box or
				// "-3", is not reported, so the controller keeps its last value.
				if (UInt64.TryParse(this.m_cmbEveryNth.Text, out ulValue)) {
					this._advancedSettingsDialogViewListener.CycleStepChanged(ulValue);
				}
			}
		}

		private void m_btOK_Click(object sender, System.EventArgs e) {
			// Runs in the Click handler, before the form closes with the button's DialogResult.OK.
			this._advancedSettingsDialogViewListener.SaveChanges();
		}

		private void m_tbAdditionalMilliseconds_TextChanged(object sender, System.EventArgs e) {
			if (!this._bFromController) {
				// The raw text goes to the controller, which parses it and may answer through
				// ShowError.
				this._advancedSettingsDialogViewListener.AdditionalRuntimeBufferForNMillisecondsChanged(this.m_tbAdditionalMilliseconds.Text);
			}
		}

	}
}
