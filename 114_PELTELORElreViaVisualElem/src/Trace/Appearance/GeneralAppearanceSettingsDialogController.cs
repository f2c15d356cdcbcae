/*
 * Turns stored axis and diagram settings into plot configurations, and runs the appearance dialog
 * on a working copy of those settings. The constructor copies the packet's appearance into a
 * freshly created default object, so edits stay local until SaveChanges copies them back.
 * Initialize pushes the working copy into the view and the axis controllers. View callbacks and
 * ConfigChanged events then change the working copy, rebuild the preview through
 * CnfH.CnvtAxisSettings and recheck whether OK may be enabled. _yAxisControllers holds the common
 * Y axis at index 0 and additional axis k (0-based) at index k+1, and every add, delete and reset
 * keeps that list, the view's controls and the diagram's AdditionalYAxes array in step.
 */
using System;
using PELTELOR.ElreVia.FPlot;
using System.Collections.Generic;
using System.Drawing;
using PELTELOR.ElreVia.TraceObject;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.VisualStyles;
using PELTELOR.ElreVia.VisualElem.Trace.Appearance.Axis;
using PELTELOR.ElreVia.VisualElem.Trace.Common;
using PELTELOR.ElreVia.VisualElem.Trace.Objects;

namespace PELTELOR.ElreVia.VisualElem.Trace.Appearance
{
    /// <summary>
    /// Provides common functionality.
    /// </summary>
    internal static partial class CnfH
    {
        /// <summary>
        /// Builds a plot axis configuration from axis settings. Label color, font and description
        /// come from the settings. The grid color is the plain GridColor unless the settings carry
        /// a named grid style color, which is then resolved against the visualization style. Major
        /// and minor scales share the label color and grid switch but differ in tick length (8 vs
        /// 5). The minor grid color is the major grid color passed through ChangeLuminance with
        /// 3.0. The tag is stored unchanged; the controller passes an AxisViewSettings there.
        /// </summary>
        public static PlotAxisConfig CnvtAxisSettings(IAxisSettings ac, PlotAxisConfig.EType type, object tag, bool bMicroSeconds, IVisualizationStyle visualizationStyle, ICollection<IVisualizationStyleEntry> styleColors)
        {
            // A direct cast, so the settings must implement IAxisSettings2 or an
            // InvalidCastException is thrown, unlike the optional 'as' checks further down.
            IAxisSettings2 ac2 = (IAxisSettings2)ac;
            PlotAxisConfig result = new PlotAxisConfig(type);
            result.bDrawDescription         = ac.DrawDescription;
            result.bLabelMajorTickMarks     = true;
            result.colLabel                 = ac.Color;
            result.dTickMarkBaseDistance    = 1.0;
            result.dTickMarkFixedDistance   = ac2.TickMarkFixedDistance;
            result.iTickMarkFixedSubdivisions = ac2.TickMarkFixedSubdivisions;
            result.stDescription            = ac.Description;
            // Font style flags stay zero (no style) when the font does not implement IFontDesc2.
            FontStyleFlags fsFlags          = (FontStyleFlags)0;
            IFontDesc2 imdft                = ac.Font as IFontDesc2;
            if (null != imdft)
            {
                // The flags are narrowed to ushort before being converted to FontStyleFlags.
                fsFlags = (FontStyleFlags)(ushort)imdft.Flags;
            }
            result.fntLabel                 = new FontConfig(ac.Font.Name, ac.Font.Size, fsFlags);
            // The plain grid color is the fallback; it is replaced only when the settings
            // implement IAxisSettings3 and actually hold a named grid style color.
            Color colGrid = ac.GridColor;
            IAxisSettings3 ac3 = ac as IAxisSettings3;
            if (null != ac3)
            {
                if (null != ac3.GridStyleColor)
                {
                    // The ARGB value of the plain grid color is handed over as the fallback value
                    // for deriving the effective style color.
                    colGrid = Utils.DeriveEffectiveStyleColor(visualizationStyle, styleColors, ac3.GridStyleColor, ac.GridColor.ToArgb());
                }
            }
            result.sclMajor                 = CreateAxisScaleConfig(ac.Color,  8.0, ac.DrawGrid, colGrid);
            result.sclMinor                 = CreateAxisScaleConfig(ac.Color,  5.0, ac.DrawGrid, APEnvironment.TraceConfigurationUtilities.ChangeLuminance(colGrid, 3.0));
            // Growth factors depend on the axis type and, for the time axis, on the resolution;
            // shrink divisors below are the same for every type.
            result.eTickMarkGrowFactors     = GetDefaultTickGrowFactors(type, bMicroSeconds);
            result.eTickMarkShrinkDivisors  = GetDefaultTickShrinkDivisors();
            // May be null for an axis type other than TIME or Y.
            result.tValueToStr              = GetValueToStr(type, bMicroSeconds);
            result.tag                      = tag;
            return result;
        }


        /// <summary>
        /// Axis line and tick marks use a solid pen in the axis color; the grid uses a dotted pen
        /// in the grid color, whether or not the grid is switched on.
        /// </summary>
        private static AxisScaleConfig CreateAxisScaleConfig(Color col, double dTickMarkLength, bool bGrid, Color colGrid)
        {
            AxisScaleConfig result = new AxisScaleConfig();
            result.pen                      = new PenConfig(col, EDashing.SOLID);
            result.dTickMarkLength          = dTickMarkLength;
            result.bGrid                    = bGrid;
            result.penGrid                  = new PenConfig(colGrid, EDashing.DOTTED);
            return result;

        }


