/*
 * Lets the user choose how often trace samples are taken (every Nth task cycle) and the trace
 * buffer size, either the computed recommendation or a manually entered override. The constructor
 * loads the current record values, computes the recommendation and validates, and attaches change
 * handlers unless this is a device trace. Each handler revalidates through CheckContentValid,
 * which records failing controls in m_errorCtrls and disables OK until that set is empty again.
 * Callers read EveryNCycles and RTSBufferSize after the dialog closes; RTSBufferSize throws while
 * an error is flagged.
 */
using System;
using System.Drawing;
using System.Collections.Generic;
using System.Globalization;
using System.Windows.Forms;
using System.ComponentModel;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.Trace.Configuration.Appearance;
using PELTELOR.ElreVia.TraceObject;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Utilities.Controls;

namespace PELTELOR.ElreVia.Trace.Configuration.Advanced
{
	[AssociatedOnlineHelpTopicAttribute("core.TraceEditor.Editor.chm::/trace_advanced_trace_settings.htm")]
	[AssociatedOnlineHelpTopicAttribute("elrevia.chm::/_cds_dlg_trace_advanced_settings.htm")]
	public class AdvancedSettingsDialog : Form
	{
		/// <summary>
		/// Allowed every-Nth-cycle values, added to the combo box in this order, so a combo index
		/// maps to a value by position: index 15 gives 20.
		/// </summary>
		private		static	uint[]				s_CycleSteps = new uint[]	{ 1, 2, 3     , 4, 5, 6, 7, 8, 9, 10, 11, 12, 13, 14, 15, 20, 100, 200,  500, 1000 };
		/// <summary>
		/// Controls currently flagged with a validation error; only the keys are read, and the
		/// count drives InError.
		/// </summary>
		private			Dictionary<Control, bool>		m_errorCtrls = new Dictionary<Control, bool>();
		private	readonly	bool					m_bTraceManager;
		private	readonly	uint					m_uiMaxVarSize;
		private	readonly	ITraceRecord				m_tr;
		/// <summary>
		/// Null when the task interval is unknown: the override is then forced on and locked, and
		/// no recommendation or durations are shown.
		/// </summary>
		private	readonly	ulong?					m_ulTaskIntervalMicros;
		private				int					m_refreshRateMillis;

		public AdvancedSettingsDialog(ulong? ulTaskIntervalMicros, ITraceRecord tr, ITraceSettings ts, bool bTraceManager, IMetaObject moTrace, bool bIsDeviceTrace, int refreshRateMillis)
		{
			m_bTraceManager = bTraceManager;
			// Feeds the recommendation and, without the trace manager, caps the override at 32767
			// divided by this value.
			m_uiMaxVarSize = Helper.GetMaxVarSize(moTrace, tr);
			m_tr = tr;
			m_ulTaskIntervalMicros = ulTaskIntervalMicros;
			m_refreshRateMillis = refreshRateMillis;
			InitializeComponent();

			foreach (uint uiCycleStep in s_CycleSteps)
			{
				m_cbEveryNth.Items.Add(uiCycleStep);
			}
			// A stored step that is not in the table falls back to index 0, that is, every cycle.
			m_cbEveryNth.SelectedIndex = (int) EveryNthToIndex(m_tr.uiEveryNCycles);

			ITraceSettings2 ts2 = ts as ITraceSettings2;
			// Override is on when the settings lack ITraceSettings2, when they request it, or when
			// no interval is known, since no recommendation can be computed then.
			bool bIsOverride = ts2 == null || ts2.bOverrideRTSBufferSize || (! m_ulTaskIntervalMicros.HasValue);
			m_cbOverride.Checked = bIsOverride;
			m_cbOverride.Enabled = m_ulTaskIntervalMicros.HasValue;
			m_tbRTSBufferRecommended.Enabled = m_ulTaskIntervalMicros.HasValue;
			// Must follow setting the checkbox, because it reads Checked to decide the box text
			// and read-only state.
			FillOverrideRTSBufferSize();

			if (bIsDeviceTrace)
			{
				// device traces don't send data during configuration, values are constants
				m_cbEveryNth.Enabled = false;
				m_tbRTSBufferRecommended.ReadOnly = true;
				m_cbOverride.Enabled = false;
				m_tbRTSBufferOverride.ReadOnly = true;
			}
			else
			{
				// Handlers are attached after the initial values are set, so setting SelectedIndex
				// and Checked above does not run them.
				m_cbEveryNth.SelectedIndexChanged += new EventHandler(EveryNthChanged);
				m_cbOverride.CheckedChanged += new EventHandler(OverrideChanged);
				m_tbRTSBufferOverride.TextChanged += new EventHandler(RTSBufferOverrideChanged);
			}
			// The recommendation is filled first, while no error is flagged yet; validation then
			// flags the override box if needed.
			MeasurementIntervalChanged();
			CheckContentValid();
		}

