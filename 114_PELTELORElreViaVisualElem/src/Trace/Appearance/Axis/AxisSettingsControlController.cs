/*
 * Runs an axis-settings editor by moving values between a view and a working copy of one axis's
 * settings. Initialize must run first: it stores the working copy, axis kind and time resolution,
 * then fills the view through the model listener with visibility, enabled state, texts, colours
 * and fonts. Each view callback writes the accepted value into the working copy, re-checks the
 * fields that depend on it, keeps per-editor errors in a dictionary, and calls ValueChanged.
 * ValueChanged raises ConfigChanged and, for an error-free time axis, recalculates the buffer size
 * on the trace manager packet. The static CopyTo moves settings between two axis objects and
 * copies tick-mark and style fields only when both sides support the extended interfaces.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PELTELOR.ElreVia.TraceObject;
using PELTELOR.ElreVia.VisualElem.Trace.Objects;
using PELTELOR.ElreVia.VisualStyles;
using PELTELOR.ElreVia.VisualElem.Trace.Common;

namespace PELTELOR.ElreVia.VisualElem.Trace.Appearance.Axis
{
    /// <summary>
    /// The implementation of the Controller in the MVC pattern of the Axis setting UI.
    /// Call IAxisSettingsControlModelListener methods to change the view of the setting UI.
    /// Use CopyTo method to push the new axis setting to the caller as much as Controller modified.
    /// </summary>
    internal sealed class AxisSettingsControlController : IAxisSettingsControlViewListener
    {
        /// <instance from GUI.ViewSettings window>
        IAxisSettingsControlModelListener _axisSettingsControlModelListener;

        /// <working copies and backup>
        ///
        IAxisSettings2 _axisSettingsWorkingCopy;        // use IAxisSettings2 for TickMarks settings.
        /// <summary>
        /// Packet given to the constructor; ValueChanged reads EveryNCycles from it and passes it
        /// to the buffer size calculation. Initialize takes a separate packet argument, which it
        /// uses only to read the time resolution.
        /// </summary>
        ITraceMgrPacket _traceMgrPacketWorkingCopy;
        private ulong? _ulTaskCycleTimeMicros;          // cycle time of the preselected task; 
                                                        // or uninitialized value if none or
                                                        // the cycle time was not accessible.

        /// <instance variables>
        ///
        /// <general>
        EAxis _eAxis;

        /// <for Time axis only>
        bool _bMicroSeconds;        // matching PLC type ("TIME" = ms, "LTIME" = us)

        /// <Tick mark distance>
        string _stTickMarkDistance; // buffer for TickMarkDistance (to compute even not received via OnChanged yet)

        /// <error hash>
        Dictionary<EditorPosition, object> _htErrors;

        /// <styles>
        ICollection<IVisualizationStyleEntry> _styleColors;
        /// <summary>
        /// Both style lists are loaded once in the constructor and handed to the view in
        /// Initialize; nothing here reloads them.
        /// </summary>
        ICollection<IVisualizationStyleEntry> _styleFonts;

        /// <other members>
        ETraceMgrPacketConsumer _eConsumer;

        /// <summary>
        /// Leaves _axisSettingsWorkingCopy, _eAxis and _bMicroSeconds unset, so Initialize must run
        /// before any change callback, because those callbacks dereference the working copy.
        /// </summary>
        internal AxisSettingsControlController(
            IAxisSettingsControlModelListener axisSettingsControlModelListener, 
            ITraceMgrPacket traceMgrPacketWorkingCopy, 
            ulong? ulTaskCycleTimeMicros, 
            int iProjectHandle, 
            Guid gdVisualization, 
            ETraceMgrPacketConsumer eConsumer)
        {
            // init internal variables
            _axisSettingsControlModelListener = axisSettingsControlModelListener;
            _traceMgrPacketWorkingCopy = traceMgrPacketWorkingCopy;
            _ulTaskCycleTimeMicros = ulTaskCycleTimeMicros;

            // Used as a set: the keys are editor positions that currently hold an error and the
            // values are always null. HasValidConfiguration and ValueChanged look only at Count.
            _htErrors = new Dictionary<EditorPosition, object>();

            // get style lists
            string stError;
            // The lists are stored exactly as returned for this project handle and visualization.
            _styleColors = Utils.GetStyleColors(iProjectHandle, gdVisualization, out stError);
            _styleFonts = Utils.GetStyleFonts(iProjectHandle, gdVisualization, out stError);

            // other members
            _eConsumer = eConsumer;
        }

        /// <summary>
        /// The ContainsKey guard lets the same position be reported again without error, since
        /// Dictionary.Add throws ArgumentException on a duplicate key.
        /// </summary>
        private void AddError(EditorPosition eEditorPosition)
        {
            if (!_htErrors.ContainsKey(eEditorPosition))
                _htErrors.Add(eEditorPosition, null);
        }

        /// <summary>
        /// Dictionary.Remove returns false for an absent key instead of throwing, so callers can
        /// clear a position without checking it first.
        /// </summary>
        private void RemoveError(EditorPosition eEditorPosition)
        {
            _htErrors.Remove(eEditorPosition);
        }

        /// <summary>
        /// Processing named font. 
        /// </summary>
        /// <param name="namedFont">named font from the source object (source)</param>
        /// <param name="fontDesc">font from the target object</param>
        /// <returns>derived named font</returns>
        internal INamedFontDescription DeriveNamedStyleFont(INamedFontDescription namedFont, IFontDesc fontDesc)
        {
            // Precedence: a named style font is returned as it is. Otherwise the plain font is
            // wrapped as an explicit description, whose second argument is null when the font
            // lacks IFontDesc2. The result is null only when both inputs are null.
            if (null == namedFont)
            {
                if (null == fontDesc)
                    return null;
                return new ExplicitFontDescription(fontDesc, fontDesc as IFontDesc2);
            }
            return namedFont;
        }


        #region Implementation of IXXXXControlViewListener

        /// <summary>
        /// Check if axis setting can be applied to the source (TraceConfiguration) or not.
        /// No error(s) detected == valid
        /// </summary>
        /// <returns>true if the configuration is valid, or false otherwise.</returns>
        public bool HasValidConfiguration(out string stErrorReason)
        {
            // Check if AdditionalYAxis has desription available, which is required.
            if (EAxis.AdditionalYAxis == _eAxis)
            {
                string stDescription = null;
                // The text counts only while drawing is switched on. For example, DrawDescription
                // false with text "Y2" still leaves stDescription null and fails the check.
                if (_axisSettingsWorkingCopy.DrawDescription)
                    stDescription = _axisSettingsWorkingCopy.Description;
                if (String.IsNullOrEmpty(stDescription))
                {
                    stErrorReason = Strings.TraceAdditionalYAxisWithoutDescription_Error;
                    return false;
                }
            }
            // Check error messages
            stErrorReason = null;
            // Only the additional Y axis has the description rule; every axis then needs an empty
            // error set. On this path stErrorReason is null even when the result is false.
            return (0 == _htErrors.Count);
        }


        /// <summary>
        /// Configure all UI with the source object's value before showing the dialog.
        /// </summary>
        /// <param name="axisSettings">an axis setting source</param>
        /// <param name="eAxis">which axis the axisSettings from</param>
        /// <param name="traceMgrPacketWorkingCopy">target object for Server Initialization</param>
        public void Initialize(IAxisSettings axisSettings, EAxis eAxis, ITraceMgrPacket traceMgrPacketWorkingCopy)
        {
            // axis setting
            _axisSettingsWorkingCopy = (IAxisSettings2)axisSettings;
            _eAxis = eAxis;

            // Must be set before the ValueToStr calls below, because it chooses microsecond
            // (LTIME) or millisecond (TIME) parsing and formatting of time-axis values.
            _bMicroSeconds = Utils.IsResolutionMicroseconds(traceMgrPacketWorkingCopy);

            // Description editors appear only for value axes, and the fixed-length and length
            // editors only for the time axis.
            _axisSettingsControlModelListener.SetVisible(EditorPosition.DescriptionAvailable, (EAxis.TimeAxis != _eAxis));
            _axisSettingsControlModelListener.SetVisible(EditorPosition.DescriptionText, (EAxis.TimeAxis != _eAxis));
            _axisSettingsControlModelListener.SetVisible(EditorPosition.FixedLength, (EAxis.TimeAxis == _eAxis));
            _axisSettingsControlModelListener.SetVisible(EditorPosition.Length, (EAxis.TimeAxis == _eAxis));
            if (EAxis.AdditionalYAxis == _eAxis)
            {
                _axisSettingsControlModelListener.ShowAxisDescriptionHint(Strings.TraceYAxisDescriptionHint_Text);
            }
            // Runs after the visibility calls above, so for an OPC server consumer on the time
            // axis it hides the length editor again, along with mode, limits and tick marks.
            if (ETraceMgrPacketConsumer.OPCServer == _eConsumer)
            {
                if (EAxis.TimeAxis == _eAxis)
                {
                    _axisSettingsControlModelListener.SetVisible(EditorPosition.DisplayMode, false);
                    _axisSettingsControlModelListener.SetVisible(EditorPosition.Maximum, false);
                    _axisSettingsControlModelListener.SetVisible(EditorPosition.Minimum, false);
                    _axisSettingsControlModelListener.SetVisible(EditorPosition.Length, false);
                    _axisSettingsControlModelListener.SetVisible(EditorPosition.TickMarks, false);
                }

            }

            // Coordinates
            _axisSettingsControlModelListener.ShowDisplayMode(_axisSettingsWorkingCopy.Mode);
            // Safe at this point because AdjustAccessibility reads TickMarkFixedSpacing from the
            // working copy assigned at the start of this method.
            AdjustAccessibility(_axisSettingsWorkingCopy.Mode);
            _axisSettingsControlModelListener.ShowMinimumValue(this.ValueToStr(_axisSettingsWorkingCopy.MinVal));
            _axisSettingsControlModelListener.ShowMaximumValue(this.ValueToStr(_axisSettingsWorkingCopy.MaxVal));
            _axisSettingsControlModelListener.ShowRange(this.ValueToStr(_axisSettingsWorkingCopy.Range));

            // Grid
            _axisSettingsControlModelListener.ShowGrid(_axisSettingsWorkingCopy.DrawGrid);
            _axisSettingsControlModelListener.SetEnabled(EditorPosition.GridColor, _axisSettingsWorkingCopy.DrawGrid);

            /* Extended settings 'Styles' */
            IAxisSettings3 axisSettings3 = _axisSettingsWorkingCopy as IAxisSettings3;
            // style grid color
            INamedStyleColor gridStyleColor = null;
            // The plain ARGB grid colour is always sent to the view. A style colour is sent only
            // when the settings implement IAxisSettings3; otherwise it stays null.
            int gridColor = _axisSettingsWorkingCopy.GridColor.ToArgb();

            // styleFont
            INamedFontDescription styleFont = null;
            // Without IAxisSettings3 there is no stored style font, so the axis font is wrapped.
            // With it, a saved style font takes precedence over the axis font.
            if (null == axisSettings3)
            {
                styleFont = DeriveNamedStyleFont(null, _axisSettingsWorkingCopy.Font);
            }
            else
            {
                gridStyleColor = axisSettings3.GridStyleColor;
                styleFont = DeriveNamedStyleFont(axisSettings3.StyleFont, axisSettings3.Font);
            }

            _axisSettingsControlModelListener.ShowStyleColors(_styleColors);
            _axisSettingsControlModelListener.ShowGridColor(gridStyleColor, gridColor);

            // Description
            _axisSettingsControlModelListener.ShowDescription(_axisSettingsWorkingCopy.DrawDescription);
            _axisSettingsControlModelListener.SetEnabled(EditorPosition.DescriptionText, _axisSettingsWorkingCopy.DrawDescription);
            // This overload takes a string and fills the text box; the bool overload above sets
            // the check box.
            _axisSettingsControlModelListener.ShowDescription(_axisSettingsWorkingCopy.Description);

            // Tick marks
            _stTickMarkDistance = ValueToStr(_axisSettingsWorkingCopy.TickMarkFixedDistance);
            _axisSettingsControlModelListener.ShowFixedSpacing(_axisSettingsWorkingCopy.TickMarkFixedSpacing);
            _axisSettingsControlModelListener.ShowTickMarkDistance(_stTickMarkDistance);
            _axisSettingsControlModelListener.ShowTickMarkSubdivisions(_axisSettingsWorkingCopy.TickMarkFixedSubdivisions);

            // font
            _axisSettingsControlModelListener.ShowStyleFonts(_styleFonts);
            _axisSettingsControlModelListener.ShowFont(styleFont);
        }


        /// <summary>
        /// Raised from ValueChanged after each change callback that reaches it, whether or not
        /// errors are recorded.
        /// </summary>
        public event EventHandler ConfigChanged;

        /// <summary>
        /// The mode is stored first because AdjustAccessibility, GetRange and both tick-mark checks
        /// read it from the working copy. The tick checks rerun because the range they compare
        /// against depends on the mode.
        /// </summary>
        public void DisplayModeChanged(EAxisScaleMode eAxisScaleMode)
        {
            _axisSettingsWorkingCopy.Mode = eAxisScaleMode;
            AdjustAccessibility(eAxisScaleMode);

            // The parsed distance is discarded; the call is made only to refresh the shown error.
            // Tick-mark errors are displayed but never added to _htErrors, so they do not block
            // HasValidConfiguration.
            double dummy = 0.0;
            CheckTickMarkDistance(out dummy);
            // This int overload validates the stored count without parsing any text.
            CheckTickMarkSubdivisions(_axisSettingsWorkingCopy.TickMarkFixedSubdivisions);

            ValueChanged();
        }

        /// <summary>
        /// Both texts are needed because the order check compares them; passing true attaches an
        /// order error to the Minimum editor. The working copy changes only on success, so invalid
        /// text keeps the previous limits.
        /// </summary>
        public void MinimumValueChanged(string stMinimumValue, string stMaximumValue)
        {
            // min/max
            double dMin = 0;
            double dMax = 0;

            // Example: min "10" and max "5" both parse, but 10 < 5 is false, so the order error
            // shows on Minimum and MinVal and MaxVal stay unchanged.
            bool isSuccess = CheckMinMax(true, stMinimumValue, stMaximumValue, out dMin, out dMax);

            if (isSuccess)
            {
                _axisSettingsWorkingCopy.MinVal = dMin;
                _axisSettingsWorkingCopy.MaxVal = dMax;
            }

            // tick mark
            double dummy = 0.0;
            // In Fixed mode the range is MaxVal minus MinVal, so new limits change the
            // range-to-distance ratio checked here.
            CheckTickMarkDistance(out dummy);
            CheckTickMarkSubdivisions(_axisSettingsWorkingCopy.TickMarkFixedSubdivisions);

            // Reached on failure too, so ConfigChanged still fires; the buffer recalculation is
            // skipped while an error is recorded.
            ValueChanged();
        }

        public void MaximumValueChanged(string stMinimumValue, string stMaximumValue)
        {
            // min/max
            double dMin = 0;
            double dMax = 0;

            // Passing false attaches an order error to the Maximum editor, the one the user just
            // edited.
            bool isSuccess = CheckMinMax(false, stMinimumValue, stMaximumValue, out dMin, out dMax);

            if (isSuccess)
            {
                _axisSettingsWorkingCopy.MaxVal = dMax;
                _axisSettingsWorkingCopy.MinVal = dMin;
            }

            // tick mark
            double dummy = 0.0;
            CheckTickMarkDistance(out dummy);
            CheckTickMarkSubdivisions(_axisSettingsWorkingCopy.TickMarkFixedSubdivisions);

            ValueChanged();
        }

        /// <summary>
        /// Range is the span used in FixedWithFixedRange mode. CheckLength only shows the message,
        /// so this method keeps the error set itself.
        /// </summary>
        public void LengthChanged(string stLength)
        {
            double d = 0;
            if (CheckLength(stLength, out d))
            {
                _axisSettingsWorkingCopy.Range = d;
                this.RemoveError(EditorPosition.Length);
            }
            else
                this.AddError(EditorPosition.Length);

            // tick mark
            double dummy = 0.0;
            CheckTickMarkDistance(out dummy);
            CheckTickMarkSubdivisions(_axisSettingsWorkingCopy.TickMarkFixedSubdivisions);

            ValueChanged();
        }

        /// <summary>
        /// The colour picker is enabled only while the grid is drawn.
        /// </summary>
        public void GridChanged(bool bGrid)
        {
            _axisSettingsWorkingCopy.DrawGrid = bGrid;
            _axisSettingsControlModelListener.SetEnabled(EditorPosition.GridColor, bGrid);
            ValueChanged();
        }

        /// <summary>
        /// color is dereferenced below, so it must not be null. The style colour is kept when
        /// supported, while GridColor always receives its OriginalColor so plain IAxisSettings
        /// readers see the chosen colour.
        /// </summary>
        public void GridColorChanged(INamedStyleColor color)
        {
            // IAxisSettings3 has Styles
            IAxisSettings3 axisSettings3 = _axisSettingsWorkingCopy as IAxisSettings3;
            if (null != axisSettings3)
            {
                axisSettings3.GridStyleColor = color;
            }
            // update current color
            _axisSettingsWorkingCopy.GridColor = color.OriginalColor;
            ValueChanged();
        }

        public void DescriptionChanged(bool bDescriptionAvailable)
        {
            _axisSettingsWorkingCopy.DrawDescription = bDescriptionAvailable;
            _axisSettingsControlModelListener.SetEnabled(EditorPosition.DescriptionText, bDescriptionAvailable);
            ValueChanged();
        }

        public void DescriptionChanged(string stDescriptionText)
        {
            _axisSettingsWorkingCopy.Description = stDescriptionText;
            ValueChanged();
        }

        /// <summary>
        /// font must not be null. The name and size are written into the existing Font object;
        /// style flags are copied only when that object implements IFontDesc2.
        /// </summary>
        public void FontChanged(INamedFontDescription font)
        {
            IAxisSettings3 axisSettings3 = _axisSettingsWorkingCopy as IAxisSettings3;
            // keep the chosen style font so the axis font follows it
            if (null != axisSettings3)
            {
                axisSettings3.StyleFont = font;
            }
            // update font properties
            _axisSettingsWorkingCopy.Font.Name = font.Name;
            _axisSettingsWorkingCopy.Font.Size = (float)font.Size;
            IFontDesc2 axisFont = _axisSettingsWorkingCopy.Font as IFontDesc2;
            if (null != axisFont)
            {
                axisFont.Flags = Utils.GetFontFlags(font.Style);
            }

            ValueChanged();
        }

        /// <summary>
        /// This only re-enables editors. The distance and subdivision editors depend on both fixed
        /// spacing and mode, and their values are not revalidated here.
        /// </summary>
        public void FixedSpacingChanged(bool bFixedSpacing)
        {
            //setting tick mark fixed spacing
            this._axisSettingsWorkingCopy.TickMarkFixedSpacing = bFixedSpacing;

            // enable distributions.
            AdjustAccessibility(_axisSettingsWorkingCopy.Mode);

            ValueChanged();
        }

        /// <summary>
        /// The text is buffered even when invalid, so later revalidations use what the user typed.
        /// CheckTickMarkDistance leaves the distance at 0 when checks are skipped or parsing fails,
        /// and such a value is neither stored nor signalled.
        /// </summary>
        public void TickMarkDistanceChanged(string stDistance)
        {
            // check and parse tick mark distance
            _stTickMarkDistance = stDistance;
            double dDistance = 0;

            CheckTickMarkDistance(out dDistance);

            if (Math.Abs(dDistance) > 1e-10)
            {
                _axisSettingsWorkingCopy.TickMarkFixedDistance = dDistance;
                ValueChanged();
            }
        }

        /// <summary>
        /// If the text does not parse, TryParse sets the count to 0, so "abc" stores nothing and
        /// ValueChanged is not called.
        /// </summary>
        public void TickMarkSubdivisionsChanged(string stCountSubdivisions)
        {
            int iCountSubdivisions = 1;
            CheckTickMarkSubdivisions(stCountSubdivisions, ref iCountSubdivisions);
            if (0 < iCountSubdivisions)
            {
                _axisSettingsWorkingCopy.TickMarkFixedSubdivisions = iCountSubdivisions;
                ValueChanged();
            }
        }

        #endregion


        #region Private methods

        /// <summary>
        /// The time axis is parsed as a duration at the current resolution; other axes are parsed
        /// as IEC numeric literals into a double.
        /// </summary>
        private bool ParseAxisVal(string st, out double d)
        {
            if (_eAxis == EAxis.TimeAxis)
                return TraceConfigurationUtilitiesWrapper.ParseDuration(st, _bMicroSeconds, out d);
            else
                return APEnvironment.TraceConfigurationUtilities.ParseIECToDouble(st, out d);
        }

        /// <summary>
        /// Check a value of the minimum and the maximum.
        /// </summary>
        private bool CheckMinMax(bool bMin, string stMinVal, string stMaxVal, out double dMin, out double dMax)
        {
            // The checks run in stages, each only if the previous one succeeded. eError and
            // stError are overwritten per stage, so on failure they describe the first check that
            // failed.
            dMin = 0.0;
            dMax = 0.0;
            bool bSuccess = true;
            EditorPosition eError = EditorPosition.Undefined;
            string stError = string.Empty;

            // check minimum val
            if (bSuccess)
            {
                bSuccess = ParseAxisVal(stMinVal, out dMin);
                eError = EditorPosition.Minimum;
                stError = Strings.ErrInvalidFormat;
            }

            // check maximum val
            if (bSuccess)
            {
                bSuccess = ParseAxisVal(stMaxVal, out dMax);
                eError = EditorPosition.Maximum;
                stError = Strings.ErrInvalidFormat;
            }

            // check relation of min and max
            if (bSuccess)
            {
                // The comparison is strict, so equal limits such as 5 and 5 are rejected.
                bSuccess = dMin < dMax;
                if (bMin)
                    eError = EditorPosition.Minimum;
                else
                    eError = EditorPosition.Maximum;
                stError = Strings.ErrMinNotLessThanMax;

            }

            // finalize errors
            if (bSuccess)
            {
                // Both editors are cleared because an order error may have been shown on the other
                // one earlier. For example, a bad minimum can be fixed by raising the maximum.
                _axisSettingsControlModelListener.ShowError(EditorPosition.Minimum, string.Empty);
                _axisSettingsControlModelListener.ShowError(EditorPosition.Maximum, string.Empty);
                this.RemoveError(EditorPosition.Minimum);
                this.RemoveError(EditorPosition.Maximum);
            }
            else
            {
                // Only the failing editor is marked; any earlier entry for the other limit stays
                // in the error set.
                _axisSettingsControlModelListener.ShowError(eError, stError);
                this.AddError(eError);
            }

            return bSuccess;
        }

        /// <summary>
        /// Shows or clears the Length message; the caller updates the error set from the return
        /// value.
        /// </summary>
        private bool CheckLength(string stLength, out double d)
        {
            d = 0.0;
            bool bSuccess = true;
            string stError = string.Empty;

            if (bSuccess)
            {
                bSuccess = this.ParseAxisVal(stLength, out d);
                stError = Strings.ErrInvalidFormat;
            }

            if (bSuccess)
            {
                // Zero is rejected as well as negative values, so "0" fails with
                // ErrLengthNotPositive.
                bSuccess = 0 < d;
                stError = Strings.ErrLengthNotPositive;
            }

            if (bSuccess)
                stError = string.Empty;

            _axisSettingsControlModelListener.ShowError(EditorPosition.Length, stError);
            return bSuccess;
        }

        /// <summary>
        /// The formatter follows the same axis and resolution split as ParseAxisVal: LTIME text for
        /// microseconds, TIME text for milliseconds, and plain numbers for value axes.
        /// </summary>
        private string ValueToStr(double dValue)
        {
            if (_eAxis == EAxis.TimeAxis)
            {
                if (this._bMicroSeconds)
                    return APEnvironment.TraceConfigurationUtilities.LTimeToStr(dValue, 1);
                else
                    return TraceConfigurationUtilitiesWrapper.TimeToStr(dValue, 1);
            }
            else
                return APEnvironment.TraceConfigurationUtilities.ValueToStr(dValue, 1);
        }

        /// <summary>
        /// AutoAdjust disables min, max and length. Fixed enables only min and max.
        /// FixedWithFixedRange enables only length. Any other mode value matches no case and leaves
        /// these three editors as they were.
        /// </summary>
        private void AdjustAccessibility(EAxisScaleMode eAxisScaleMode)
        {
            switch (eAxisScaleMode)
            {
                case EAxisScaleMode.AutoAdjust:
                    _axisSettingsControlModelListener.SetEnabled(EditorPosition.Minimum, false);
                    _axisSettingsControlModelListener.SetEnabled(EditorPosition.Maximum, false);
                    _axisSettingsControlModelListener.SetEnabled(EditorPosition.Length, false);
                    break;
                case EAxisScaleMode.Fixed:
                    _axisSettingsControlModelListener.SetEnabled(EditorPosition.Minimum, true);
                    _axisSettingsControlModelListener.SetEnabled(EditorPosition.Maximum, true);
                    _axisSettingsControlModelListener.SetEnabled(EditorPosition.Length, false);
                    break;
                case EAxisScaleMode.FixedWithFixedRange:
                    _axisSettingsControlModelListener.SetEnabled(EditorPosition.Minimum, false);
                    _axisSettingsControlModelListener.SetEnabled(EditorPosition.Maximum, false);
                    _axisSettingsControlModelListener.SetEnabled(EditorPosition.Length, true);
                    break;
            }

            // The tick section and the fixed-spacing toggle follow the mode alone. Distance and
            // subdivisions also need fixed spacing switched on.
            bool enabled = (EAxisScaleMode.AutoAdjust != eAxisScaleMode);
            _axisSettingsControlModelListener.SetEnabled(EditorPosition.TickMarks, enabled);

            _axisSettingsControlModelListener.SetEnabled(EditorPosition.FixedSpacing, enabled);
            enabled = enabled && _axisSettingsWorkingCopy.TickMarkFixedSpacing;
            _axisSettingsControlModelListener.SetEnabled(EditorPosition.TickMarkDistance, enabled);
            _axisSettingsControlModelListener.SetEnabled(EditorPosition.TickMarkSubdivisions, enabled);
        }

        /// <summary>
        /// The event fires first, regardless of errors. The buffer size is recalculated only for
        /// the time axis with no recorded errors, using the range taken from the working copy, the
        /// task cycle time and EveryNCycles.
        /// </summary>
        private void ValueChanged()
        {
            // The null check skips raising the event when no handler is attached, which would
            // otherwise throw NullReferenceException.
            if (null != ConfigChanged)
            {
                ConfigChanged(this, new EventArgs());
            }

            // check buffer size
            if (EAxis.TimeAxis == _eAxis && 0 == _htErrors.Count)
            {
                ulong ulTimeAxisRange = Utils.GetTimeAxisRange(_axisSettingsWorkingCopy, _bMicroSeconds);
                Utils.CalculateBufferSize(
                    ulTimeAxisRange,
                    _ulTaskCycleTimeMicros,
                    _traceMgrPacketWorkingCopy.EveryNCycles,
                    _traceMgrPacketWorkingCopy);
            }
        }

        /// <summary>
        /// Validates the buffered text rather than an argument, and only when fixed spacing is on
        /// and the mode is not AutoAdjust; otherwise it succeeds and clears the message. The ratio
        /// of range to distance must lie in (1, 20]. With range 100: 10 gives 10 and passes, 4
        /// gives 25 and is too small, 100 gives 1 and is too large.
        /// </summary>
        private bool CheckTickMarkDistance(out double dDistance)
        {
            dDistance = 0.0;
            bool bSuccess = true;
            string stError = null;
            // Computed from the current mode, so callers must store a new mode or new limits
            // before calling.
            double dRange = GetRange();

            if (_axisSettingsWorkingCopy.TickMarkFixedSpacing && EAxisScaleMode.AutoAdjust != _axisSettingsWorkingCopy.Mode)
            {
                if (bSuccess)
                {
                    bSuccess = this.ParseAxisVal(_stTickMarkDistance, out dDistance);
                    stError = Strings.ErrInvalidFormat;
                }

                if (bSuccess)
                {
                    bSuccess = 0 < dDistance;
                    stError = Strings.ErrTickMarkDistanceNotPositive;
                }

                if (bSuccess)
                {
                    bSuccess = dRange / dDistance <= 20;
                    stError = Strings.ErrTickMarkDistanceTooSmall;
                }

                if (bSuccess)
                {
                    bSuccess = dRange / dDistance > 1;
                    stError = Strings.ErrTickMarkDistanceTooLarge;
                }
            }

            // An empty string clears any message previously shown on the distance editor.
            if (bSuccess)
                stError = string.Empty;

            _axisSettingsControlModelListener.ShowError(EditorPosition.TickMarkDistance, stError);

            return bSuccess;
        }

        /// <summary>
        /// Passing null text skips parsing, so only the 1 to 10 range check applies to the given
        /// count.
        /// </summary>
        private bool CheckTickMarkSubdivisions(int iCountSubdivisions)
        {
            return CheckTickMarkSubdivisions(null, ref iCountSubdivisions);
        }

        /// <summary>
        /// When text is given, TryParse overwrites the ref count, with 0 on failure, so callers see
        /// the parsed value. Null text keeps the count that was passed in.
        /// </summary>
        private bool CheckTickMarkSubdivisions(string stTickMarkSubdivisions, ref int iCountSubdivisions)
        {
            bool bSuccess = true;
            string stError = null;

            if (_axisSettingsWorkingCopy.TickMarkFixedSpacing && (EAxisScaleMode.AutoAdjust != _axisSettingsWorkingCopy.Mode))
            {
                if (bSuccess )
                {
                    if (null != stTickMarkSubdivisions)
                    {
                        bSuccess = int.TryParse(stTickMarkSubdivisions, System.Globalization.NumberStyles.Integer, System.Globalization.NumberFormatInfo.InvariantInfo, out iCountSubdivisions);
                        stError = Strings.ErrInvalidFormat;
                    }
                }

                if (bSuccess)
                {
                    bSuccess = 0 < iCountSubdivisions;
                    stError = Strings.ErrTickMarkSubdivisionsNotPositive;
                }

                if (bSuccess)
                {
                    // Together with the check above, accepted counts are 1 through 10; for example
                    // 11 shows ErrTickMarkSubdivisionsTooMany.
                    bSuccess = iCountSubdivisions <= 10;
                    stError = Strings.ErrTickMarkSubdivisionsTooMany;
                }
            }

            if (bSuccess)
                stError = string.Empty;

            _axisSettingsControlModelListener.ShowError(EditorPosition.TickMarkSubdivisions, stError);

            return bSuccess;
        }


        /// <summary>
        /// Range used by the tick-distance check. AutoAdjust gives 0, which is never divided
        /// because that check is skipped in AutoAdjust. Fixed gives MaxVal minus MinVal, e.g. 10
        /// and 60 give 50. FixedWithFixedRange uses Range directly.
        /// </summary>
        private double GetRange()
        {
            double dRange = 0.0;
            switch (_axisSettingsWorkingCopy.Mode)
            {
                case EAxisScaleMode.AutoAdjust:
                    dRange = 0.0;
                    break;
                case EAxisScaleMode.Fixed:
                    dRange = _axisSettingsWorkingCopy.MaxVal - _axisSettingsWorkingCopy.MinVal;
                    break;
                case EAxisScaleMode.FixedWithFixedRange:
                    dRange = _axisSettingsWorkingCopy.Range;
                    break;
            }

            return dRange;
        }

        /// <summary>
        /// The base properties are always copied, and font name and size are written into the
        /// target's existing Font, so both Font objects must be non-null. Flags, tick marks and
        /// style fields are copied only when both objects implement IFontDesc2, IAxisSettings2 or
        /// IAxisSettings3 respectively.
        /// </summary>
        internal static void CopyTo(IAxisSettings source, IAxisSettings target)
        {
            target.Color = source.Color;
            target.Description = source.Description;
            target.DrawDescription = source.DrawDescription;
            target.DrawGrid = source.DrawGrid;

            target.Font.Name = source.Font.Name;
            target.Font.Size = source.Font.Size;
            if (target.Font is IFontDesc2 && source.Font is IFontDesc2)
            {
                ((IFontDesc2)target.Font).Flags = ((IFontDesc2)source.Font).Flags;
            }

            target.GridColor = source.GridColor;
            target.MaxVal = source.MaxVal;
            target.MinVal = source.MinVal;
            target.Mode = source.Mode;
            target.Range = source.Range;

            // for tick marks
            IAxisSettings2 axisSettings2 = source as IAxisSettings2;
            // With only one side implementing IAxisSettings2, the target keeps its own tick-mark
            // settings.
            IAxisSettings2 targetAxisSettings2 = target as IAxisSettings2;
            if (null != axisSettings2 && null != targetAxisSettings2)
            {
                targetAxisSettings2.TickMarkFixedSpacing = axisSettings2.TickMarkFixedSpacing;
                targetAxisSettings2.TickMarkFixedDistance = axisSettings2.TickMarkFixedDistance;
                targetAxisSettings2.TickMarkFixedSubdivisions = axisSettings2.TickMarkFixedSubdivisions;
            }

            // for styles
            IAxisSettings3 axisSettings3 = source as IAxisSettings3;
            // The style colour and style font are copied as references; the plain GridColor and
            // font copied above still carry the effective values.
            IAxisSettings3 targetAxisSettings3 = target as IAxisSettings3;
            if (null != axisSettings3 && null != targetAxisSettings3)
            {
                // for grid
                targetAxisSettings3.GridStyleColor = axisSettings3.GridStyleColor;

                // for font
                targetAxisSettings3.StyleFont = axisSettings3.StyleFont;
            }
        }
        #endregion
    }
}