        /// <summary>
        /// Determines the default tick grow factors for time and Y axis.
        /// </summary>
        /// <param name="type">
        /// The axis type for which to set up the tick grow factors.
        /// </param>
        /// <param name="bMicroSeconds">
        /// <list type="bullet">
        ///	 <item>
        ///   <term>true</term>
        ///	  <description>
        ///    trace manager resolution is microseconds
        /// </description>
        /// </item>
        /// <item>
        ///   <term>false</term>
        ///	  <description>
        ///	  trace manager resolution is milliseconds
        /// </description>
        /// </item>
        /// </list>
        /// </param>
        /// <returns>
        /// The enumerable of tick grow factors.
        /// </returns>
        private static IEnumerable<uint> GetDefaultTickGrowFactors(PlotAxisConfig.EType type, bool bMicroSeconds)
        {
            // The time axis steps through fixed factor tuples before the open-ended
            // Util.CyclicEnum(5, 2) part. The products are: t005 = 5·2·5·2·5·2 = 1000, t01 =
            // 10·3·2·10·3·2 = 3600, t02 = 6·2·2 = 24. In millisecond mode the cumulative step
            // after t005, t01 and t02 is 1000, 3,600,000 and 86,400,000. Microsecond mode puts one
            // more t005 in front, so it reaches the same cumulative products after a further
            // factor of 1000.
            switch (type)
            {
                case PlotAxisConfig.EType.TIME:
                {
                    IEnumerable<uint> t005 = Fun.Tuple<uint>(5, 2, 5, 2, 5, 2);
                    IEnumerable<uint> t01  = Fun.Tuple<uint>(10, 3, 2, 10, 3, 2);
                    IEnumerable<uint> t02  = Fun.Tuple<uint>(6, 2, 2);
                    if (bMicroSeconds)
                    {
                        // Microsecond resolution
                        return Fun.Join(t005, t005, t01, t02, Util.CyclicEnum(5, 2));
                    }
                    else
                    {
                        // Millisecond resolution
                        return
                            Fun.Join
                            (   t005,
                                t01,
                                t02,
                                Util.CyclicEnum(5, 2));
                    }
                }
            
                // Y axis growth factors come from Util.CyclicEnum(2, 5), with no resolution
                // dependency.
                case PlotAxisConfig.EType.Y:
                {
                    return Util.CyclicEnum(2, 5);
                }

            }
            // Reached only for an axis type not handled above; Debug.Fail acts only in debug
            // builds, and the caller then stores a null factor sequence.
            System.Diagnostics.Debug.Fail("Internal error");
            return null;
        }


        /// <summary>
        /// Determines the default tick shrink divisors for time and Y axis.
        /// </summary>
        /// <returns>
        /// The enumerable of tick shrink divisors.
        /// </returns>
        private static IEnumerable<uint> GetDefaultTickShrinkDivisors()
        {
            // Shared by every axis type.
            return Util.CyclicEnum(2, 5);
        }


        /// <summary>
        /// The label formatter of an axis: the time axis shows (logical) time, the value axis plain
        /// values.
        /// </summary>
        private static TValueToStr GetValueToStr(PlotAxisConfig.EType type, bool bMicroSeconds)
        {
            // The utilities instance is fetched once, and each branch binds a delegate to one of
            // its methods.
            ITraceConfigurationUtilities2 utilities = APEnvironment.TraceConfigurationUtilities;
            switch (type)
            {
                case PlotAxisConfig.EType.TIME:
                    // Microsecond resolution uses LTimeToStr and millisecond resolution uses
                    // TimeToStr, matching the resolution used for the growth factors.
                    if (bMicroSeconds)
                        return new TValueToStr(utilities.LTimeToStr);
                    return new TValueToStr(utilities.TimeToStr);
                case PlotAxisConfig.EType.Y:
                    return new TValueToStr(utilities.ValueToStr);
                default:
                    return null;
            }
        }


        /// <summary>
        /// Creates and initializes an AxisViewSettings object based on IAxisSettings interface.
        /// </summary>
        /// <param name="ac"> expected to implement IAxisSettings interface,</param>
        /// <returns></returns>
        public static AxisViewSettings CreateViewSettings(IAxisSettings ac)
        {
            // Copies Mode, MinVal, MaxVal and Range into a new AxisViewSettings; the preview
            // properties pass it as the axis tag.
            return new AxisViewSettings(ac.Mode, ac.MinVal, ac.MaxVal, ac.Range);
        }

    }

    #region AppearanceSettingsDialogController