		public bool InError
		{
			get
			{
				return m_errorCtrls.Count > 0;
			}
		}

		public uint EveryNCycles
		{
			get
			{
				int idx = m_cbEveryNth.SelectedIndex;
				System.Diagnostics.Debug.Assert(idx != -1);
				// With nothing selected, index 0 is used, giving one cycle.
				return IndexToEveryNth((uint) (idx == -1 ? 0 : idx));
			}
		}

		public uint RTSBufferSize
		{
			get
			{
				// Callers must check InError first, otherwise parsing a flagged box would fail.
				if (HasError(m_tbRTSBufferRecommended) || HasError(m_tbRTSBufferOverride))
					throw new InvalidOperationException("AdvancedSettingsDialog");
				return OverrideRTSBufferSize ? OverRTSBufferSize : RecRTSBufferSize;
			}
		}

		private uint RecRTSBufferSize
		{
			get
			{
				System.Diagnostics.Debug.Assert(! HasError(m_tbRTSBufferRecommended));
				return uint.Parse(m_tbRTSBufferRecommended.Text, System.Globalization.NumberFormatInfo.InvariantInfo);
			}
		}

		private uint OverRTSBufferSize
		{
			get
			{
				System.Diagnostics.Debug.Assert(! HasError(m_tbRTSBufferOverride));
				return uint.Parse(m_tbRTSBufferOverride.Text, System.Globalization.NumberFormatInfo.InvariantInfo);
			}
		}

		public bool OverrideRTSBufferSize
		{
			get
			{
				return m_cbOverride.Checked;
			}
		}

		private void SetError(Control c, string stErrorMsg)
		{
			System.Diagnostics.Debug.Assert(! string.IsNullOrEmpty(stErrorMsg));
			m_errorProvider.SetError(c, stErrorMsg);
			m_errorProvider.SetIconAlignment(c, ErrorIconAlignment.MiddleLeft);
			m_errorCtrls[c] = true;
			m_btOK.Enabled = false;
		}

		private void ClearError(Control c)
		{
			m_errorProvider.SetError(c, "");
			// Remove returns true only for a flagged control, so OK is re-enabled only when the
			// last error goes away.
			if (m_errorCtrls.Remove(c))
			{
				m_btOK.Enabled = ! InError;
			}
		}

		private bool HasError(Control c)
		{
			return m_errorCtrls.ContainsKey(c);
		}

		private static uint EveryNthToIndex(uint uiEveryNth)
		{
			int	idx = Fun.FindFirstEqIdx(uiEveryNth, s_CycleSteps);
			return idx == -1 ? 0 : (uint) idx;
		}

		private static uint IndexToEveryNth(uint uiIndex)
		{
			// An out-of-range index yields 1.
			return uiIndex < s_CycleSteps.Length ? s_CycleSteps[uiIndex] : 1u;
		}

