/*
 * Drives the settings panel of one trace diagram axis, either the time axis or a value axis.
 * Initialize binds an IAxisSettings2 working copy, the axis kind and the trace record, then pushes
 * every stored value to the view through the model listener; it must come first, as the other
 * members read these fields. Each view edit is parsed and validated, written into the working copy
 * when accepted, and reported back as an error text for its editor. Editors whose check failed are
 * kept in a set, and HasValidConfiguration is true only while that set is empty.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;

using PELTELOR.ElreVia.Utilities;

using PELTELOR.ElreVia.Trace.Configuration.Common;
using PELTELOR.ElreVia.Trace.Configuration.Objects;

using Objects = PELTELOR.ElreVia.Trace.Configuration.Objects;
using TraceObjectApi = PELTELOR.ElreVia.TraceObject;

namespace PELTELOR.ElreVia.Trace.Configuration.Appearance.Axis
{
	/// <summary>
	/// Accepted changes go straight into the working copy passed to Initialize; the view learns of
	/// results only through the model listener calls made here.
	/// </summary>
	internal sealed class AxisSettingsControlController : IAxisSettingsControlViewListener
	{
		#region Fields

		private IAxisSettingsControlModelListener _axisSettingsControlModelListener;

		/// <summary>
		/// Settings object that accepted edits are written into; Reset overwrites it and
		/// UseAsDefault reads from it.
		/// </summary>
		private TraceObjectApi.IAxisSettings2 _axisSettingsWorkingCopy;
		/// <summary>
		/// Axis kind, which picks time or numeric parsing and formatting, the editors shown, and
		/// which defaults Reset and UseAsDefault use.
		/// </summary>
		private EAxis _eAxis;
		private TraceObjectApi.ITraceRecord6 _traceRecordWorkingCopy;

		/// <summary>
		/// True when the record's resolution is microseconds; only consulted on the time axis, to
		/// pick the duration parser and formatter.
		/// </summary>
		private bool _bMicroSeconds;
		/// <summary>
		/// Last distance text from the view, kept so that each recheck after a mode, range or
		/// spacing change validates what the user typed rather than the stored number.
		/// </summary>
		private string _stTickMarkDistance;

		/// <summary>
		/// Used as a set of editors whose check failed; the stored values are always null.
		/// </summary>
		private Dictionary<EditorPosition, Object> _htErrors;
		#endregion

		#region Construtor

		internal AxisSettingsControlController(IAxisSettingsControlModelListener axisSettingsControlModelListener, int iProjectHandle)
		{
			this._axisSettingsControlModelListener = axisSettingsControlModelListener;
			this._htErrors = new Dictionary<EditorPosition, Object>();
		}

		#endregion

		#region Utility

		/// <summary>
		/// Adding an editor that is already listed is ignored, so repeated failures leave a single
		/// entry.
		/// </summary>
		void AddError(EditorPosition eEditorPosition)
		{
			if (!this._htErrors.ContainsKey(eEditorPosition))
			{
				this._htErrors.Add(eEditorPosition, null);
			}
		}

		/// <summary>
		/// Removing an editor that is not listed does nothing.
		/// </summary>
		void RemoveError(EditorPosition eEditorPosition)
		{
			this._htErrors.Remove(eEditorPosition);
		}

		#endregion

		#region IAxisSettingsControlViewListener Members

		public bool HasValidConfiguration
		{
			get
			{
				return this._htErrors.Count == 0;
			}
		}

		public void Initialize(TraceObjectApi.IAxisSettings axisSettings, EAxis eAxis, TraceObjectApi.ITraceRecord6 traceRecordWorkingCopy)
		{
			// The cast requires the passed settings to implement IAxisSettings2; any other object
			// makes it throw InvalidCastException.
			this._axisSettingsWorkingCopy = (TraceObjectApi.IAxisSettings2)axisSettings;
			this._eAxis = eAxis;
			this._traceRecordWorkingCopy = traceRecordWorkingCopy;

			// Read once here, so ParseAxisVal and ValueToStr keep this unit until the next
			// Initialize.
			this._bMicroSeconds = Utils.IsResolutionMicroseconds(traceRecordWorkingCopy);

			// Description editors appear only on value axes, the fixed length editors only on the
			// time axis.
			this._axisSettingsControlModelListener.SetVisible(EditorPosition.DescriptionAvailable, eAxis != EAxis.TimeAxis);
			this._axisSettingsControlModelListener.SetVisible(EditorPosition.DescriptionText, eAxis != EAxis.TimeAxis);
			this._axisSettingsControlModelListener.SetVisible(EditorPosition.FixedLength, eAxis == EAxis.TimeAxis);
			this._axisSettingsControlModelListener.SetVisible(EditorPosition.Length, eAxis == EAxis.TimeAxis);
			this._axisSettingsControlModelListener.ShowDisplayMode(this._axisSettingsWorkingCopy.Mode);
			// Enables the range and tick mark editors for the stored mode before the values are
			// shown.
			this.AdjustAccessibility(this._axisSettingsWorkingCopy.Mode);
			this._axisSettingsControlModelListener.ShowMinimumValue(this.ValueToStr(this._axisSettingsWorkingCopy.MinVal));
			this._axisSettingsControlModelListener.ShowMaximumValue(this.ValueToStr(this._axisSettingsWorkingCopy.MaxVal));
			this._axisSettingsControlModelListener.ShowRange(this.ValueToStr(this._axisSettingsWorkingCopy.Range));
			this._axisSettingsControlModelListener.ShowGrid(this._axisSettingsWorkingCopy.DrawGrid);
			// The grid color editor is usable only while the grid is drawn; GridChanged keeps this
			// rule on later edits.
			this._axisSettingsControlModelListener.SetEnabled(EditorPosition.GridColor, this._axisSettingsWorkingCopy.DrawGrid);
			
			// Builds a drawing font from the stored name, size and style flags, shown through
			// ShowFont at the end.
			Font font = new Font(_axisSettingsWorkingCopy.Font.Name, _axisSettingsWorkingCopy.Font.Size, CnfH.GetStyleFlags(_axisSettingsWorkingCopy.Font));
			int iColor = this._axisSettingsWorkingCopy.GridColor.ToArgb();
			this._axisSettingsControlModelListener.ShowGridColor(Color.FromArgb(iColor));

			this._axisSettingsControlModelListener.ShowDescription(this._axisSettingsWorkingCopy.DrawDescription);
			// The description text editor follows the description flag, as in DescriptionChanged;
			// the two ShowDescription calls use different overloads, one for the flag and one for
			// the text.
			this._axisSettingsControlModelListener.SetEnabled(EditorPosition.DescriptionText, this._axisSettingsWorkingCopy.DrawDescription);
			this._axisSettingsControlModelListener.ShowDescription(this._axisSettingsWorkingCopy.Description);

			// Seeds the remembered distance text so later rechecks start from the stored value.
			this._stTickMarkDistance = this.ValueToStr(this._axisSettingsWorkingCopy.TickMarkFixedDistance);
			this._axisSettingsControlModelListener.ShowFixedSpacing(this._axisSettingsWorkingCopy.TickMarkFixedSpacing);
			this._axisSettingsControlModelListener.ShowTickMarkDistance(this._stTickMarkDistance);
			this._axisSettingsControlModelListener.ShowTickMarkSubdivisions(this._axisSettingsWorkingCopy.TickMarkFixedSubdivisions);

			this._axisSettingsControlModelListener.ShowFont(font);
		}

		public event EventHandler PreviewRequired;

		public void DisplayModeChanged(TraceObjectApi.EAxisScaleMode eAxisScaleMode)
		{
			// The mode is stored before the checks, because GetRange and both tick mark checks
			// read it from the working copy.
			_axisSettingsWorkingCopy.Mode = eAxisScaleMode;

			AdjustAccessibility(eAxisScaleMode);

			double d;
			CheckTickMarkDistance(out d); // show error if any, but don't tell the model of the renderer that the configuration has changed

			CheckTickMarkSubdivisions(_axisSettingsWorkingCopy.TickMarkFixedSubdivisions);  // show error if any, but don't tell the model of the renderer that the configuration has changed
		}

		public void MinimumValueChanged(string stMinimumValue, string stMaximumValue)
		{
			double dMinimum;
			double dMaximum;

			// Both bounds are written only when both parse and the minimum is below the maximum,
			// so a rejected pair leaves the previous pair in place.
			if (CheckMinMax(true, stMinimumValue, stMaximumValue, out dMinimum, out dMaximum))
			{
				this._axisSettingsWorkingCopy.MinVal = dMinimum;
				this._axisSettingsWorkingCopy.MaxVal = dMaximum;
			}

			// A new range can move the range-to-distance ratio across its limits, so the tick mark
			// checks run again.
			double d;
			CheckTickMarkDistance(out d); // show error if any, but don't tell the model of the renderer that the configuration has changed

			CheckTickMarkSubdivisions(_axisSettingsWorkingCopy.TickMarkFixedSubdivisions);  // show error if any, but don't tell the model of the renderer that the configuration has changed
		}

		public void MaximumValueChanged(string stMinimumValue, string stMaximumValue)
		{
			double dMinimum;
			double dMaximum;

			// Works as MinimumValueChanged, except that a minimum not below the maximum is
			// reported on the maximum editor.
			if (CheckMinMax(false, stMinimumValue, stMaximumValue, out dMinimum, out dMaximum))
			{
				this._axisSettingsWorkingCopy.MaxVal = dMaximum;
				this._axisSettingsWorkingCopy.MinVal = dMinimum;
			}

			double d;
			CheckTickMarkDistance(out d); // show error if any, but don't tell the model of the renderer that the configuration has changed

			CheckTickMarkSubdivisions(_axisSettingsWorkingCopy.TickMarkFixedSubdivisions);  // show error if any, but don't tell the model of the renderer that the configuration has changed
		}

		public void LengthChanged(string stLength)
		{
			double d = 0.0;

			// Only parseable positive lengths are stored; the error set entry is handled here
			// because CheckLength only shows the message.
			if (this.CheckLength(stLength, out d))
			{
				this._axisSettingsWorkingCopy.Range = d;
				this.RemoveError(EditorPosition.Length);
			}
			else
			{
				this.AddError(EditorPosition.Length);
			}

			double d2;
			// The length is the range of the interpolated mode, so the tick mark ratio is checked
			// again.
			CheckTickMarkDistance(out d2); // show error if any, but don't tell the model of the renderer that the configuration has changed

			CheckTickMarkSubdivisions(_axisSettingsWorkingCopy.TickMarkFixedSubdivisions);  // show error if any, but don't tell the model of the renderer that the configuration has changed
		}

		public void GridChanged(bool bGrid)
		{
			_axisSettingsWorkingCopy.DrawGrid = bGrid;
			this._axisSettingsControlModelListener.SetEnabled(EditorPosition.GridColor, bGrid);
		}

		public void GridColorChanged(Color color)
		{
			_axisSettingsWorkingCopy.GridColor = color;
		}

		public void DescriptionChanged(bool bDescriptionAvailable)
		{
			_axisSettingsWorkingCopy.DrawDescription = bDescriptionAvailable;
			this._axisSettingsControlModelListener.SetEnabled(EditorPosition.DescriptionText, bDescriptionAvailable);
		}

		public void DescriptionChanged(string stDescriptionText)
		{
			_axisSettingsWorkingCopy.Description = stDescriptionText;
		}

		public void FontChanged(Font font)
		{
			// Copies the chosen font into the stored font description; there is no check, so no
			// error is tracked.
			CnfH.Font2Desc(_axisSettingsWorkingCopy.Font, font);
		}

		public void FixedSpacingChanged(bool bFixedSpacing)
		{
			_axisSettingsWorkingCopy.TickMarkFixedSpacing = bFixedSpacing;
			// Toggling fixed spacing enables or disables the distance and subdivision editors;
			// with it off, both checks pass and clear their errors.
			AdjustAccessibility(_axisSettingsWorkingCopy.Mode);

			double d;
			CheckTickMarkDistance(out d); // show error if any, but don't tell the model of the renderer that the configuration has changed

			CheckTickMarkSubdivisions(_axisSettingsWorkingCopy.TickMarkFixedSubdivisions);  // show error if any, but don't tell the model of the renderer that the configuration has changed
		}

		public void TickMarkDistanceChanged(string stDistance)
		{
			// The text is kept even when it fails, so later rechecks report on it.
			_stTickMarkDistance = stDistance;

			double dDistance;
			CheckTickMarkDistance(out dDistance);

			// A parsed nonzero distance is stored, also one out of the range: its error, registered
			// by the check, keeps the dialog from accepting it until a later recheck clears it.
			if (Math.Abs(dDistance) > 1e-10)
				_axisSettingsWorkingCopy.TickMarkFixedDistance = dDistance;
		}

		public void TickMarkSubdivisionsChanged(string stCountSubdivisions)
		{
			// Count starts at 1. When the check is skipped (dynamic mode or no fixed spacing)
			// nothing is parsed and 1 is stored; a failed parse sets it to 0 through TryParse, so
			// nothing is stored; a parsed 15 is stored while its error stays registered.
			int count = 1;
			this.CheckTickMarkSubdivisions(stCountSubdivisions, ref count);

			if (0 < count)
				_axisSettingsWorkingCopy.TickMarkFixedSubdivisions = count;
		}

		public void Reset()
		{
			TraceObjectApi.IAppearanceSettings appearanceSettings = Utils.GetDefaultAppearanceSettings();

			// Overwrites the working copy with the defaults of this axis kind, then Initialize
			// shows them again.
			CopyTo(GetDefaultAxisSettings(appearanceSettings), _axisSettingsWorkingCopy);
			this.Initialize(_axisSettingsWorkingCopy, _eAxis, _traceRecordWorkingCopy);
		}

		public void UseAsDefault()
		{
			TraceObjectApi.IAppearanceSettings appearanceSettings = Utils.GetDefaultAppearanceSettings();
			TraceObjectApi.IAxisSettings axisSettings = GetDefaultAxisSettings(appearanceSettings);

			// The working copy is copied into the default appearance object before that object is
			// saved, so the saved defaults carry the current edits while the other axis keeps its
			// fetched values.
			CopyTo(_axisSettingsWorkingCopy, axisSettings);
			APEnvironment.CreateTraceDefaultConfiguration().SetDefaultAppearance(appearanceSettings);
			APEnvironment.MessageService.Information(Strings.AppearanceSavedAsDefault, String.Empty);
		}

		public void Preview()
		{
			// The event is raised only when a handler is attached.
			if (this.PreviewRequired != null)
			{
				this.PreviewRequired(this, new EventArgs());
			}
		}

		TraceObjectApi.IAxisSettings GetDefaultAxisSettings(TraceObjectApi.IAppearanceSettings appearanceSettings)
		{
			// The time axis maps to the TimeAxis defaults, any other axis kind to the shared
			// YAxisCommon defaults.
			return _eAxis == EAxis.TimeAxis ? appearanceSettings.TimeAxis : appearanceSettings.YAxisCommon;
		}

		bool ParseAxisVal(string st, out double d)
		{
			// Time axis text is read as a duration in the record's resolution, other axes as an
			// IEC literal converted to double.
			return (this._eAxis == EAxis.TimeAxis)
				? TraceConfigurationUtilitiesWrapper.ParseDuration(st, _bMicroSeconds, out d)
				: APEnvironment.TraceConfigurationUtilities.ParseIECToDouble(st, out d);
		}

		#endregion



		#region check for valid min max configuration
		/// <summary>
		/// bMin tells which editor was edited, so an order error lands there. The checks run in
		/// sequence, and the first failure decides the editor and message reported: min "10" and
		/// max "5" edited in the maximum editor both parse, fail 10 &lt; 5, and mark Maximum. On
		/// success both editors' messages and error entries are cleared.
		/// </summary>
		bool CheckMinMax(bool bMin, string stMinVal, string stMaxVal, out double dMin, out double dMax)
		{
			dMin = 0.0;
			dMax = 0.0;
			bool bResult = true;

			EditorPosition eEditorPosition = EditorPosition.Undefined;
			String stMessage = String.Empty;

			if (bResult)
			{
				bResult = this.ParseAxisVal(stMinVal, out dMin);
				eEditorPosition = EditorPosition.Minimum;
				stMessage = Strings.ErrInvalidFormat;
			}

			if (bResult)
			{
				bResult = this.ParseAxisVal(stMaxVal, out dMax);
				eEditorPosition = EditorPosition.Maximum;
				stMessage = Strings.ErrInvalidFormat;
			}

			if (bResult)
			{
				bResult = dMin < dMax;
				eEditorPosition = bMin ? EditorPosition.Minimum : EditorPosition.Maximum;
				stMessage = Strings.ErrMinNotLessThanMax;
			}

			if (bResult)
			{
				this._axisSettingsControlModelListener.ShowError(EditorPosition.Minimum, String.Empty);
				this._axisSettingsControlModelListener.ShowError(EditorPosition.Maximum, String.Empty);

				this.RemoveError(EditorPosition.Minimum);
				this.RemoveError(EditorPosition.Maximum);
			}
			else
			{
				this._axisSettingsControlModelListener.ShowError(eEditorPosition, stMessage);
				this.AddError(eEditorPosition);
			}

			return bResult;
		}

		/// <summary>
		/// Shows the message for the length editor but leaves the error set to LengthChanged. A
		/// length must parse and be above zero: "0" parses, then fails with the not-positive
		/// message.
		/// </summary>
		bool CheckLength(string stLength, out double dLength)
		{
			dLength = 0.0;

			bool bResult = true;
			String stMessage = String.Empty;

			if (bResult)
			{
				bResult = this.ParseAxisVal(stLength, out dLength);
				stMessage = Strings.ErrInvalidFormat;
			}

			if (bResult)
			{
				bResult = 0 < dLength;
				stMessage = Strings.ErrLengthNotPositive;
			}

			if (bResult)
			{
				stMessage = String.Empty;
			}

			this._axisSettingsControlModelListener.ShowError(EditorPosition.Length, stMessage);

			return bResult;
		}

		/// <summary>
		/// Formats in the same unit ParseAxisVal reads: on the time axis the resolution picks
		/// between two time formatters, other axes use free double formatting.
		/// </summary>
		string ValueToStr(double dValue)
		{
			return (this._eAxis == EAxis.TimeAxis)
				? (this._bMicroSeconds
					? APEnvironment.TraceConfigurationUtilities.LTimeToStr(dValue, 1.0)
					: TraceConfigurationUtilitiesWrapper.TimeToStr(dValue, 1.0))
				: CnfH.ValueToStrFree<double>(dValue, FPTraitsDouble.Inst);
		}
		#endregion

		/// <summary>
		/// Dynamic mode disables minimum, maximum and length; fixed range enables only minimum and
		/// maximum; interpolated fixed range enables only length. Any other mode value leaves those
		/// three editors unchanged.
		/// </summary>
		void AdjustAccessibility(TraceObjectApi.EAxisScaleMode eAxisScaleMode)
		{
			switch (eAxisScaleMode)
			{
				case TraceObjectApi.EAxisScaleMode.EASM_Dynamic:
					this._axisSettingsControlModelListener.SetEnabled(EditorPosition.Minimum, false);
					this._axisSettingsControlModelListener.SetEnabled(EditorPosition.Maximum, false);
					this._axisSettingsControlModelListener.SetEnabled(EditorPosition.Length, false);
					break;

				case TraceObjectApi.EAxisScaleMode.EASM_FixedRange:
					this._axisSettingsControlModelListener.SetEnabled(EditorPosition.Minimum, true);
					this._axisSettingsControlModelListener.SetEnabled(EditorPosition.Maximum, true);
					this._axisSettingsControlModelListener.SetEnabled(EditorPosition.Length, false);
					break;

				case TraceObjectApi.EAxisScaleMode.EASM_FixedRangeInterpolated:
					this._axisSettingsControlModelListener.SetEnabled(EditorPosition.Minimum, false);
					this._axisSettingsControlModelListener.SetEnabled(EditorPosition.Maximum, false);
					this._axisSettingsControlModelListener.SetEnabled(EditorPosition.Length, true);
					break;
			}

			// Tick mark settings apply only outside dynamic mode, and distance and subdivisions
			// also need fixed spacing, the same condition both tick mark checks test.
			bool bEnabled = (eAxisScaleMode != TraceObjectApi.EAxisScaleMode.EASM_Dynamic);
			this._axisSettingsControlModelListener.SetEnabled(EditorPosition.TickMarks, bEnabled);
			this._axisSettingsControlModelListener.SetEnabled(EditorPosition.FixedSpacing, bEnabled);
			bEnabled = bEnabled && this._axisSettingsWorkingCopy.TickMarkFixedSpacing;
			this._axisSettingsControlModelListener.SetEnabled(EditorPosition.TickMarkDistance, bEnabled);
			this._axisSettingsControlModelListener.SetEnabled(EditorPosition.TickMarkSubdivisions, bEnabled);
		}

		/// <summary>
		/// Validates the remembered distance text, not the stored number. With fixed spacing
		/// outside dynamic mode the range must hold more than 1 and at most 20 distances: with
		/// range 100, distance 10 gives 10 and passes, 4 gives 25 and is too small, 100 gives 1 and
		/// is too large. Otherwise the check passes with dDistance 0.
		/// </summary>
		bool CheckTickMarkDistance(out double dDistance)
		{
			dDistance = 0.0;

			bool bResult = true;
			String stMessage = String.Empty;

			// In dynamic mode GetRange returns 0, but the ratio tests below are skipped there.
			double dRange = this.GetRange();

			if (this._axisSettingsWorkingCopy.TickMarkFixedSpacing && this._axisSettingsWorkingCopy.Mode != TraceObjectApi.EAxisScaleMode.EASM_Dynamic)
			{
				if (bResult)
				{
					bResult = this.ParseAxisVal(this._stTickMarkDistance, out dDistance);
					stMessage = Strings.ErrInvalidFormat;
				}

				if (bResult)
				{
					bResult = 0 < dDistance;
					stMessage = Strings.ErrTickMarkDistanceNotPositive;
				}

				if (bResult)
				{
					bResult = dRange / dDistance <= 20;
					stMessage = Strings.ErrTickMarkDistanceTooSmall;
				}

				if (bResult)
				{
					bResult = dRange / dDistance > 1;
					stMessage = Strings.ErrTickMarkDistanceTooLarge;
				}
			}

			if (bResult)
			{
				stMessage = String.Empty;
			}

			// The message is shown even when empty, which clears any earlier text.
			this._axisSettingsControlModelListener.ShowError(EditorPosition.TickMarkDistance, stMessage);
			if (bResult)
				this.RemoveError(EditorPosition.TickMarkDistance);
			else
				this.AddError(EditorPosition.TickMarkDistance);

			return bResult;
		}


		/// <summary>
		/// Checks the given number of tick mark subdivisions.
		/// </summary>
		/// <param name="iCountSubdivisions">Number of subdivisions to check</param>
		bool CheckTickMarkSubdivisions(int iCountSubdivisions)
		{
			return this.CheckTickMarkSubdivisions(null, ref iCountSubdivisions);
		}


		/// <summary>
		/// Checks the given count.
		/// </summary>
		/// <param name="stTickMarkSubdivisions">The number given as a string. Can remain null if you just want to check the given number.</param>
		/// <param name="iCountSubdivisions">Number of subdivisions; receives the parsed number if a string is given</param>
		bool CheckTickMarkSubdivisions(string stTickMarkSubdivisions, ref int iCountSubdivisions)
		{
			bool bResult = true;
			String stMessage = null;

			if (this._axisSettingsWorkingCopy.TickMarkFixedSpacing && this._axisSettingsWorkingCopy.Mode != TraceObjectApi.EAxisScaleMode.EASM_Dynamic)
			{
				// A null string skips parsing and validates the number passed in, which is how the
				// int overload checks the stored value.
				if (bResult && stTickMarkSubdivisions != null)
				{
					bResult = int.TryParse(stTickMarkSubdivisions, NumberStyles.Integer, NumberFormatInfo.InvariantInfo, out iCountSubdivisions);
					stMessage = Strings.ErrInvalidFormat;
				}

				if (bResult)
				{
					bResult = 0 < iCountSubdivisions;
					stMessage = Strings.ErrTickMarkSubdivisionsNotPositive;
				}

				if (bResult)
				{
					// Allowed counts run from 1 to 10.
					bResult = iCountSubdivisions <= 10;
					stMessage = Strings.ErrTickMarkSubdivisionsTooMany;
				}
			}

			if (bResult)
			{
				stMessage = String.Empty;
			}

			this._axisSettingsControlModelListener.ShowError(EditorPosition.TickMarkSubdivisions, stMessage);
			if (bResult)
				this.RemoveError(EditorPosition.TickMarkSubdivisions);
			else
				this.AddError(EditorPosition.TickMarkSubdivisions);

			return bResult;
		}

		/// <summary>
		/// Span the tick mark distance is compared against: zero for dynamic mode, maximum minus
		/// minimum for fixed range, the stored length for interpolated fixed range; any other mode
		/// gives zero.
		/// </summary>
		double GetRange()
		{
			double d = 0.0;
			switch (this._axisSettingsWorkingCopy.Mode)
			{
				case TraceObjectApi.EAxisScaleMode.EASM_Dynamic:
					d = 0.0;
					break;
				case TraceObjectApi.EAxisScaleMode.EASM_FixedRange:
					d = this._axisSettingsWorkingCopy.MaxVal - this._axisSettingsWorkingCopy.MinVal;
					break;
				case TraceObjectApi.EAxisScaleMode.EASM_FixedRangeInterpolated:
					d = this._axisSettingsWorkingCopy.Range;
					break;
			}
			return d;
		}

		/// <summary>
		/// Copies the shared members unconditionally, but copies font flags only when both fonts
		/// are IFontDesc2 and tick mark members only when both settings are IAxisSettings2, so
		/// narrower objects get just what they support.
		/// </summary>
		internal static void CopyTo(TraceObjectApi.IAxisSettings source, TraceObjectApi.IAxisSettings target)
		{
			target.Color = source.Color;
			target.Description = source.Description;
			target.DrawDescription = source.DrawDescription;
			target.DrawGrid = source.DrawGrid;

			// Name and size are written into the target's existing font object rather than
			// replacing it.
			target.Font.Name = source.Font.Name;
			target.Font.Size = source.Font.Size;

			if (target.Font is TraceObjectApi.IFontDesc2 && source.Font is TraceObjectApi.IFontDesc2)
			{
				((TraceObjectApi.IFontDesc2)target.Font).Flags = ((TraceObjectApi.IFontDesc2)source.Font).Flags;
			}

			target.GridColor = source.GridColor;
			target.MaxVal = source.MaxVal;
			target.MinVal = source.MinVal;
			target.Mode = source.Mode;
			target.Range = source.Range;

			TraceObjectApi.IAxisSettings2 sourceAs2 = source as TraceObjectApi.IAxisSettings2;
			TraceObjectApi.IAxisSettings2 targetAs2 = target as TraceObjectApi.IAxisSettings2;

			if (sourceAs2 != null && targetAs2 != null)
			{
				targetAs2.TickMarkFixedSpacing = sourceAs2.TickMarkFixedSpacing;
				targetAs2.TickMarkFixedDistance = sourceAs2.TickMarkFixedDistance;
				targetAs2.TickMarkFixedSubdivisions = sourceAs2.TickMarkFixedSubdivisions;
			}
		}
	}
}