    /// <summary>
    /// Controller for the trace appearence dialog.
    /// </summary>
    internal sealed class AppearanceSettingsDialogController : IAppearanceSettingsDialogViewListener
    {


        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="appearanceSettingsDialogModelListener">
        /// The trace appearance settings dialog model to control.
        /// </param>
        /// <param name="traceMgrPacketWorkingCopy">
        /// An object to work on, originally the loaded trace manager packet.
        /// </param>
        /// <param name="xAxisController">
        /// The x axis controller.
        /// </param>
        /// <param name="yAxisController">
        /// The y axis controller.
        /// </param>
        /// <param name="eConsumer">
        /// Indicates whether configured by trend trace manager.
        /// </param>
        internal AppearanceSettingsDialogController(IAppearanceSettingsDialogModelListener appearanceSettingsDialogModelListener, 
            ITraceMgrPacket traceMgrPacketWorkingCopy, IAxisSettingsControlViewListener xAxisController, 
            IAxisSettingsControlViewListener yAxisController, 
            int iProjectHandle,
            Guid gdVisualization,
            ETraceMgrPacketConsumer eConsumer)
        {
            // The order matters: the working copy is created from defaults and then filled from
            // the packet's appearance. Dialog edits therefore never reach the packet before
            // SaveChanges.
            _appearanceSettingsDialogModelListener  = appearanceSettingsDialogModelListener;
            _appearanceSettingsWorkingCopy          = AppearanceSettings.CreateDefault();
            // This is the packet's own Appearance object; SaveChanges writes the working copy back
            // into it in place.
            _appearanceSettingsOriginal             = traceMgrPacketWorkingCopy.Appearance;
            CopyTo(_appearanceSettingsOriginal, _appearanceSettingsWorkingCopy);
            _traceMgrPacketWorkingCopy              = traceMgrPacketWorkingCopy;
            _xAxisController                        = xAxisController;
            // Index 0 is always the common Y axis controller; additional axis controllers are
            // appended behind it by AddAdditionalYAxis.
            _yAxisControllers                       = new List<IAxisSettingsControlViewListener>();
            _yAxisControllers.Add(yAxisController);
            _eConsumer                              = eConsumer;
            _iProjectHandle                         = iProjectHandle;
            _gdVisualization                        = gdVisualization;
            // The time axis and common Y axis controllers are subscribed once here and never
            // unsubscribed; Reset unsubscribes only additional axis controllers.
            xAxisController.ConfigChanged          += OnAxisConfigChangedEventHandler;
            yAxisController.ConfigChanged          += OnAxisConfigChangedEventHandler;
            // The scaler is built on the working copy object, which stays the same instance for
            // the controller's lifetime.
            _scaler                                 = new FixedScaler(_appearanceSettingsWorkingCopy);
            string stError                          = null;
            // Both calls write into the same stError variable, and its value is not read
            // afterwards.
            _styleColors                            = Utils.GetStyleColors(iProjectHandle, gdVisualization, out stError);
            _visualizationStyle                     = Utils.GetVisualizationStyle(iProjectHandle, gdVisualization, out stError);
        }


        #region IAppearanceSettingsDialogViewListener Members


        /// <summary>
        /// Fills the view from the working copy. It binds the time and common Y controllers, shows
        /// the color choices and the background mode, and then, when the diagram supports
        /// IDiagramSettings4, adds a control for each additional Y axis and picks the updater used
        /// by SaveChanges. Reset calls it again after removing the additional axis controls.
        /// </summary>
        public void Initialize()
        {
            _xAxisController.Initialize(_appearanceSettingsWorkingCopy.TimeAxis, EAxis.TimeAxis, _traceMgrPacketWorkingCopy);
            _yAxisControllers[0].Initialize(_appearanceSettingsWorkingCopy.YAxisCommon, EAxis.YCommon, _traceMgrPacketWorkingCopy);
            ShowYAxisDescription(0);

            IDiagramSettings3 diagramSettings3 = _appearanceSettingsWorkingCopy.Diagram as IDiagramSettings3;
            INamedStyleColor namedStyleColor = null;
            // The plain background color is always shown; the named style color is added only if
            // the diagram implements IDiagramSettings3.
            int intColor = _appearanceSettingsWorkingCopy.Diagram.BgColor.ToArgb();
            if(diagramSettings3 != null)
            {
                namedStyleColor = diagramSettings3.BgStyleColor;
            }
            _appearanceSettingsDialogModelListener.ShowStyleColors(_styleColors);
            _appearanceSettingsDialogModelListener.ShowBackColor(namedStyleColor, intColor);
            bool bUseBgColor = false;
            IDiagramSettings2 diagramSettings2 = _appearanceSettingsWorkingCopy.Diagram as IDiagramSettings2;
            IDiagramSettings4 diagramSettings4 = _appearanceSettingsWorkingCopy.Diagram as IDiagramSettings4;
            // IDiagramSettings4's DrawBackground takes precedence over IDiagramSettings2's
            // UseBgColor. If neither interface is present, no background mode is shown and the
            // background color editor is disabled.
            if (null != diagramSettings4)
            {
                _appearanceSettingsDialogModelListener.ShowDiagramBackground(diagramSettings4.DrawBackground);
                bUseBgColor = EDiagramBackground.DRAW == diagramSettings4.DrawBackground;
            }
            else
            {
                if (diagramSettings2 != null)
                {
                    EDiagramBackground eBg = diagramSettings2.UseBgColor ? EDiagramBackground.DRAW : EDiagramBackground.DO_NOT_DRAW;
                    _appearanceSettingsDialogModelListener.ShowDiagramBackground(eBg);
                    bUseBgColor = diagramSettings2.UseBgColor;
                }
            }
            _appearanceSettingsDialogModelListener.SetEnabled(EditorPosition.BackColor, bUseBgColor);

            if (null != diagramSettings4)
            {
                // Labels are recorded as they stand on opening, so SaveChanges can find the
                // variables bound to an axis that was renamed later. An empty label is used as a
                // key too; a repeated label keeps the last axis that carries it.
                bool bRecordLabels = null == _htPreviousAxisLabels;
                if (bRecordLabels)
                {
                    _htPreviousAxisLabels = new Dictionary<string, IAxisSettings>();
                }
                // i is the 0-based index into AdditionalYAxes; the view shows additional axis i at
                // position i+1, because position 0 is the common Y axis.
                int i = 0;
                IAxisSettings[] settingsAdditionalYaxes = diagramSettings4.AdditionalYAxes;
                foreach (IAxisSettings axisSettings in settingsAdditionalYaxes)
                {
                    // false because these axes are already in the model; passing true would append
                    // them a second time.
                    AddAdditionalYAxis(axisSettings, false);
                    // Gives an empty string when the description is hidden or empty, so all such
                    // axes share the empty key.
                    string stDescription = GetAdditionalYAxisDescrption(i);
                    if (bRecordLabels)
                    {
                        _htPreviousAxisLabels[stDescription] = axisSettings;
                    }
                    ++i;
                    // Incremented before showing the description: the first additional axis (i=0)
                    // is displayed at position 1.
                    ShowYAxisDescription(i);
                }

                // The trend manager variant edits the trend recording object found in the project,
                // and the other variant reads the variables of the packet working copy.
                if (ETraceMgrPacketConsumer.TREND_MGR == _eConsumer)
                {
                    _traceMgrVariableAxisReferenceUpdater = new TrendTraceMgrVariableAxisReferenceUpdater(_traceMgrPacketWorkingCopy, _iProjectHandle, _gdVisualization);
                }
                else
                {
                    _traceMgrVariableAxisReferenceUpdater = new TraceTraceMgrVariableAxisReferenceUpdater(_traceMgrPacketWorkingCopy);
                }
            }

            // Runs whether or not the diagram supports additional axes.
            UpdatePreview();
        }