		private void FillOverrideRTSBufferSize()
		{
			m_tbRTSBufferOverride.ReadOnly = ! m_cbOverride.Checked;
			// Checking preloads the record's current buffer entries; unchecking empties the box.
			m_tbRTSBufferOverride.Text = m_cbOverride.Checked ? m_tr.uiBufferEntries.ToString(NumberFormatInfo.InvariantInfo) : "";
		}

		private void MeasurementIntervalChanged()
		{
			if (m_ulTaskIntervalMicros != null && (! InError))
			{
				// The refresh rate is converted to microseconds, e.g. 500 ms becomes 500000; the
				// recommendation is skipped while an error is flagged, leaving the old text.
				uint uiRecRTSBufferSize = ConfH.RecRTSBufferSize((ulong) m_ulTaskIntervalMicros, EveryNCycles, (((ulong) m_refreshRateMillis) * 1000), m_uiMaxVarSize, m_bTraceManager);
				m_tbRTSBufferRecommended.Text = uiRecRTSBufferSize.ToString(NumberFormatInfo.InvariantInfo);
			}
			UpdateBufferDurations();
		}

		private void UpdateBufferDurations()
		{
			// Durations need the interval and valid sizes; the override duration appears only when
			// override is checked.
			bool bShowLabels = m_ulTaskIntervalMicros != null && (! InError);
			m_lbTimeBetweenSamples.Visible = bShowLabels;
			m_lbRecDur.Visible = bShowLabels;
			m_lbOverDur.Visible = bShowLabels && m_cbOverride.Checked;
			if (bShowLabels)
			{
				// E.g. a 1000 µs task interval with every 5th cycle gives 5 ms between samples.
				double dMeasureIntervalTimeMillis = ((ulong) m_ulTaskIntervalMicros) * EveryNCycles / 1000d;
				m_lbTimeBetweenSamples.Text = MillisToStr(dMeasureIntervalTimeMillis);
				m_lbRecDur.Text = MillisToStr(GetDurationMillis(RecRTSBufferSize));
				if (m_cbOverride.Checked)
				{
					m_lbOverDur.Text = MillisToStr(GetDurationMillis(OverRTSBufferSize));
				}
				else
				{
					m_lbOverDur.Text = "";
				}
			}
			else
			{
				m_lbTimeBetweenSamples.Text = "";
				m_lbRecDur.Text = "";
				m_lbOverDur.Text = "";
			}
			// The form is sized to the widest label plus an 18 px margin; Cancel sits 18 px from
			// the right edge and OK 6 px left of Cancel.
			int iMaxWidth = Max(m_lbTimeBetweenSamples.Width, m_lbRecDur.Width, m_lbOverDur.Width);
			this.Width = m_lbTimeBetweenSamples.Location.X + iMaxWidth + 18;
			m_btCancel.Left = this.Width - 18 - m_btCancel.Width;
			m_btOK.Left = m_btCancel.Left - 6 - m_btOK.Width;
		}

		private static int Max(params int[] vs)
		{
			// With no arguments this returns int.MinValue.
			int iRet = int.MinValue;
			foreach (int i in vs) { iRet = Math.Max(i, iRet); }
			return iRet;
		}

		public static string MillisToStr(double dTMillis)
		{
			// Scales milliseconds by 1000 before formatting.
			return CnfH.TimeToStr(dTMillis * 1000, 1);
		}

		private double GetDurationMillis(uint uiNumSamples)
		{
			System.Diagnostics.Debug.Assert(! InError && (m_ulTaskIntervalMicros != null));
			// ConfH returns microseconds; dividing by 1000 gives milliseconds.
			return ConfH.BufferDurationMicros(uiNumSamples, EveryNCycles, (ulong) m_ulTaskIntervalMicros) / 1000d;
		}

		private void RefreshRateChanged(object sender, EventArgs e)
		{
			if (CheckContentValid())
			{
				MeasurementIntervalChanged();
			}
		}

