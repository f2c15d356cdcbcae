/*
 * Lets a user view and edit the scale, grid, description, font and tick-mark options of one or
 * more axis settings objects at once. Init stores the objects and FillControl loads the controls
 * from the first one while m_bInInit is set, so the change handlers do not write loaded values
 * back. After that, each handler copies the edited value to every object and raises ConfigChanged.
 * Numeric text is validated by the Check methods, which show errors through the error provider and
 * raise ErrorSet and ErrorCleared as the set of faulty controls becomes non-empty or empty.
 * IsTimeAxis must be set before Init, because FillControl, parsing and formatting all read it.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;
using System.Globalization;

using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.TraceObject;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.Trace
{
	public class AxisSettingsCtrl : UserControl
	{
		/// <summary>
		/// All objects edited together; the first one supplies the displayed values and decides
		/// mode-dependent behaviour.
		/// </summary>
		private IEnumerable<IAxisSettings2> m_acs = null;
		/// <summary>
		/// Starts true so that events raised by InitializeComponent and before Init are ignored,
		/// while m_acs is still null.
		/// </summary>
		private bool m_bInInit = true;
		/// <summary>
		/// Chooses the long time format in ValueToStr and is passed to the duration parser.
		/// </summary>
		private bool m_bMicroSeconds = false;
		private bool m_bIsTimeAxis = false;
		/// <summary>
		/// Controls currently showing an error; ErrorSet and ErrorCleared are driven by this list
		/// changing between empty and non-empty.
		/// </summary>
		private List<Control> m_errorCtrls = new List<Control>();

		public AxisSettingsCtrl()
		{
			InitializeComponent();
		}

		/// <summary>
		/// Throws on a null or empty sequence, because every later read takes its first element.
		/// </summary>
		public void Init(IEnumerable<IAxisSettings2> acs, bool bMicroSeconds)
		{
			if (acs == null)
				throw new ArgumentNullException("acs");
			if (Fun.IsEmpty(acs))
				throw new ArgumentException("acs is empty");
			m_acs = acs;
			m_bMicroSeconds = bMicroSeconds;
			FillControl();
		}

		public bool IsTimeAxis
		{
			get { return m_bIsTimeAxis; }
			set { m_bIsTimeAxis = value; }
		}

		/// <summary>
		/// A time axis hides the description controls; any other axis hides the length mode and
		/// moves the fixed radio button into its place. UpdateControlStates runs while m_bInInit is
		/// still true, so loaded values that are invalid are flagged but not written back.
		/// </summary>
		private void FillControl()
		{
			m_bInInit = true;
			IAxisSettings2 as1 = Fun.First<IAxisSettings2>(m_acs);
			if (IsTimeAxis)
			{
				m_cbDesc.Visible = false;
				m_tbDesc.Visible = false;
			}
			else
			{
				m_rbFixedLength.Visible = false;
				m_rbFixed.Location = m_rbFixedLength.Location;
				m_tbLength.Visible = false;
				m_lbLength.Visible = false;
			}
			// Any mode other than Auto or Length is shown as fixed min/max.
			if (as1.Mode == EAxisScaleMode.Auto)
				m_rbAuto.Checked = true;
			else if (as1.Mode == EAxisScaleMode.Length)
				m_rbFixedLength.Checked = true;
			else
			{
				m_rbFixed.Checked = true;
			}
			m_tbMin.Text = ValueToStr(as1.MinVal);
			m_tbMax.Text = ValueToStr(as1.MaxVal);
			m_tbLength.Text = ValueToStr(as1.Range);
			m_cbDesc.Checked = as1.DrawDescription;
			m_tbDesc.Text = as1.Description;
			m_cbGrid.Checked = as1.DrawGrid;
			m_colorPickerGrid.Color = as1.GridColor;
			m_cbFixedSpacing.Checked = as1.TickMarkFixedSpacing;
			m_tbTickMarkDistance.Text = ValueToStr(as1.TickMarkFixedDistance);
			// Formatted with the invariant culture to match the invariant parse in
			// CheckTickMarkSubdivisions.
			m_tbTickMarkSubdivisions.Text = as1.TickMarkFixedSubdivisions.ToString(NumberFormatInfo.InvariantInfo);
			UpdateControlStates();
			m_bInInit = false;
		}

		/// <summary>
		/// Enables the boxes used by the first object's mode and clears errors on the disabled
		/// ones, so a hidden invalid entry cannot keep ErrorSet active. It then revalidates the
		/// enabled boxes. Tick-mark fields are enabled only outside Auto and when fixed spacing is
		/// checked.
		/// </summary>
		private void UpdateControlStates()
		{
			IAxisSettings as1 = Fun.First<IAxisSettings2>(m_acs);
			if (as1.Mode == EAxisScaleMode.Auto)
			{
				m_tbMin.Enabled = false;
				m_tbMax.Enabled = false;
				m_tbLength.Enabled = false;
				ClearError(m_tbMin);
				ClearError(m_tbMax);
				ClearError(m_tbLength);
			}
			else if (as1.Mode == EAxisScaleMode.Length)
			{
				m_tbMin.Enabled = false;
				m_tbMax.Enabled = false;
				m_tbLength.Enabled = true;
				ClearError(m_tbMin);
				ClearError(m_tbMax);
				double d;
				CheckLength(out d);
			}
			else
			{
				m_tbMin.Enabled = true;
				m_tbMax.Enabled = true;
				m_tbLength.Enabled = false;
				ClearError(m_tbLength);
				double dMin, dMax;
				// Passing true puts a min-not-less-than-max error on the minimum box.
				CheckMinMax(true, out dMin, out dMax);
			}

			m_cbFixedSpacing.Enabled = as1.Mode != EAxisScaleMode.Auto;
			m_tbTickMarkDistance.Enabled = as1.Mode != EAxisScaleMode.Auto && m_cbFixedSpacing.Checked;
			m_tbTickMarkSubdivisions.Enabled = as1.Mode != EAxisScaleMode.Auto && m_cbFixedSpacing.Checked;
		}

		public event EventHandler ConfigChanged;
		public event EventHandler ErrorSet;
		public event EventHandler ErrorCleared;

		/// <summary>
		/// Unchecking the previous radio button also fires CheckedChanged, so only the button that
		/// becomes checked acts. The mode is stored before UpdateControlStates, which reads it back
		/// from the settings.
		/// </summary>
		private void m_rbAuto_CheckedChanged(object sender, EventArgs e)
		{
			if (!m_bInInit && m_rbAuto.Checked)
			{
				foreach (IAxisSettings2 acs in m_acs)
				{
					acs.Mode = EAxisScaleMode.Auto;
				}
				UpdateControlStates();
				ValueChanged();
			}
		}

		private void m_rbFixedLength_CheckedChanged(object sender, EventArgs e)
		{
			if (!m_bInInit && m_rbFixedLength.Checked)
			{
				foreach (IAxisSettings2 acs in m_acs)
				{
					acs.Mode = EAxisScaleMode.Length;
				}
				UpdateControlStates();
				ValueChanged();
			}
		}

		private void m_rbFixed_CheckedChanged(object sender, EventArgs e)
		{
			if (!m_bInInit && m_rbFixed.Checked)
			{
				foreach (IAxisSettings2 acs in m_acs)
				{
					acs.Mode = EAxisScaleMode.FixedMinMax;
				}
				UpdateControlStates();
				ValueChanged();
			}
		}

		private void m_tbMin_TextChanged(object sender, EventArgs e)
		{
			MinmaxChanged(true);
		}

		private void m_tbMax_TextChanged(object sender, EventArgs e)
		{
			MinmaxChanged(false);
		}

		/// <summary>
		/// bMin only chooses which box receives an ordering error. Both bounds are written
		/// together, and only when both parse and min is less than max; otherwise the settings keep
		/// their last valid pair.
		/// </summary>
		private void MinmaxChanged(bool bMin)
		{
			double dMin, dMax;
			if (!m_bInInit && CheckMinMax(bMin, out dMin, out dMax))
			{
				double nd;
				foreach (IAxisSettings2 acs in m_acs)
				{
					acs.MinVal = dMin;
					acs.MaxVal = dMax;
				}
				// GetRange reads the settings just written, so the new range is in effect here.
				// The result is ignored: this only flags a tick distance that no longer fits,
				// without changing it.
				CheckTickMarkDistance(out nd);
				ValueChanged();
			}
		}

		private void m_tbLength_TextChanged(object sender, EventArgs e)
		{
			double d;
			if (!m_bInInit && CheckLength(out d))
			{
				double nd;
				foreach (IAxisSettings2 acs in m_acs)
				{
					acs.Range = d;
				}
				// Rechecked for the same reason as in MinmaxChanged, now against the new length.
				CheckTickMarkDistance(out nd);
				ValueChanged();
			}
		}

		private void m_cbGrid_CheckedChanged(object sender, EventArgs e)
		{
			if (!m_bInInit)
			{
				foreach (IAxisSettings2 acs in m_acs)
				{
					acs.DrawGrid = m_cbGrid.Checked;
				}
				ValueChanged();
			}
		}

		private void m_colorPickerGrid_SelectedColorChanged(object sender, EventArgs e)
		{
			if (!m_bInInit)
			{
				foreach (IAxisSettings2 acs in m_acs)
				{
					acs.GridColor = m_colorPickerGrid.Color;
				}
				ValueChanged();
			}
		}

		private void m_cbDesc_CheckedChanged(object sender, EventArgs e)
		{
			if (!m_bInInit)
			{
				foreach (IAxisSettings2 acs in m_acs)
				{
					acs.DrawDescription = m_cbDesc.Checked;
				}
				ValueChanged();
			}
		}

		private void m_tbDesc_TextChanged(object sender, EventArgs e)
		{
			if (!m_bInInit)
			{
				foreach (IAxisSettings2 acs in m_acs)
				{
					acs.Description = m_tbDesc.Text;
				}
				ValueChanged();
			}
		}

		/// <summary>
		/// The dialog starts from the first object's font and colour. On OK the choice is copied to
		/// every object; on cancel nothing changes and no event is raised.
		/// </summary>
		private void m_btFont_Click(object sender, EventArgs e)
		{
			using (FontDialog fontDialog = new FontDialog())
			{
				IAxisSettings fc1 = Fun.First<IAxisSettings2>(m_acs);
				fontDialog.Font = CreateFont(fc1.Font);
				fontDialog.Color = fc1.Color;
				if (fontDialog.ShowDialog(this) == DialogResult.OK)
				{
					foreach (IAxisSettings2 acs in m_acs)
					{
						Configuration.Appearance.CnfH.Font2Desc(acs.Font, fontDialog.Font);
						acs.Color = fontDialog.Color;
					}
					ValueChanged();
				}
			}
		}

		private Font CreateFont(IFontDesc fd)
		{
			return new Font(fd.Name, fd.Size, Configuration.Appearance.CnfH.GetStyleFlags(fd));
		}

		/// <summary>
		/// Unchecking makes both tick checks return true and clear their errors; checking
		/// revalidates the current text against the range.
		/// </summary>
		private void m_cbFixedSpacing_CheckedChanged(object sender, EventArgs e)
		{
			if (!m_bInInit)
			{
				double d;
				int i;
				foreach (IAxisSettings2 acs in m_acs)
				{
					acs.TickMarkFixedSpacing = m_cbFixedSpacing.Checked;
				}
				UpdateControlStates();
				CheckTickMarkDistance(out d);
				CheckTickMarkSubdivisions(out i);
				ValueChanged();
			}
		}

		private void m_tbTickMarkDistance_TextChanged(object sender, EventArgs e)
		{
			double d;
			if (!m_bInInit && CheckTickMarkDistance(out d))
			{
				foreach (IAxisSettings2 acs in m_acs)
				{
					acs.TickMarkFixedDistance = d;
				}
				ValueChanged();
			}
		}

		private void m_tbTickMarkSubdivisions_TextChanged(object sender, EventArgs e)
		{
			int i;
			if (!m_bInInit && CheckTickMarkSubdivisions(out i))
			{
				foreach (IAxisSettings2 acs in m_acs)
				{
					acs.TickMarkFixedSubdivisions = i;
				}
				ValueChanged();
			}
		}

		/// <summary>
		/// Both boxes are parsed whatever bMin is, and a format error goes on the box that failed.
		/// Example: min "5" and max "5" parse, but 5 &gt;= 5 sets the ordering error. Success
		/// clears errors on both boxes.
		/// </summary>
		private bool CheckMinMax(bool bMin, out double dMin, out double dMax)
		{
			dMin = 0;
			dMax = 0;
			Control cTextBox = bMin ? m_tbMin : m_tbMax;
			if (!ParseAxisVal(m_tbMin.Text, out dMin))
			{
				SetError(m_tbMin, Strings.ErrInvalidFormat);
				return false;
			}
			if (!ParseAxisVal(m_tbMax.Text, out dMax))
			{
				SetError(m_tbMax, Strings.ErrInvalidFormat);
				return false;
			}
			if (dMin >= dMax)
			{
				SetError(cTextBox, Strings.ErrMinNotLessThanMax);
				return false;
			}
			ClearError(m_tbMin);
			ClearError(m_tbMax);
			return true;
		}

		/// <summary>
		/// The length must parse and be strictly positive; zero is rejected.
		/// </summary>
		private bool CheckLength(out double d)
		{
			if (!ParseAxisVal(m_tbLength.Text, out d))
			{
				SetError(m_tbLength, Strings.ErrInvalidFormat);
				return false;
			}
			if (d <= 0)
			{
				SetError(m_tbLength, Strings.ErrLengthNotPositive);
				return false;
			}
			ClearError(m_tbLength);
			return true;
		}

		/// <summary>
		/// The ratio of range to distance must lie in (1, 20]. Example: with range 100, distance 4
		/// gives 25 (too small), 5 gives 20 (accepted) and 100 gives 1 (too large). In Auto mode
		/// the range is 0, so the ratio 0 fails the too-large test.
		/// </summary>
		private bool CheckTickMarkDistance(out double d)
		{
			double dRange = GetRange();
			d = 0;
			if (!m_cbFixedSpacing.Checked)
			{
				ClearError(m_tbTickMarkDistance);
				return true;
			}
			if (!ParseAxisVal(m_tbTickMarkDistance.Text, out d))
			{
				SetError(m_tbTickMarkDistance, Strings.ErrInvalidFormat);
				return false;
			}
			if (d <= 0)
			{
				SetError(m_tbTickMarkDistance, Strings.ErrTickMarkDistanceNotPositive);
				return false;
			}
			if (dRange / d > 20)
			{
				SetError(m_tbTickMarkDistance, Strings.ErrTickMarkDistanceTooSmall);
				return false;
			}
			if (dRange / d <= 1)
			{
				SetError(m_tbTickMarkDistance, Strings.ErrTickMarkDistanceTooLarge);
				return false;
			}
			ClearError(m_tbTickMarkDistance);
			return true;
		}

		/// <summary>
		/// Accepts an invariant-culture integer from 1 to 10.
		/// </summary>
		private bool CheckTickMarkSubdivisions(out int i)
		{
			i = 0;
			if (!m_cbFixedSpacing.Checked)
			{
				ClearError(m_tbTickMarkSubdivisions);
				return true;
			}
			if (!Int32.TryParse(m_tbTickMarkSubdivisions.Text, NumberStyles.Integer, NumberFormatInfo.InvariantInfo, out i))
			{
				SetError(m_tbTickMarkSubdivisions, Strings.ErrInvalidFormat);
				return false;
			}
			if (i <= 0)
			{
				SetError(m_tbTickMarkSubdivisions, Strings.ErrTickMarkSubdivisionsNotPositive);
				return false;
			}
			if (i > 10)
			{
				SetError(m_tbTickMarkSubdivisions, Strings.ErrTickMarkSubdivisionsTooMany);
				return false;
			}
			ClearError(m_tbTickMarkSubdivisions);
			return true;
		}

		/// <summary>
		/// Uses the first object's stored values, not the text boxes, so callers must write new
		/// bounds to the settings before calling it.
		/// </summary>
		private double GetRange()
		{
			IAxisSettings iacs = Fun.First<IAxisSettings2>(m_acs);
			switch (iacs.Mode)
			{
				case EAxisScaleMode.Auto:
					return 0;

				case EAxisScaleMode.FixedMinMax:
					return iacs.MaxVal - iacs.MinVal;

				case EAxisScaleMode.Length:
					return iacs.Range;

				default:
					Debug.Fail("Internal error");
					return 0;
			}
		}

		/// <summary>
		/// ErrorSet fires only on the change from no errors to some. A control that already has an
		/// error only has its message replaced and is not added twice.
		/// </summary>
		private void SetError(Control c, string stErrorMsg)
		{
			m_errorProvider.SetError(c, stErrorMsg);
			bool bWasError = m_errorCtrls.Count > 0;
			if (!m_errorCtrls.Contains(c))
				m_errorCtrls.Add(c);
			if (!bWasError && ErrorSet != null)
				ErrorSet(this, new EventArgs());
		}

		/// <summary>
		/// ErrorCleared fires only when this removal empties the list; clearing a control that has
		/// no error raises nothing.
		/// </summary>
		private void ClearError(Control c)
		{
			bool bWasError = m_errorCtrls.Count > 0;
			m_errorProvider.SetError(c, "");
			m_errorCtrls.Remove(c);
			if (bWasError && m_errorCtrls.Count == 0 && ErrorCleared != null)
				ErrorCleared(this, new EventArgs());
		}

		private void ValueChanged()
		{
			if (ConfigChanged != null)
				ConfigChanged(this, new EventArgs());
		}

		#region value parsing

		/// <summary>
		/// For a time axis the parsed duration is divided by 1000, the inverse of the
		/// multiplication by 1000 in ValueToStr. A stored value therefore survives a
		/// display-and-parse round trip. d is assigned even when parsing fails.
		/// </summary>
		public bool ParseAxisVal(string st, out double d)
		{
			if (IsTimeAxis)
			{
				double lres;
				bool bRes = PaH.ParseDuration(st, m_bMicroSeconds, out lres);
				d = (lres / 1000.0);
				return bRes;
			}
			return PaH.ParseIECToDouble(st, out d);
		}

		/// <summary>
		/// Time axes use the long format when microseconds are selected and the short one
		/// otherwise; other axes use free double formatting.
		/// </summary>
		private string ValueToStr(double d)
		{
			if (IsTimeAxis)
			{
				if (m_bMicroSeconds)
					return Configuration.Appearance.CnfH.LTimeToStr(d * 1000, 1);
				else
					return Configuration.Appearance.CnfH.TimeToStr(d * 1000, 1);
			}
			return Configuration.Appearance.CnfH.ValueToStrFree<double>(d, FPTraitsDouble.Inst);
		}

		#endregion //value parsing

		#region Component Designer generated code

		private IContainer components = null;

		/// <summary>
		/// Disposing components also disposes the error provider, which was created with that
		/// container.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Layout and text come from resources, and the change handlers are wired here; m_bInInit
		/// is still true, so events raised while building are ignored.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AxisSettingsCtrl));
			this.m_gpMode = new System.Windows.Forms.GroupBox();
			this.m_rbAuto = new System.Windows.Forms.RadioButton();
			this.m_rbFixed = new System.Windows.Forms.RadioButton();
			this.m_rbFixedLength = new System.Windows.Forms.RadioButton();
			this.m_btFont = new System.Windows.Forms.Button();
			this.m_tbMax = new System.Windows.Forms.TextBox();
			this.m_tbMin = new System.Windows.Forms.TextBox();
			this.m_tbDesc = new System.Windows.Forms.TextBox();
			this.m_tbLength = new System.Windows.Forms.TextBox();
			this.m_lbMax = new System.Windows.Forms.Label();
			this.m_lbMin = new System.Windows.Forms.Label();
			this.m_colorPickerGrid = new PELTELOR.ElreVia.Controls.Controls.ColorPicker();
			this.m_cbGrid = new System.Windows.Forms.CheckBox();
			this.m_cbDesc = new System.Windows.Forms.CheckBox();
			this.m_lbLength = new System.Windows.Forms.Label();
			this.m_errorProvider = new System.Windows.Forms.ErrorProvider(this.components);
			this.m_tbTickMarkDistance = new System.Windows.Forms.TextBox();
			this.m_tbTickMarkSubdivisions = new System.Windows.Forms.TextBox();
			this.m_gpTickMarks = new System.Windows.Forms.GroupBox();
			this.m_lbTickMarkSubdivisions = new System.Windows.Forms.Label();
			this.m_lbTickMarkDistance = new System.Windows.Forms.Label();
			this.m_cbFixedSpacing = new System.Windows.Forms.CheckBox();
			this.m_gpMode.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.m_errorProvider)).BeginInit();
			this.m_gpTickMarks.SuspendLayout();
			this.SuspendLayout();
			// 
			// m_gpMode
			// 
			resources.ApplyResources(this.m_gpMode, "m_gpMode");
			this.m_gpMode.Controls.Add(this.m_rbAuto);
			this.m_gpMode.Controls.Add(this.m_rbFixed);
			this.m_gpMode.Controls.Add(this.m_rbFixedLength);
			this.m_gpMode.Name = "m_gpMode";
			this.m_gpMode.TabStop = false;
			// 
			// m_rbAuto
			// 
			resources.ApplyResources(this.m_rbAuto, "m_rbAuto");
			this.m_errorProvider.SetIconAlignment(this.m_rbAuto, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("m_rbAuto.IconAlignment"))));
			this.m_rbAuto.Name = "m_rbAuto";
			this.m_rbAuto.TabStop = true;
			this.m_rbAuto.UseVisualStyleBackColor = true;
			this.m_rbAuto.CheckedChanged += new System.EventHandler(this.m_rbAuto_CheckedChanged);
			// 
			// m_rbFixed
			// 
			resources.ApplyResources(this.m_rbFixed, "m_rbFixed");
			this.m_errorProvider.SetIconAlignment(this.m_rbFixed, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("m_rbFixed.IconAlignment"))));
			this.m_rbFixed.Name = "m_rbFixed";
			this.m_rbFixed.TabStop = true;
			this.m_rbFixed.UseVisualStyleBackColor = true;
			this.m_rbFixed.CheckedChanged += new System.EventHandler(this.m_rbFixed_CheckedChanged);
			// 
			// m_rbFixedLength
			// 
			resources.ApplyResources(this.m_rbFixedLength, "m_rbFixedLength");
			this.m_errorProvider.SetIconAlignment(this.m_rbFixedLength, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("m_rbFixedLength.IconAlignment"))));
			this.m_rbFixedLength.Name = "m_rbFixedLength";
			this.m_rbFixedLength.TabStop = true;
			this.m_rbFixedLength.UseVisualStyleBackColor = true;
			this.m_rbFixedLength.CheckedChanged += new System.EventHandler(this.m_rbFixedLength_CheckedChanged);
			// 
			// m_btFont
			// 
			resources.ApplyResources(this.m_btFont, "m_btFont");
			this.m_btFont.Name = "m_btFont";
			this.m_btFont.Click += new System.EventHandler(this.m_btFont_Click);
			// 
			// m_tbMax
			// 
			resources.ApplyResources(this.m_tbMax, "m_tbMax");
			this.m_errorProvider.SetIconAlignment(this.m_tbMax, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("m_tbMax.IconAlignment"))));
			this.m_tbMax.Name = "m_tbMax";
			this.m_tbMax.TextChanged += new System.EventHandler(this.m_tbMax_TextChanged);
			// 
			// m_tbMin
			// 
			resources.ApplyResources(this.m_tbMin, "m_tbMin");
			this.m_errorProvider.SetIconAlignment(this.m_tbMin, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("m_tbMin.IconAlignment"))));
			this.m_tbMin.Name = "m_tbMin";
			this.m_tbMin.TextChanged += new System.EventHandler(this.m_tbMin_TextChanged);
			// 
			// m_tbDesc
			// 
			resources.ApplyResources(this.m_tbDesc, "m_tbDesc");
			this.m_errorProvider.SetIconAlignment(this.m_tbDesc, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("m_tbDesc.IconAlignment"))));
			this.m_tbDesc.Name = "m_tbDesc";
			this.m_tbDesc.TextChanged += new System.EventHandler(this.m_tbDesc_TextChanged);
			// 
			// m_tbLength
			// 
			resources.ApplyResources(this.m_tbLength, "m_tbLength");
			this.m_errorProvider.SetIconAlignment(this.m_tbLength, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("m_tbLength.IconAlignment"))));
			this.m_tbLength.Name = "m_tbLength";
			this.m_tbLength.TextChanged += new System.EventHandler(this.m_tbLength_TextChanged);
			// 
			// m_lbMax
			// 
			resources.ApplyResources(this.m_lbMax, "m_lbMax");
			this.m_lbMax.Name = "m_lbMax";
			// 
			// m_lbMin
			// 
			resources.ApplyResources(this.m_lbMin, "m_lbMin");
			this.m_lbMin.Name = "m_lbMin";
			// 
			// m_colorPickerGrid
			// 
			resources.ApplyResources(this.m_colorPickerGrid, "m_colorPickerGrid");
			this.m_colorPickerGrid.Color = System.Drawing.Color.Black;
			this.m_errorProvider.SetIconAlignment(this.m_colorPickerGrid, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("m_colorPickerGrid.IconAlignment"))));
			((System.Windows.Forms.Control)this.m_colorPickerGrid).Name = "m_colorPickerGrid";
			this.m_colorPickerGrid.SelectedNamedColor = null;
			this.m_colorPickerGrid.SelectedColorChanged += new System.EventHandler(this.m_colorPickerGrid_SelectedColorChanged);
			// 
			// m_cbGrid
			// 
			resources.ApplyResources(this.m_cbGrid, "m_cbGrid");
			this.m_cbGrid.Name = "m_cbGrid";
			this.m_cbGrid.CheckedChanged += new System.EventHandler(this.m_cbGrid_CheckedChanged);
			// 
			// m_cbDesc
			// 
			resources.ApplyResources(this.m_cbDesc, "m_cbDesc");
			this.m_cbDesc.Name = "m_cbDesc";
			this.m_cbDesc.CheckedChanged += new System.EventHandler(this.m_cbDesc_CheckedChanged);
			// 
			// m_lbLength
			// 
			resources.ApplyResources(this.m_lbLength, "m_lbLength");
			this.m_lbLength.Name = "m_lbLength";
			// 
			// m_errorProvider
			// 
			this.m_errorProvider.ContainerControl = this;
			// 
			// m_tbTickMarkDistance
			// 
			resources.ApplyResources(this.m_tbTickMarkDistance, "m_tbTickMarkDistance");
			this.m_errorProvider.SetIconAlignment(this.m_tbTickMarkDistance, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("m_tbTickMarkDistance.IconAlignment"))));
			this.m_tbTickMarkDistance.Name = "m_tbTickMarkDistance";
			this.m_tbTickMarkDistance.TextChanged += new System.EventHandler(this.m_tbTickMarkDistance_TextChanged);
			// 
			// m_tbTickMarkSubdivisions
			// 
			resources.ApplyResources(this.m_tbTickMarkSubdivisions, "m_tbTickMarkSubdivisions");
			this.m_errorProvider.SetIconAlignment(this.m_tbTickMarkSubdivisions, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("m_tbTickMarkSubdivisions.IconAlignment"))));
			this.m_tbTickMarkSubdivisions.Name = "m_tbTickMarkSubdivisions";
			this.m_tbTickMarkSubdivisions.TextChanged += new System.EventHandler(this.m_tbTickMarkSubdivisions_TextChanged);
			// 
			// m_gpTickMarks
			// 
			resources.ApplyResources(this.m_gpTickMarks, "m_gpTickMarks");
			this.m_gpTickMarks.Controls.Add(this.m_tbTickMarkSubdivisions);
			this.m_gpTickMarks.Controls.Add(this.m_tbTickMarkDistance);
			this.m_gpTickMarks.Controls.Add(this.m_lbTickMarkSubdivisions);
			this.m_gpTickMarks.Controls.Add(this.m_lbTickMarkDistance);
			this.m_gpTickMarks.Controls.Add(this.m_cbFixedSpacing);
			this.m_gpTickMarks.Name = "m_gpTickMarks";
			this.m_gpTickMarks.TabStop = false;
			// 
			// m_lbTickMarkSubdivisions
			// 
			resources.ApplyResources(this.m_lbTickMarkSubdivisions, "m_lbTickMarkSubdivisions");
			this.m_lbTickMarkSubdivisions.Name = "m_lbTickMarkSubdivisions";
			// 
			// m_lbTickMarkDistance
			// 
			resources.ApplyResources(this.m_lbTickMarkDistance, "m_lbTickMarkDistance");
			this.m_lbTickMarkDistance.Name = "m_lbTickMarkDistance";
			// 
			// m_cbFixedSpacing
			// 
			resources.ApplyResources(this.m_cbFixedSpacing, "m_cbFixedSpacing");
			this.m_cbFixedSpacing.Name = "m_cbFixedSpacing";
			this.m_cbFixedSpacing.UseVisualStyleBackColor = true;
			this.m_cbFixedSpacing.CheckedChanged += new System.EventHandler(this.m_cbFixedSpacing_CheckedChanged);
			// 
			// AxisSettingsCtrl
			// 
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
			this.Controls.Add(this.m_gpTickMarks);
			this.Controls.Add(this.m_gpMode);
			this.Controls.Add(this.m_btFont);
			this.Controls.Add(this.m_tbMax);
			this.Controls.Add(this.m_tbMin);
			this.Controls.Add(this.m_tbDesc);
			this.Controls.Add(this.m_tbLength);
			this.Controls.Add(this.m_lbMax);
			this.Controls.Add(this.m_lbMin);
			this.Controls.Add(this.m_colorPickerGrid);
			this.Controls.Add(this.m_cbGrid);
			this.Controls.Add(this.m_cbDesc);
			this.Controls.Add(this.m_lbLength);
			resources.ApplyResources(this, "$this");
			this.Name = "AxisSettingsCtrl";
			this.m_gpMode.ResumeLayout(false);
			this.m_gpMode.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.m_errorProvider)).EndInit();
			this.m_gpTickMarks.ResumeLayout(false);
			this.m_gpTickMarks.PerformLayout();
			this.ResumeLayout(false);
			this.PerformLayout();
		}

		#endregion

		private System.Windows.Forms.GroupBox m_gpMode;
		private System.Windows.Forms.RadioButton m_rbAuto;
		private System.Windows.Forms.RadioButton m_rbFixed;
		private System.Windows.Forms.RadioButton m_rbFixedLength;
		private System.Windows.Forms.Button m_btFont;
		private System.Windows.Forms.TextBox m_tbMax;
		private System.Windows.Forms.TextBox m_tbMin;
		private System.Windows.Forms.TextBox m_tbDesc;
		private System.Windows.Forms.TextBox m_tbLength;
		private System.Windows.Forms.Label m_lbMax;
		private System.Windows.Forms.Label m_lbMin;
		private PELTELOR.ElreVia.Controls.Controls.ColorPicker m_colorPickerGrid;
		private System.Windows.Forms.CheckBox m_cbGrid;
		private System.Windows.Forms.CheckBox m_cbDesc;
		private System.Windows.Forms.Label m_lbLength;
		/// <summary>
		/// Owned by components. It shows the messages set by SetError and removes them when a
		/// message is cleared with an empty string.
		/// </summary>
		private System.Windows.Forms.ErrorProvider m_errorProvider;
		private System.Windows.Forms.GroupBox m_gpTickMarks;
		private System.Windows.Forms.TextBox m_tbTickMarkSubdivisions;
		private System.Windows.Forms.TextBox m_tbTickMarkDistance;
		private System.Windows.Forms.Label m_lbTickMarkSubdivisions;
		private System.Windows.Forms.Label m_lbTickMarkDistance;
		private System.Windows.Forms.CheckBox m_cbFixedSpacing;
	}
}