        /// <summary>
        /// The updater exists only if Initialize found an IDiagramSettings4 diagram, and
        /// _htPreviousAxisLabels is created in the same branch, so the lookup below never meets a
        /// null dictionary. Each variable's attached label is looked up among the labels recorded
        /// on opening, and replaced by the axis's current label. Example: a variable attached to
        /// "Temp" whose axis now shows "Temp2" is set to "Temp2"; if that axis no longer draws its
        /// description, the variable's label becomes the empty string.
        /// </summary>
        public void SaveChanges()
        {
            //Change any axis reference for variables to their new axis label, if any
            if (null != _traceMgrVariableAxisReferenceUpdater)
            {
                bool bSomethingChanged = false;
                ITraceMgrVariable[] variables = _traceMgrVariableAxisReferenceUpdater.BeginUpdate();
                // Endpdate is called only when BeginUpdate returned variables; for the trend
                // updater a null result means no recording object could be obtained.
                if (null != variables)
                {
                    foreach (ITraceMgrVariable mgrVariable in variables)
                    {
                        ITraceMgrVariable4 mgrVariable4 = mgrVariable as ITraceMgrVariable4;
                        if (null != mgrVariable4
                         && !string.IsNullOrEmpty(mgrVariable4.AttachedYAxis))
                        {
                            // Trend manager contained any additional axes
                            IAxisSettings axisSettings = null;
                            // The value is the axis settings object recorded at opening, so its
                            // current Description is read here, not the one it had then.
                            if (_htPreviousAxisLabels.TryGetValue(mgrVariable4.AttachedYAxis, out axisSettings))
                            {
                                // Compare attached y axes
                                string stOriginal = mgrVariable4.AttachedYAxis;
                                // Empty when the axis description is not drawn or is empty, the
                                // same rule GetAdditionalYAxisDescrption uses for the recorded
                                // keys.
                                string stNew      = string.Empty;
                                if (axisSettings.DrawDescription
                                 && !string.IsNullOrEmpty(axisSettings.Description))
                                {
                                    stNew = axisSettings.Description;
                                }
                                // Compare original label with the new one
                                if (!stOriginal.Equals(stNew))
                                {
                                    mgrVariable4.AttachedYAxis = stNew;
                                    bSomethingChanged = true;
                                }
                            }
                        }
                    }
                    // Called even when nothing changed; the flag is passed on, and the trend
                    // updater forwards it to SetObject.
                    _traceMgrVariableAxisReferenceUpdater.Endpdate(bSomethingChanged);
                }
            }

            // Set settings for the view
            CopyTo(_appearanceSettingsWorkingCopy, _appearanceSettingsOriginal);
        }


        /// <summary>
        /// Stores the mode in DrawBackground when available, otherwise as UseBgColor through
        /// IDiagramSettings2. The background color editor is enabled only for DRAW.
        /// </summary>
        public void DiagramBackgroundChanged(EDiagramBackground eDiagramBackground)
        {
            IDiagramSettings2 diagramSettings2 = _appearanceSettingsWorkingCopy.Diagram as IDiagramSettings2;
            IDiagramSettings4 diagramSettings4 = _appearanceSettingsWorkingCopy.Diagram as IDiagramSettings4;
            bool bUseBg = EDiagramBackground.DRAW == eDiagramBackground;
            if (null != diagramSettings4)
            {
                diagramSettings4.DrawBackground = eDiagramBackground;
            }
            else
            {
                if (diagramSettings2 != null)
                {
                    diagramSettings2.UseBgColor = bUseBg;
                }
            }
            _appearanceSettingsDialogModelListener.SetEnabled(EditorPosition.BackColor, bUseBg);

            UpdatePreview();
        }


        /// <summary>
        /// color must not be null: OriginalColor is read from it unconditionally. The plain color
        /// is always stored as well, so diagrams without IDiagramSettings3 still get a color.
        /// DiagramConfig prefers the named style color when it is present.
        /// </summary>
        public void BackColorChanged(INamedStyleColor color)
        {
            IDiagramSettings3 diagramSettings3 = _appearanceSettingsWorkingCopy.Diagram as IDiagramSettings3;
            if(diagramSettings3 != null)
            {
                diagramSettings3.BgStyleColor = color;
            }
            _appearanceSettingsWorkingCopy.Diagram.BgColor = color.OriginalColor;
            UpdatePreview();
        }