		private void TraceBufferSamplesChanged(object sender, EventArgs e)
		{
			if (CheckContentValid())
			{
				UpdateBufferDurations();
			}
		}

		private void EveryNthChanged(object sender, EventArgs e)
		{
			// Recomputes even when validation fails; MeasurementIntervalChanged itself skips the
			// recommendation while InError.
			CheckContentValid();
			MeasurementIntervalChanged();
		}

		private void OverrideChanged(object sender, EventArgs e)
		{
			// Setting the override text raises TextChanged only when the text differs, so the
			// content is also revalidated here.
			FillOverrideRTSBufferSize();
			CheckContentValid();
			UpdateBufferDurations();
		}


		private void RTSBufferOverrideChanged(object sender, EventArgs e)
		{
			if (CheckContentValid())
			{
				UpdateBufferDurations();
			}
		}

		private bool CheckContentValid()
		{
			return CheckRTSBufferSize();
		}

		private bool CheckRTSBufferSize()
		{
			if (m_cbOverride.Checked)
			{
				uint	uiBufferSizeMin	= 10;
				// The override must lie between 10 and no upper limit with the trace manager,
				// otherwise 32767 / max var size, e.g. 4095 for a size of 8.
				uint	uiBufferSizeMax	=  m_bTraceManager ? uint.MaxValue : (uint) (32767 / m_uiMaxVarSize);
				uint	uiNewBufferSize	= 0;
				// Surrounding whitespace is ignored.
				if (! ConfH.ParseUInt(m_tbRTSBufferOverride.Text.Trim(), out uiNewBufferSize))
				{
					SetError(m_tbRTSBufferOverride, Strings.InvalidBufferSizeSyntax);
					return false;
				}
				else if (uiNewBufferSize < uiBufferSizeMin || uiNewBufferSize > uiBufferSizeMax)
				{
					string stMsg = string.Format(Strings.InvalidBufferSizeRange_2, uiBufferSizeMin, uiBufferSizeMax);
					SetError(m_tbRTSBufferOverride, stMsg);
					return false;
				}
				else if (m_ulTaskIntervalMicros != null)
				{
					// With a known interval, the size must also reach ConfH's minimum for the
					// interval, step and refresh rate in microseconds.
					uint uiMinBufferSizeForTriggerInPlay = ConfH.MinBufferSize((ulong) m_ulTaskIntervalMicros, EveryNCycles, (((ulong) m_refreshRateMillis) * 1000));
					if (uiNewBufferSize < uiMinBufferSizeForTriggerInPlay)
					{
						string stMsg = string.Format(Strings.TraceBufferTooSmall_1, uiMinBufferSizeForTriggerInPlay);
						SetError(m_tbRTSBufferOverride, stMsg);
						return false;
					}
				}
			}
			// Also reached when override is unchecked, which clears any earlier error on the
			// override box.
			ClearError(m_tbRTSBufferOverride);
			return true;
		}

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