        /// <summary>
        /// Falls back to fresh defaults when no user default has been stored.
        /// </summary>
        public void Reset()
        {
            IAppearanceSettings appearanceSettingsSavedForUser = UserOptions.DefaultAppearance;
            if (null == appearanceSettingsSavedForUser)
            {
                appearanceSettingsSavedForUser = AppearanceSettings.CreateDefault();
            }
            // Initialize appends additional Y axis controls again, so the ones already shown are
            // removed first.
            for (int i = _yAxisControllers.Count - 1; i > 0; --i)
            {
                // The view numbers additional axes from 0, one lower than the controller list.
                // Example: with three controllers (common plus two additional), i=2 deletes view
                // axis 1 and i=1 deletes view axis 0; controller 0 is kept.
                _appearanceSettingsDialogModelListener.DeleteAdditionalYAxis(i - 1);
                _yAxisControllers[i].ConfigChanged -= OnAxisConfigChangedEventHandler;
                _yAxisControllers.RemoveAt(i);
            }
            // After copying, Initialize re-adds one control per additional axis in the copied
            // settings and rebuilds the preview.
            CopyTo(appearanceSettingsSavedForUser, _appearanceSettingsWorkingCopy);
            Initialize();
        }


        public void UseAsDefault()
        {
            // A separate default object is filled, so the stored user default does not share the
            // working copy instance.
            IAppearanceSettings appearanceSettingsSavedForUser = AppearanceSettings.CreateDefault();            
            CopyTo(_appearanceSettingsWorkingCopy, appearanceSettingsSavedForUser);
            UserOptions.DefaultAppearance = appearanceSettingsSavedForUser;
            APEnvironment.MessageService.Information(Strings.AppearanceSavedAsDefault, string.Empty, null);
        }


        public string GetOnlineHelpUrl()
        {
            if (ETraceMgrPacketConsumer.TREND_MGR == _eConsumer)
            {
                return "core_Visualization.chm::/_visu_dlg_trend_edit_appearance.htm";
            }
            return "core_Visualization.chm::/visu_trace_edit_appearance.htm";
        }


        /// <summary>
        /// The packet's appearance reflects the dialog edits only after SaveChanges has run.
        /// </summary>
        public ITraceMgrPacket GetModifiedPackage()
        {
            return _traceMgrPacketWorkingCopy;
        }


        /// <summary>
        /// The handlers treat selection 1 as the common Y axis and 2 upward as additional axes, so
        /// deletion is enabled only for additional axes.
        /// </summary>
        public void AxisConfigurationSelected(int iWhichConfiguration)
        {            
            _appearanceSettingsDialogModelListener.SetEnabled(EditorPosition.DeleteYAxis, 1 < iWhichConfiguration);
            _iSelectedAxisConfiguration = iWhichConfiguration;
        }


        /// <summary>
        /// Only diagrams with IDiagramSettings4 support additional axes; otherwise the call does
        /// nothing. The new axis draws its description, and AddAdditionalYAxis returns the new axis
        /// count. Because the axis is appended last, that count is also its display position.
        /// Example: with two existing axes the new one is shown at position 3. If the view supplies
        /// no controller, 0 comes back and the common Y axis description is refreshed instead.
        /// </summary>
        public void AddAdditionalYAxis()
        {            
            IDiagramSettings4 diagramSettings4 = _appearanceSettingsWorkingCopy.Diagram as IDiagramSettings4;
            if (null != diagramSettings4)
            {
                AxisSettings newYAxis  = AxisSettings.CreateDefault(EAxis.AdditionalYAxis);
                newYAxis.DrawDescription = true;
                int iIndex = AddAdditionalYAxis(newYAxis, true);                                  
                ShowYAxisDescription(iIndex);
                CheckOk();
            }
        }


        /// <summary>
        /// Relies on the diagram implementing IDiagramSettings4 and on an additional axis being
        /// selected (selection 2 or more). A lower selection gives a negative index, and RemoveAt
        /// then throws. Example: selection 3 gives index 1, which removes model axis 1, view axis 1
        /// and controller 2.
        /// </summary>
        public void DeleteAdditionalYAxis()
        {
            IDiagramSettings4 diagramSettings4 = _appearanceSettingsWorkingCopy.Diagram as IDiagramSettings4;
            List<IAxisSettings> axisSettingsModel = new List<IAxisSettings>();
            // First ComboBox Item is axis common
            const int iFixedAxesOffset = 2;
            // Remember, _iSelectedAxisConfiguration is the selected comboBox item index, including axis common, that is 0
            // Offset by item list demanded fixed items
            int iWhichYAxisToDelete = _iSelectedAxisConfiguration - iFixedAxesOffset;
            // The array property cannot shrink in place, so it is copied into a list, the element
            // is removed, and the shorter array is assigned back.
            axisSettingsModel.AddRange(diagramSettings4.AdditionalYAxes);
            // Delete indexed element
	        axisSettingsModel.RemoveAt(iWhichYAxisToDelete);
            diagramSettings4.AdditionalYAxes = axisSettingsModel.ToArray();
            // Delete in controller list as well
            IAxisSettingsControlViewListener controllerToDelete = _yAxisControllers[iWhichYAxisToDelete + 1];
            _appearanceSettingsDialogModelListener.DeleteAdditionalYAxis(iWhichYAxisToDelete);
            controllerToDelete.ConfigChanged -= OnAxisConfigChangedEventHandler;
            _yAxisControllers.RemoveAt(iWhichYAxisToDelete+1);
            CheckOk();
        }

        #endregion
        

        #region AppearanceSettingsDialogController Non-public members


        /// <summary>
        /// Gets the description of an additional Y axis.
        /// </summary>
        /// <param name="iWhichAdditionalYAxis">
        /// Index of the additional Y axis.
        /// </param>
        /// <returns>
        /// The description, if drawn, otherwise an empty string.
        /// </returns>
        private string GetAdditionalYAxisDescrption(int iWhichAdditionalYAxis)
        {
            // iWhichAdditionalYAxis is 0-based. Out-of-range, null, hidden or empty descriptions
            // all give the empty string, so these cases cannot be told apart by the result.
            string stDescription = string.Empty;
            IDiagramSettings4 diagramSettings4 = _appearanceSettingsWorkingCopy.Diagram as IDiagramSettings4;
            if (null != diagramSettings4)
            {
                IAxisSettings[] additionalYAxes = diagramSettings4.AdditionalYAxes;
                if (iWhichAdditionalYAxis < additionalYAxes.Length)
                {
                    IAxisSettings axisSettings = additionalYAxes[iWhichAdditionalYAxis];
                    if (null != axisSettings
                     && axisSettings.DrawDescription
                     && !string.IsNullOrEmpty(axisSettings.Description))
                    {
                        stDescription = axisSettings.Description;
                    }
                }
            }
            return stDescription;
        }


        /// <summary>
        /// Adds an additional Y axis control to the dialog.
        /// </summary>
        /// <param name="axisSettings">
        /// The settings of the additional Y axis.
        /// </param>
        /// <param name="bAddAxisSettingsToModel">
        /// Whether to append the settings to the diagram settings as well.
        /// </param>
        /// <returns>
        /// The number of additional Y axes, or 0 if none could be added.
        /// </returns>
        private int AddAdditionalYAxis(IAxisSettings axisSettings, bool bAddAxisSettingsToModel)
        {
            // Returns the total length of AdditionalYAxes, not the number of controls added. With
            // bAddAxisSettingsToModel false, as in Initialize, that is the full model length, and
            // Initialize ignores it.
            int iNumAdditionalYAxes = 0;
            IDiagramSettings4 diagramSettings4 = _appearanceSettingsWorkingCopy.Diagram as IDiagramSettings4;
            if (null != diagramSettings4)
            {
                // The view creates the control and returns its controller; null means nothing was
                // added, and neither the controller list nor the model changes.
                IAxisSettingsControlViewListener yAxisController = _appearanceSettingsDialogModelListener.AddAdditionalYAxis();
                if (null != yAxisController)
                {
                    _yAxisControllers.Add(yAxisController);
                    yAxisController.ConfigChanged += OnAxisConfigChangedEventHandler;
                    // The controller is bound to the same settings object that is, or is about to
                    // be, in the model array.
                    yAxisController.Initialize(axisSettings, EAxis.AdditionalYAxis, _traceMgrPacketWorkingCopy);
                    if (bAddAxisSettingsToModel)
                    {
                        // AdditionalYAxes is an array property, so appending means building a
                        // longer array and assigning it back.
                        List<IAxisSettings> axisSettingsModel = new List<IAxisSettings>();
                        axisSettingsModel.AddRange(diagramSettings4.AdditionalYAxes);
                        axisSettingsModel.Add(axisSettings);
                        diagramSettings4.AdditionalYAxes = axisSettingsModel.ToArray();
                    }
                    iNumAdditionalYAxes = diagramSettings4.AdditionalYAxes.Length;
                }
            }
            return iNumAdditionalYAxes;
        }


        /// <summary>
        /// Determines whether all Y axis controllers hold a valid configuration.
        /// </summary>
        private bool HaveYAxesValidConfiguration
        {
            // Stops at the first invalid Y axis controller and shows its error only if the text is
            // non-empty. When all are valid, it clears the OK error by showing an empty string, so
            // reading this property changes the view.
            get
            {
                string stError = null;
                foreach (IAxisSettingsControlViewListener yAxisController in _yAxisControllers)
                {
                    if (!yAxisController.HasValidConfiguration(out stError))
                    {
                        if (!string.IsNullOrEmpty(stError))
                        {
                            _appearanceSettingsDialogModelListener.ShowError(EditorPosition.Ok, stError);
                        }
                        return false;
                    }
                }
                _appearanceSettingsDialogModelListener.ShowError(EditorPosition.Ok, string.Empty);
                return true;
            }
        }


        /// <summary>
        /// Checks the configuration and enables the OK button accordingly.
        /// </summary>
        private void CheckOk()
        {
            string stError = null;
            // Because of &&, the Y axes are checked only if the time axis is valid, and the time
            // axis error text is not passed to ShowError.
            bool bOk = _xAxisController.HasValidConfiguration(out stError) && HaveYAxesValidConfiguration;
            if (bOk)
            {
                IDiagramSettings4 diagramSettings4 = _appearanceSettingsWorkingCopy.Diagram as IDiagramSettings4;
                if (null != diagramSettings4)
                {
                    IAxisSettings[] additionalYAxes = diagramSettings4.AdditionalYAxes;
                    Dictionary<string, object> htDescriptions = new Dictionary<string, object>();
                    string stDuplicateError = string.Empty;
                    // Only drawn, non-empty descriptions take part, so hidden or empty labels
                    // never clash. Example: two additional axes both showing "Temp" set bOk to
                    // false at the second one, and the loop stops. The common Y axis is not
                    // compared.
                    for (int i = 0; bOk && i < additionalYAxes.Length; ++i)
                    {
                        string stDescription = null;
                        if (additionalYAxes[i].DrawDescription
                         && !string.IsNullOrEmpty(additionalYAxes[i].Description))
                        {
                            stDescription = additionalYAxes[i].Description;
                        }
                        if (null != stDescription)
                        {
                            if (htDescriptions.ContainsKey(stDescription))
                            {
                                bOk = false;
                                stDuplicateError = Strings.TraceDuplicateYAxisDescription_Error;
                            }
                            else
                            {
                                htDescriptions.Add(stDescription, null);
                            }
                        }
                    }
                    // Shows the duplicate error or, with none found, the empty string, which
                    // clears the error.
                    _appearanceSettingsDialogModelListener.ShowError(EditorPosition.Ok, stDuplicateError);
                }
            }
            _appearanceSettingsDialogModelListener.SetEnabled(EditorPosition.Ok, bOk);
        }