		#region Windows Designer generated code

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AdvancedSettingsDialog));
			this.m_btCancel = new System.Windows.Forms.Button();
			this.m_btOK = new System.Windows.Forms.Button();
			this.m_tbRTSBufferRecommended = new System.Windows.Forms.TextBox();
			this.m_lbRTSBufferSizeRecommended = new System.Windows.Forms.Label();
			this.m_cbOverride = new System.Windows.Forms.CheckBox();
			this.m_tbRTSBufferOverride = new System.Windows.Forms.TextBox();
			this.m_tt = new System.Windows.Forms.ToolTip(this.components);
			this.m_errorProvider = new System.Windows.Forms.ErrorProvider(this.components);
			this.m_lbEveryNth = new System.Windows.Forms.Label();
			this.m_cbEveryNth = new System.Windows.Forms.ComboBox();
			this.m_lbRecDur = new System.Windows.Forms.Label();
			this.m_lbOverDur = new System.Windows.Forms.Label();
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
			// 
			// m_tbRTSBufferRecommended
			// 
			resources.ApplyResources(this.m_tbRTSBufferRecommended, "m_tbRTSBufferRecommended");
			this.m_tbRTSBufferRecommended.Name = "m_tbRTSBufferRecommended";
			this.m_tbRTSBufferRecommended.ReadOnly = true;
			this.m_tt.SetToolTip(this.m_tbRTSBufferRecommended, resources.GetString("m_tbRTSBufferRecommended.ToolTip"));
			// 
			// m_lbRTSBufferSizeRecommended
			// 
			resources.ApplyResources(this.m_lbRTSBufferSizeRecommended, "m_lbRTSBufferSizeRecommended");
			this.m_lbRTSBufferSizeRecommended.Name = "m_lbRTSBufferSizeRecommended";
			// 
			// m_cbOverride
			// 
			resources.ApplyResources(this.m_cbOverride, "m_cbOverride");
			this.m_cbOverride.Name = "m_cbOverride";
			this.m_tt.SetToolTip(this.m_cbOverride, resources.GetString("m_cbOverride.ToolTip"));
			this.m_cbOverride.UseVisualStyleBackColor = true;
			// 
			// m_tbRTSBufferOverride
			// 
			resources.ApplyResources(this.m_tbRTSBufferOverride, "m_tbRTSBufferOverride");
			this.m_tbRTSBufferOverride.Name = "m_tbRTSBufferOverride";
			this.m_tbRTSBufferOverride.ReadOnly = true;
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
			// m_cbEveryNth
			// 
			this.m_cbEveryNth.DisplayMember = "1";
			this.m_cbEveryNth.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			resources.ApplyResources(this.m_cbEveryNth, "m_cbEveryNth");
			this.m_cbEveryNth.Name = "m_cbEveryNth";
			this.m_cbEveryNth.ValueMember = "1";
			// 
			// m_lbRecDur
			// 
			resources.ApplyResources(this.m_lbRecDur, "m_lbRecDur");
			this.m_lbRecDur.Name = "m_lbRecDur";
			// 
			// m_lbOverDur
			// 
			resources.ApplyResources(this.m_lbOverDur, "m_lbOverDur");
			this.m_lbOverDur.Name = "m_lbOverDur";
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
			this.Controls.Add(this.m_lbOverDur);
			this.Controls.Add(this.m_lbRecDur);
			this.Controls.Add(this.m_lbEveryNth);
			this.Controls.Add(this.m_cbEveryNth);
			this.Controls.Add(this.m_tbRTSBufferOverride);
			this.Controls.Add(this.m_cbOverride);
			this.Controls.Add(this.m_tbRTSBufferRecommended);
			this.Controls.Add(this.m_lbRTSBufferSizeRecommended);
			this.Controls.Add(this.m_btCancel);
			this.Controls.Add(this.m_btOK);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "AdvancedSettingsDialog";
			this.ShowInTaskbar = false;
			((System.ComponentModel.ISupportInitialize)(this.m_errorProvider)).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();

		}

		#endregion

		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.Button m_btCancel;
		private System.Windows.Forms.Button m_btOK;
		private System.Windows.Forms.TextBox m_tbRTSBufferRecommended;
		private System.Windows.Forms.Label m_lbRTSBufferSizeRecommended;
		private System.Windows.Forms.CheckBox m_cbOverride;
		private System.Windows.Forms.TextBox m_tbRTSBufferOverride;
		private System.Windows.Forms.ToolTip m_tt;
		private System.Windows.Forms.ErrorProvider m_errorProvider;
		private System.Windows.Forms.Label m_lbEveryNth;
		private System.Windows.Forms.ComboBox m_cbEveryNth;
		private System.Windows.Forms.Label m_lbOverDur;
		private System.Windows.Forms.Label m_lbRecDur;
		private System.Windows.Forms.Label m_lbTimeBetweenSamples;
	}
}