        /// <summary>
        /// Any axis controller change refreshes the preview and OK state. Selection 0 has no Y axis
        /// description; selection k≥1 refreshes Y axis k−1 in ShowYAxisDescription's numbering (1
        /// is the common axis, 2 the first additional one).
        /// </summary>
        private void OnAxisConfigChangedEventHandler(object sender, EventArgs args)
        {
            UpdatePreview();
            CheckOk();
            if (!(1 > _iSelectedAxisConfiguration))
            {
                int iWhichYAxis = _iSelectedAxisConfiguration - 1;
                ShowYAxisDescription(iWhichYAxis);
            }
        }


        /// <summary>
        /// Shows the description of a Y axis.
        /// </summary>
        /// <param name="iWhichYAxis">
        /// 0 for the common Y axis, otherwise the 1-based index of the additional Y axis.
        /// </param>
        private void ShowYAxisDescription(int iWhichYAxis)
        {
            // Negative indexes are ignored. An index past the additional axes finds no settings,
            // so an empty description is shown.
            if (!(0 > iWhichYAxis))
            {
                IAxisSettings axisSettings = null;
                if (0 == iWhichYAxis)
                {
                    axisSettings = _appearanceSettingsWorkingCopy.YAxisCommon;
                }
                else
                {
                    int iWhichAdditionalYAxis = iWhichYAxis - 1;
                    IDiagramSettings4 diagramSettings4 = _appearanceSettingsWorkingCopy.Diagram as IDiagramSettings4;
                    if (null != diagramSettings4)
                    {
                        IAxisSettings[] additionalYAxes = diagramSettings4.AdditionalYAxes;
                        if (iWhichAdditionalYAxis < additionalYAxes.Length)
                        {
                            axisSettings = additionalYAxes[iWhichAdditionalYAxis];
                        }
                    }
                }
                string stDescription = string.Empty;
                if (null != axisSettings)
                {
                    if (axisSettings.DrawDescription
                     && !string.IsNullOrEmpty(axisSettings.Description))
                    {
                        // A drawn description is appended to the Y axis text after a space;
                        // otherwise the Y axis text stands alone.
                        stDescription = string.Format("{0} {1}", Strings.TraceYAxis_Text, axisSettings.Description);
                    }
                    else
                    {
                        stDescription = Strings.TraceYAxis_Text;
                    }
                }
                _appearanceSettingsDialogModelListener.ShowYAxisDescription(iWhichYAxis, stDescription);
            }
        }


        /// <summary>
        /// The preview is built from the time axis and the common Y axis only; additional Y axes
        /// are not passed to the view.
        /// </summary>
        private void UpdatePreview()
        {
            _appearanceSettingsDialogModelListener.UpdatePreview(_scaler, DiagramConfig, XAxisConfig, YAxisConfig);
        }


        /// <summary>
        /// Gets the diagram configuration for the preview.
        /// </summary>
        private PlotDiagramConfig DiagramConfig
        {
            // Starts from the plain background color, replaces it with the effective named style
            // color when one is set, and forces white when the background is not drawn.
            // IDiagramSettings4 decides over IDiagramSettings2. If neither interface is present,
            // the color is used as is. The same color is passed for both arguments of
            // PlotDiagramConfig.
            get
            {
                Color colBg = _appearanceSettingsWorkingCopy.Diagram.BgColor;
                IDiagramSettings3 diagramSettings3 = _appearanceSettingsWorkingCopy.Diagram as IDiagramSettings3;
                if (null != diagramSettings3
                 && null != diagramSettings3.BgStyleColor)
                {
                    colBg = Utils.DeriveEffectiveStyleColor(_visualizationStyle, _styleColors, diagramSettings3.BgStyleColor, _appearanceSettingsWorkingCopy.Diagram.BgColor.ToArgb());
                }
                IDiagramSettings2 diagramSettings2 = _appearanceSettingsWorkingCopy.Diagram as IDiagramSettings2;
                IDiagramSettings4 diagramSettings4 = _appearanceSettingsWorkingCopy.Diagram as IDiagramSettings4;
                if (null != diagramSettings4)
                {
                    if (EDiagramBackground.DRAW != diagramSettings4.DrawBackground)
                    {
                        colBg = Color.White;
                    }
                }
                else if (null != diagramSettings2 && !diagramSettings2.UseBgColor)
                {
                    colBg = Color.White;
                }
                return new PlotDiagramConfig(colBg, colBg);
            }
        }


        /// <summary>
        /// Gets the time axis configuration for the preview.
        /// </summary>
        private PlotAxisConfig XAxisConfig
        {
            get
            {
                // The tag is a new AxisViewSettings copy of the time axis range, and the
                // resolution is read from the packet working copy on each call.
                return CnfH.CnvtAxisSettings(_appearanceSettingsWorkingCopy.TimeAxis, PlotAxisConfig.EType.TIME, CnfH.CreateViewSettings(_appearanceSettingsWorkingCopy.TimeAxis), Utils.IsResolutionMicroseconds(_traceMgrPacketWorkingCopy), _visualizationStyle, _styleColors);
            }
        }


        /// <summary>
        /// Gets the common Y axis configuration for the preview.
        /// </summary>
        private PlotAxisConfig YAxisConfig
        {
            get
            {
                return CnfH.CnvtAxisSettings(_appearanceSettingsWorkingCopy.YAxisCommon, PlotAxisConfig.EType.Y, CnfH.CreateViewSettings(_appearanceSettingsWorkingCopy.YAxisCommon), Utils.IsResolutionMicroseconds(_traceMgrPacketWorkingCopy), _visualizationStyle, _styleColors);
            }
        }


        /// <summary>
        /// Copy data from one settings object to another.
        /// </summary>
        /// <param name="source">
        /// The source settings object.
        /// </param>
        /// <param name="target">
        /// The target settings object.
        /// </param>
        internal static void CopyTo(IAppearanceSettings source, IAppearanceSettings target)
        {            
            // Time and common Y axis values are copied into the target's existing axis objects.
            // The background color always goes across. UseBgColor, BgStyleColor, additional axes
            // and DrawBackground are copied only when both diagrams implement the interface
            // concerned. Additional axes are copied into existing target objects when the counts
            // match. Otherwise the target gets a new array of defaults. Example: source 2 axes,
            // target 3, so the target is replaced by 2 defaults and both are copied.
            AxisSettingsControlController.CopyTo(source.TimeAxis, target.TimeAxis);
            AxisSettingsControlController.CopyTo(source.YAxisCommon, target.YAxisCommon);
            target.Diagram.BgColor = source.Diagram.BgColor;
            IDiagramSettings2 diagramSettings2Target = target.Diagram  as IDiagramSettings2;
            IDiagramSettings2 diagramSettings2Source = source.Diagram  as IDiagramSettings2;
            if (diagramSettings2Target != null && diagramSettings2Source != null)
            {
                diagramSettings2Target.UseBgColor = diagramSettings2Source.UseBgColor;
            }
            IDiagramSettings3 diagramSettings3Target = target.Diagram  as IDiagramSettings3;
            IDiagramSettings3 diagramSettings3Source = source.Diagram  as IDiagramSettings3;
            if (diagramSettings3Target != null && diagramSettings3Source != null)
            {
                diagramSettings3Target.BgStyleColor = diagramSettings3Source.BgStyleColor;
            }
            IDiagramSettings4 diagramSettings4Target = target.Diagram  as IDiagramSettings4;            
            IDiagramSettings4 diagramSettings4Source = source.Diagram as IDiagramSettings4;
            if (null != diagramSettings4Target && null != diagramSettings4Source)
            {
                IAxisSettings[] sourceAdditionalYAxes = diagramSettings4Source.AdditionalYAxes;
                IAxisSettings[] targetAdditionalYAxes = diagramSettings4Target.AdditionalYAxes;
                int iNumSourceAdditionalYAxis = 0;
                // An empty target is always rebuilt, even when the source is also empty; this then
                // assigns a new empty array.
                if (0 == targetAdditionalYAxes.Length
                 || sourceAdditionalYAxes.Length != targetAdditionalYAxes.Length)
                {
                    iNumSourceAdditionalYAxis = sourceAdditionalYAxes.Length;
                    targetAdditionalYAxes = new AxisSettings[iNumSourceAdditionalYAxis];
                    for (int i = 0; i < iNumSourceAdditionalYAxis; ++i)
                    {
                        targetAdditionalYAxes[i] = AxisSettings.CreateDefault(EAxis.AdditionalYAxis);
                    }
                    diagramSettings4Target.AdditionalYAxes = targetAdditionalYAxes; 
                }
                // After the rebuild above both lengths are equal, so all source axes are copied.
                int iToCopy = Math.Min(sourceAdditionalYAxes.Length, targetAdditionalYAxes.Length);
                for (int i = 0; i < iToCopy; ++i)
                {
                    AxisSettingsControlController.CopyTo(sourceAdditionalYAxes[i], targetAdditionalYAxes[i]);
                }
                diagramSettings4Target.DrawBackground = diagramSettings4Source.DrawBackground;
            }
        }


        private IAppearanceSettingsDialogModelListener          _appearanceSettingsDialogModelListener;
        /// <summary>
        /// The packet's own appearance object; it is written only by SaveChanges.
        /// </summary>
        private IAppearanceSettings                             _appearanceSettingsOriginal;
        /// <summary>
        /// Edited by all dialog callbacks and read by the preview and validation.
        /// </summary>
        private IAppearanceSettings                             _appearanceSettingsWorkingCopy;
        private ITraceMgrPacket                                 _traceMgrPacketWorkingCopy;
        private IAxisSettingsControlViewListener                _xAxisController;
        /// <summary>
        /// Index 0 is the common Y axis and index k+1 additional axis k; the view's additional axis
        /// numbering starts at 0 and is one lower.
        /// </summary>
        private List<IAxisSettingsControlViewListener>          _yAxisControllers;
        private FixedScaler                                     _scaler;
        private ICollection<IVisualizationStyleEntry>           _styleColors;
        private IVisualizationStyle                             _visualizationStyle;
        private ETraceMgrPacketConsumer                         _eConsumer;
        /// <summary>
        /// Combo selection index; it is 0 until AxisConfigurationSelected is first called.
        /// </summary>
        private int                                             _iSelectedAxisConfiguration;
        /// <summary>
        /// Maps each additional axis label, as recorded at the first Initialize, to its settings
        /// object. It is not re-recorded by Reset. It stays null when the diagram lacks
        /// IDiagramSettings4.
        /// </summary>
        private Dictionary<string, IAxisSettings>               _htPreviousAxisLabels;
        private const int                                       _iIndexDefaultYAxis = 1;
        private int                                             _iProjectHandle;
        private Guid                                            _gdVisualization;
        /// <summary>
        /// Null when Initialize found no IDiagramSettings4, in which case SaveChanges leaves
        /// variable axis references alone.
        /// </summary>
        private ITraceMgrVariableAxisReferenceUpdater           _traceMgrVariableAxisReferenceUpdater;
        

        #endregion

    }

    #endregion
}
