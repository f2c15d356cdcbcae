/*
 * Connects a variable settings editor to one trace or trend variable. The view reports each user
 * edit through the IVariableSettingsControlViewListener methods, the controller writes the edit
 * into the variable held in _traceMgrVariableWorkingCopy, and it pushes display state, enable
 * flags and error texts back through the model listener. Initialize(VariableNode) binds that
 * variable and fills every control, so it runs before any change handler, which dereference the
 * variable and node directly. Optional settings depend on which of ITraceMgrVariable2 to 5 the
 * variable implements; without an interface, its edits are ignored. For trend recorder consumers,
 * some line and description changes trigger a one-time Yes/No confirmation.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Windows.Forms;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.InputAssistant;
using PELTELOR.ElreVia.IECTextEditor;
using PELTELOR.ElreVia.VisualElem.Trace.TableModel;
using PELTELOR.ElreVia.VisualElem.Trace.Common;
using PELTELOR.ElreVia.VisualStyles;
using PELTELOR.ElreVia.VisualElem.Trend;
using PELTELOR.ElreVia.TraceObject;

namespace PELTELOR.ElreVia.VisualElem.Trace.Variable
{
    /// <summary>
    /// Shared state used here but not declared in this class (_iProjectHandle, _gdApplication,
    /// IsTraceVariable, DetermineSignal, the input assistant overload) comes from
    /// AbstractTraceConfigController.
    /// </summary>
    internal sealed class VariableSettingsControlController : AbstractTraceConfigController, IVariableSettingsControlViewListener
    {
        /// <summary>
        /// Receives every display update and error text produced by this controller.
        /// </summary>
        private IVariableSettingsControlModelListener _variableSettingsControlModelListener;
        /// <summary>
        /// Holds whatever variableNode.Variable returned in Initialize; all change handlers write
        /// their edits into this object.
        /// </summary>
        private ITraceMgrVariable _traceMgrVariableWorkingCopy;
        /// <summary>
        /// Description text looked up from the global text list by the stored text ID, refreshed in
        /// Initialize and when a trend description prompt is declined.
        /// </summary>
        private string _stDescriptionOriginal;
        /// <summary>
        /// Translates description text to text IDs in the global text list and back, for this
        /// application and project.
        /// </summary>
        private GlobalTextListAdapter _globalTextListAdapter;

        /// <summary>
        /// Stores the consumer kind and packet and loads the visualization style colors. A null
        /// color collection becomes an empty list, so later color calls never receive null. All
        /// three trend warning flags start armed, and each prompt is shown at most once per
        /// controller because only this constructor sets them to true.
        /// </summary>
        internal VariableSettingsControlController(IVariableSettingsControlModelListener variableSettingsControlModelListener,
            int iProjectHandle, Guid gdApplication, Guid gdVisualization, ETraceMgrPacketConsumer eConsumer,
            ITraceMgrPacket traceMgrPacket, PELTELOR.ElreVia.DataSourcesObject.IDataSourceObject dataSource)
            : base(iProjectHandle, gdApplication, gdVisualization, dataSource)
        {
            _variableSettingsControlModelListener = variableSettingsControlModelListener;
            _eConsumer = eConsumer;
            _packet = traceMgrPacket;
            _globalTextListAdapter = new GlobalTextListAdapter(gdApplication, iProjectHandle);
            string stStyleNotInstalled;
            ICollection<IVisualizationStyleEntry> styleColors = Utils.GetStyleColors(iProjectHandle, gdVisualization, out stStyleNotInstalled);
            _styleColors = styleColors != null ? new List<IVisualizationStyleEntry>(styleColors) : new List<IVisualizationStyleEntry>();
            _bShowTrendVariableDescriptionWarning = true;
            _bShowTrendLineStyleWarning = true;
            _bShowTrendLineWidthWarning = true;
        }

        #region Initialization and Cleanup

        /// <summary>
        /// When Initialize has not created an axes provider yet, nothing is called.
        /// </summary>
        internal void BeforeClose()
        {
            if (null != _additionalYAxesProvider)
            {
                _additionalYAxesProvider.BeforeClose();
            }
        }

        #endregion

        /// <summary>
        /// Builds the axis list for the view. Index 0 is always the default axis label, extended by
        /// ": " and the provider's default description when one exists, followed by one entry per
        /// additional axis. For example, default description "Pressure" plus two axes, one drawing
        /// the description "Temp" and one without a description, gives three entries: the default
        /// label with ": Pressure", "Temp", and the placeholder text. The provider is dereferenced
        /// without a check, so this runs only after Initialize created one.
        /// </summary>
        internal void ShowAdditionalYAxes()
        {
            List<string> yAxesDescriptions = new List<string>();

            string stDescription = Strings.TraceDefaultYAxis_Text;
            string stDefaultAxisDescription = _additionalYAxesProvider.GetDefaultYAxisDescription();

            if (!string.IsNullOrEmpty(stDefaultAxisDescription))
            {
                stDescription += ": " + stDefaultAxisDescription;
            }

            yAxesDescriptions.Add(stDescription);

            Dictionary<string, object> descriptions = new Dictionary<string, object>();

            IAxisSettings[] axis = _additionalYAxesProvider.GetAdditionalYAxes();
            foreach (IAxisSettings theAxis in axis)
            {
                // Reset on every iteration so that an axis without a usable description does not
                // inherit the previous axis's text.
                stDescription = "(Invalid y axis, has no description)";

                // The axis's own text is used only if it is drawn and non-empty; an axis whose
                // description exists but is not drawn still shows the placeholder.
                if (true == theAxis.DrawDescription && false == string.IsNullOrEmpty(theAxis.Description))
                {
                    stDescription = theAxis.Description;
                    // Two axes may share the same description text; each still gets its own
                    // entry.
                    descriptions[stDescription] = null;
                }

                // Added for every axis, placeholders included, so entry i+1 lines up with element
                // i of the provider's axis array.
                yAxesDescriptions.Add(stDescription);
            }

            _variableSettingsControlModelListener.ShowYAxesDescriptions(yAxesDescriptions);

            //
            // Attached Y Axis
            //

            string stAttachedYAxis = null;

            // Only ITraceMgrVariable4 stores an attached axis; for other variables null is sent to
            // the view.
            ITraceMgrVariable4 traceMgrVariable4 = _traceMgrVariableWorkingCopy as ITraceMgrVariable4;
            if (null != traceMgrVariable4)
            {
                stAttachedYAxis = traceMgrVariable4.AttachedYAxis;
            }

            _variableSettingsControlModelListener.ShowAttacedYAxis(stAttachedYAxis);
        }

        /// <summary>
        /// Works out an error text for one editor and always reports it, an empty text clearing any
        /// earlier error. For the main variable, parameter mode only checks that the parameter
        /// exists; otherwise IsTraceVariable fills in the error. For the visibility variable, an
        /// empty entry is accepted; otherwise the expression must resolve to a BOOL or BIT type.
        /// Other editor positions report an empty error.
        /// </summary>
        private void ValidateVariable(string stVariable, EditorPosition eWhichVariable)
        {
            string stError = string.Empty;

            switch (eWhichVariable)
            {
                case EditorPosition.Variable:
                    IType type = null;

                    if (ESignal.Parameter == _eSignal && EditorPosition.Variable == eWhichVariable)
                    {
                        if (APEnvironment.ParamHelper.ParameterExists(stVariable))
                        {
                            stError = string.Empty;
                        }
                        else
                        {
                            stError = Strings.UnknownTraceParameter;
                        }
                    }
                    else
                    {
                        bool bIsConstant = false;
                        IsTraceVariable(stVariable, out type, out stError, out bIsConstant);
                    }
                    break;

                case EditorPosition.VisibilityVariable:
                    if (false == string.IsNullOrEmpty(stVariable))
                    {
                        IPreCompileContext precompileCtx = APEnvironment.LanguageModelMgr.GetPrecompileContext(_gdApplication);
                        // Without a precompile context, no error is produced and the entry is
                        // accepted as typed.
                        if (null != precompileCtx)
                        {
                            IExpressionInfo exprInfo = precompileCtx.GetExpressionInfo(Guid.Empty, stVariable);
                            // An unresolvable expression and a wrong type get different messages;
                            // only BOOL and BIT pass without an error.
                            if (null == exprInfo || null == exprInfo.Type)
                            {
                                stError = Strings.TraceUnknownVariable_Error;
                            }

                            else if (TypeClass.Bool != exprInfo.Type.Class &&
                                     TypeClass.Bit != exprInfo.Type.Class)
                            {
                                stError = Strings.TraceNoBoolOrBitType_Error;
                            }
                        }
                    }
                    break;

                default:
                    break;
            }

            _variableSettingsControlModelListener.ShowError(eWhichVariable, stError);
        }

        #region IVariableSettingsControlViewListener Members

        /// <summary>
        /// Read later when Initialize(VariableNode) builds a TraceAdditionalYAxesProvider for
        /// non-trend consumers, which receives whatever this field holds at that moment.
        /// </summary>
        public void Initialize(IAppearanceSettings appearanceSettings)
        {
            _appearanceSettings = appearanceSettings;
        }

        /// <summary>
        /// Switching the signal kind clears the variable in both the view and the model. _eSignal
        /// is set before VariableChanged because VariableChanged and validation both branch on it;
        /// the empty name then gets stored and revalidated under the new mode.
        /// </summary>
        public void SignalChanged(PELTELOR.ElreVia.VisualElem.Trace.Common.ESignal eSignal)
        {
            RetrieveModifiableObjectOfOwningEditor();

            _eSignal = eSignal;
            _variableSettingsControlModelListener.ShowVariable(string.Empty);

            VariableChanged(string.Empty);
        }

        /// <summary>
        /// In parameter mode, a display path that resolves to a parameter is replaced by the full
        /// parameter path. The model always keeps this full path, while the view shows the
        /// parameter's visible name. For example, a typed display path found by
        /// FindParamLocByDisplayPath is stored as the returned full path and shown via VisibleName.
        /// An empty name skips all parameter lookups and is stored as empty. Validation runs on the
        /// stored name, not the displayed one.
        /// </summary>
        public void VariableChanged(string stVariable)
        {
            RetrieveModifiableObjectOfOwningEditor();

            // CR39130:
            // Changed the solution: Changing the variable no longer triggers a search for parameters.
            // Instead, always add the full path of the variable. This way, automatic search during
            // the startup will always find the right parameter.

            bool bIsParam = false;
            if (false == string.IsNullOrEmpty(stVariable))
            {
                if (ESignal.Parameter == _eSignal)
                {
                    // executed when the user changed the variable
                    string stFoundParameter = APEnvironment.ParamHelper.FindParamLocByDisplayPath(_iProjectHandle, _gdApplication, stVariable);

                    if (false == string.IsNullOrEmpty(stFoundParameter))
                    {
                        // A parameter with the display path stVariable was found.
                        // stVariable is treated as a display path.
                        // We need to set the full path of the parameter in the model in this case.
                        // Otherwise, a correct startup configuration cannot be restored, because
                        // GetParamValue() does not know the display path of the parameter,
                        // only the full path.
                        stVariable = stFoundParameter;
                    }
                }

                // Checked on the possibly replaced name, so a full parameter path typed in
                // variable mode is also shown by its visible name.
                bIsParam = APEnvironment.ParamHelper.IsParamLoc(stVariable);
            }

            // Stored before the name is turned into its display form, so the model never receives
            // the visible name.
            _traceMgrVariableWorkingCopy.VariableName = stVariable;

            if (bIsParam)
            {
                stVariable = APEnvironment.ParamHelper.VisibleName(stVariable, false);
            }

            _variableSettingsControlModelListener.ShowVariable(stVariable);

            _variableNode.Invalidate();
            ValidateVariable(_traceMgrVariableWorkingCopy.VariableName, EditorPosition.Variable);
        }

        /// <summary>
        /// Only variables implementing ITraceMgrVariable3 support a visibility condition. For other
        /// variables the input is dropped with no view update and no validation.
        /// </summary>
        public void VisibilityVariableChanged(string stVariable)
        {
            ITraceMgrVariable3 traceMgrVariable3 = _traceMgrVariableWorkingCopy as ITraceMgrVariable3;

            if (null != traceMgrVariable3)
            {
                RetrieveModifiableObjectOfOwningEditor();

                traceMgrVariable3.VisibilityVariableName = stVariable;
                _variableSettingsControlModelListener.ShowVisibilityVariable(stVariable);
                ValidateVariable(traceMgrVariable3.VisibilityVariableName, EditorPosition.VisibilityVariable);
            }
        }
        /// <summary>
        /// Opens the input assistant for one of two targets; a cancelled or empty selection changes
        /// nothing. For the main variable, pointer permission is set from _bAllowPointerForVariable
        /// before the assistant opens, and an unsupported position only triggers a debug assertion.
        /// </summary>
        public void LauchInputAssistant(IWin32Window owner, EditorPosition eForWhichVariable)
        {
            string stVariable = null;

            switch (eForWhichVariable)
            {
                case EditorPosition.LauchInputAssistantVariable:
                    AllowPointers = _bAllowPointerForVariable;
                    stVariable = LauchInputAssistant(owner, _inputAssistantCategories);
                    if (false == string.IsNullOrEmpty(stVariable))
                    {
                        // The signal kind is redetermined from the picked name and shown before
                        // VariableChanged, so the parameter handling there uses the new mode.
                        _eSignal = DetermineSignal(stVariable);
                        _variableSettingsControlModelListener.ShowSignal(_eSignal);

                        VariableChanged(stVariable); // this already applies the changes
                    }
                    break;

                case EditorPosition.LauchInputAssistantVisibilityVariable:
                    stVariable = LauchInputAssistant(owner, _inputAssistantCategories);

                    if (false == string.IsNullOrEmpty(stVariable))
                    {
                        VisibilityVariableChanged(stVariable); // this already applies the changes
                    }
                    break;

                default:
                    System.Diagnostics.Debug.Assert(false, "LauchInputAssistant: Unsupported EditorPosition value passed");
                    break;
            }
        }

        /// <summary>
        /// The named style color is stored only for ITraceMgrVariable2 objects, but the ARGB value
        /// is always stored, so variables without that interface still get a color. color is
        /// dereferenced, so it must not be null.
        /// </summary>
        public void GraphColorChanged(INamedStyleColor color)
        {
            RetrieveModifiableObjectOfOwningEditor();

            ITraceMgrVariable2 traceMgrVariable2 = _traceMgrVariableWorkingCopy as ITraceMgrVariable2;
            if (null != traceMgrVariable2)
            {
                traceMgrVariable2.GraphStyleColor = color;
            }

            _traceMgrVariableWorkingCopy.GraphColor = color.OriginalColor.ToArgb();
            _variableNode.Invalidate();
        }

        /// <summary>
        /// GraphType encodes line and point style together. The current point part is extracted and
        /// recombined with the new line type. For example, DotAndStep with new line type Line gives
        /// DotAndLine. ShowGraphType redisplays both selectors, because ConvertToGraphType can
        /// replace the combination with DotAndLine.
        /// </summary>
        public void LineTypeChanged(PELTELOR.ElreVia.VisualElem.Trace.Variable.ELineType eLineType)
        {
            RetrieveModifiableObjectOfOwningEditor();

            EPointType ePointType = PELTELOR.ElreVia.VisualElem.Trace.Common.Utils.ConvertToPointType(_traceMgrVariableWorkingCopy.GraphType);
            EGraphType eGraphType = ConvertToGraphType(eLineType, ePointType);
            _traceMgrVariableWorkingCopy.GraphType = eGraphType;
            ShowGraphType(eGraphType);
        }

        /// <summary>
        /// For trend recorders, widening a line from width 1 prompts once. On No, the view and the
        /// value fall back to the current width. Other transitions, such as 3 to 1 or 2 to 4, never
        /// prompt. For example, current 1, new 3, answer No: the view shows 1 again and 1 is
        /// written back. Variables without ITraceMgrVariable5 ignore the width.
        /// </summary>
        public void LineWidthChanged(byte byLineWidth)
        {
            ITraceMgrVariable5 traceMgrVariable5 = _traceMgrVariableWorkingCopy as ITraceMgrVariable5;

            if (null != traceMgrVariable5)
            {
                if (ETraceMgrPacketConsumer.TrendRecorder == _eConsumer && _bShowTrendLineWidthWarning)
                {
                    byte currentLineWidth = traceMgrVariable5.LineWidth;

                    if (1 == currentLineWidth && 1 < byLineWidth)
                    {
                        if (PromptResult.No == APEnvironment.MessageService.Prompt(Strings.TrendChangeLineProperty_Message, PromptChoice.YesNo, PromptResult.No))
                        {
                            _variableSettingsControlModelListener.ShowLineWidth(currentLineWidth);
                            byLineWidth = currentLineWidth;
                        }

                        // Cleared after either answer, so later width changes in this controller
                        // are applied without asking.
                        _bShowTrendLineWidthWarning = false;
                    }
                }

                traceMgrVariable5.LineWidth = byLineWidth;
            }
        }

        /// <summary>
        /// Same one-time trend prompt as LineWidthChanged, triggered only when leaving Solid.
        /// Switching between two non-solid styles or back to Solid never prompts, and a No answer
        /// restores the current style in the view and the model.
        /// </summary>
        public void LineStyleChanged(EPenStyle eLineStyle)
        {
            ITraceMgrVariable5 traceMgrVariable5 = _traceMgrVariableWorkingCopy as ITraceMgrVariable5;

            if (null != traceMgrVariable5)
            {
                if (ETraceMgrPacketConsumer.TrendRecorder == _eConsumer && _bShowTrendLineStyleWarning)
                {
                    EPenStyle currentLineStyle = traceMgrVariable5.LineStyle;

                    if (EPenStyle.Solid == currentLineStyle && EPenStyle.Solid != eLineStyle)
                    {
                        if (PromptResult.No == APEnvironment.MessageService.Prompt(Strings.TrendChangeLineProperty_Message, PromptChoice.YesNo, PromptResult.No))
                        {
                            _variableSettingsControlModelListener.ShowLineStyle(currentLineStyle);
                            eLineStyle = currentLineStyle;
                        }

                        _bShowTrendLineStyleWarning = false;
                    }
                }

                traceMgrVariable5.LineStyle = eLineStyle;
            }
        }

        /// <summary>
        /// Mirrors LineTypeChanged: the current line part is kept and combined with the new point
        /// type. For example, LineAndStep (step line, no points) with Cross gives CrossAndStep.
        /// </summary>
        public void PointTypeChanged(PELTELOR.ElreVia.VisualElem.Trace.Variable.EPointType ePointType)
        {
            RetrieveModifiableObjectOfOwningEditor();

            ELineType eLineType = PELTELOR.ElreVia.VisualElem.Trace.Common.Utils.ConvertToLineType(_traceMgrVariableWorkingCopy.GraphType);
            EGraphType eGraphType = ConvertToGraphType(eLineType, ePointType);
            _traceMgrVariableWorkingCopy.GraphType = eGraphType;
            ShowGraphType(eGraphType);
        }

        /// <summary>
        /// Only enables or disables the threshold field and its color in the view; the stored limit
        /// stays as it was while the warning is off.
        /// </summary>
        public void ActivateMinWarningOptionChanged(bool bActiveWarning)
        {
            RetrieveModifiableObjectOfOwningEditor();

            _traceMgrVariableWorkingCopy.ActivateMinWarning = bActiveWarning;
            _variableSettingsControlModelListener.SetEnabled(EditorPosition.MinWarningArea, bActiveWarning);
            _variableSettingsControlModelListener.SetEnabled(EditorPosition.MinColor, bActiveWarning);
        }

        /// <summary>
        /// Parses the text as an IEC literal. If parsing fails, the previous limit stays in the
        /// model and an error is shown; a successful parse stores the value and clears the error.
        /// The two limits are not compared with each other here.
        /// </summary>
        public void LowerLimitChanged(string stValue)
        {
            RetrieveModifiableObjectOfOwningEditor();

            bool bError = false;
            string stError = string.Empty;
            float fValue = APEnvironment.TraceConfigurationUtilities.ConvertFromIEC(stValue, out bError);
            if (bError)
            {
                stError = Strings.NumericValueExpected;
            }
            else
            {
                _traceMgrVariableWorkingCopy.MinWarningArea = fValue;
            }
            _variableSettingsControlModelListener.ShowError(EditorPosition.MinWarningArea, stError);
        }

        /// <summary>
        /// Same storage rule as GraphColorChanged: the named color is kept only for
        /// ITraceMgrVariable2, and the ARGB value is always kept.
        /// </summary>
        public void MinWarningColorChanged(PELTELOR.ElreVia.VisualElem.INamedStyleColor color)
        {
            RetrieveModifiableObjectOfOwningEditor();

            ITraceMgrVariable2 traceMgrVariable2 = _traceMgrVariableWorkingCopy as ITraceMgrVariable2;
            if (null != traceMgrVariable2)
            {
                traceMgrVariable2.MinStyleColor = color;
            }

            _traceMgrVariableWorkingCopy.MinColor = color.OriginalColor.ToArgb();
        }

        public void ActivateMaxWarningOptionChanged(bool bActiveWarning)
        {
            RetrieveModifiableObjectOfOwningEditor();

            _traceMgrVariableWorkingCopy.ActivateMaxWarning = bActiveWarning;
            _variableSettingsControlModelListener.SetEnabled(EditorPosition.MaxWarningArea, bActiveWarning);
            _variableSettingsControlModelListener.SetEnabled(EditorPosition.MaxColor, bActiveWarning);
        }

        /// <summary>
        /// Same parsing and error handling as LowerLimitChanged, applied to the upper threshold.
        /// </summary>
        public void UpperLimitChanged(string stValue)
        {
            RetrieveModifiableObjectOfOwningEditor();

            bool bError = false;
            string stError = string.Empty;
            float fValue = APEnvironment.TraceConfigurationUtilities.ConvertFromIEC(stValue, out bError);
            if (bError)
            {
                stError = Strings.NumericValueExpected;
            }
            else
            {
                _traceMgrVariableWorkingCopy.MaxWarningArea = fValue;
            }
            _variableSettingsControlModelListener.ShowError(EditorPosition.MaxWarningArea, stError);
        }

        /// <summary>
        /// Same storage rule as GraphColorChanged, for the upper threshold color.
        /// </summary>
        public void MaxWarningColorChanged(PELTELOR.ElreVia.VisualElem.INamedStyleColor color)
        {
            RetrieveModifiableObjectOfOwningEditor();

            ITraceMgrVariable2 traceMgrVariable2 = _traceMgrVariableWorkingCopy as ITraceMgrVariable2;
            if (null != traceMgrVariable2)
            {
                traceMgrVariable2.MaxStyleColor = color;
            }

            _traceMgrVariableWorkingCopy.MaxColor = color.OriginalColor.ToArgb();
        }

        /// <summary>
        /// Ignored for variables without ITraceMgrVariable4.
        /// </summary>
        public void DisplayVariableNameChanged(bool bDisplayVariableName)
        {
            ITraceMgrVariable4 traceMgrVariable4 = _traceMgrVariableWorkingCopy as ITraceMgrVariable4;

            if (null != traceMgrVariable4)
            {
                traceMgrVariable4.DisplayVariableName = bDisplayVariableName;
            }
        }

        /// <summary>
        /// With bApplyChanges false, only the view state and the display-name setting are updated.
        /// With true, the description's text ID is written as well. For trend recorders, adding a
        /// description to a variable without one, or removing an existing one, prompts once. On No,
        /// the stored description is restored and nothing is written. When the description is
        /// empty, DisplayVariableName is set to true in the model and the view, even without
        /// applying; a non-empty description leaves that setting as it is.
        /// </summary>
        public void DescriptionChanged(string stDescription, bool bApplyChanges)
        {
            ITraceMgrVariable4 traceMgrVariable4 = _traceMgrVariableWorkingCopy as ITraceMgrVariable4;

            if (null != traceMgrVariable4)
            {
                if (true == bApplyChanges &&
                    ETraceMgrPacketConsumer.TrendRecorder == _eConsumer &&
                    true == _bShowTrendVariableDescriptionWarning)
                {
                    // Only presence is compared, not the text: changing "A" to "B" does not
                    // prompt, changing "" to "B" does.
                    bool bHasCurrentDescription = ! string.IsNullOrEmpty( traceMgrVariable4.DescriptionTextID );
                    bool bHasNewDescription = ! string.IsNullOrEmpty( stDescription );

                    if( bHasCurrentDescription != bHasNewDescription )
                    {
                        if (PromptResult.No == APEnvironment.MessageService.Prompt(Strings.TrendAddRemoveVariableDescription_Message, PromptChoice.YesNo, PromptResult.No))
                        {
                            bool bSuccess = false;
                            // On No, the view text is reset to the stored description, and the rest
                            // goes on with that text unapplied, so the model's text ID is kept.
                            _stDescriptionOriginal = _globalTextListAdapter.GetDefaultText(traceMgrVariable4.DescriptionTextID, out bSuccess);

                            // If the text ID is missing from the global text list, the error is
                            // shown, but the returned text is still used below.
                            if (false == bSuccess)
                            {
                                _variableSettingsControlModelListener.ShowError(EditorPosition.Description, Strings.TraceTextInGlobalTextListNotFound_Error);
                            }

                            _variableSettingsControlModelListener.ShowDescription(_stDescriptionOriginal);
                            stDescription = _stDescriptionOriginal;
                            bApplyChanges = false;

                        }
                        // Cleared after either answer, so later add or remove changes are applied
                        // without a prompt.
                        _bShowTrendVariableDescriptionWarning = false;
                    }
                }

                bool bSuppressedDescription = ! string.IsNullOrEmpty( stDescription );

                // Make the 'Display variable name' checkbox enabled only if the description is non-empty
                _variableSettingsControlModelListener.SetEnabled(EditorPosition.DisplayVariableName, bSuppressedDescription);

                // in case of an empty description: uncheck 'Display variable name' checkbox
                bool bDisplayVariableName = ! bSuppressedDescription;
                if ( bDisplayVariableName )
                {
                    traceMgrVariable4.DisplayVariableName = bDisplayVariableName;
                    _variableSettingsControlModelListener.ShowDisplayVariableName( bDisplayVariableName );
                }

                if ( bApplyChanges )
                {
                    // An empty description clears the text ID. Any other text is added to the
                    // global text list, and the returned ID is what the model stores; any earlier
                    // description error is then cleared.
                    if ( string.IsNullOrEmpty( stDescription ) )
                    {
                        traceMgrVariable4.DescriptionTextID = string.Empty;
                    }
                    else
                    {
                        traceMgrVariable4.DescriptionTextID = _globalTextListAdapter.AddDefaultText( stDescription );
                    }

                    _variableSettingsControlModelListener.ShowError(EditorPosition.Description, string.Empty);
                }
            }
        }

        /// <summary>
        /// The axis is stored by its description string, the same value ShowAdditionalYAxes reads
        /// back into the view.
        /// </summary>
        public void AttacedYAxisChanged(string stYAxisDescription)
        {
            ITraceMgrVariable4 traceMgrVariable4 = _traceMgrVariableWorkingCopy as ITraceMgrVariable4;

            if (null != traceMgrVariable4)
            {
                traceMgrVariable4.AttachedYAxis = stYAxisDescription;
            }
        }

        #endregion

        /// <summary>
        /// Splits the combined graph type back into the line and point selectors. Line style and
        /// width are enabled only for ITraceMgrVariable5 objects whose line type is None or Step.
        /// For example, DotAndStep shows Step and Dot with both controls enabled, while
        /// CrossAndLine disables them.
        /// </summary>
        private void ShowGraphType(EGraphType eGraphType)
        {
            ELineType eLineType = Utils.ConvertToLineType(eGraphType);
            _variableSettingsControlModelListener.ShowLineType(eLineType);
            _variableSettingsControlModelListener.ShowPointType(Utils.ConvertToPointType(eGraphType));

            bool bEnableLineStyle = false;
            if (_traceMgrVariableWorkingCopy as ITraceMgrVariable5 != null)
            {
                bEnableLineStyle = ELineType.None == eLineType || ELineType.Step == eLineType;
            }

            _variableSettingsControlModelListener.SetEnabled(EditorPosition.LineStyle, bEnableLineStyle);
            _variableSettingsControlModelListener.SetEnabled(EditorPosition.LineWidth, bEnableLineStyle);
        }

        /// <summary>
        /// Delegates to Utils with this controller's style color list, which is never null.
        /// </summary>
        internal INamedStyleColor DeriveNamedStyleColor(INamedStyleColor color, int iColor)
        {
            return Utils.DeriveNamedStyleColor( _styleColors, color, iColor );
        }

        /// <summary>
        /// Binds the controller to a table node and fills every control from its variable. Calling
        /// it again rebinds the controller and replaces the axes provider. The call to
        /// VariableChanged can also write to the model: a stored display path that resolves to a
        /// parameter is replaced by its full path. The axes provider is built at the end, and
        /// ShowAdditionalYAxes runs last because it dereferences that provider.
        /// </summary>
        internal void Initialize(TableModel.VariableNode variableNode)
        {
            _variableNode = variableNode;
            _traceMgrVariableWorkingCopy = variableNode.Variable;

            // The visibility variable editor is visible only for trace recorder consumers.
            _variableSettingsControlModelListener.SetVisible(EditorPosition.VisibilityVariable, ETraceMgrPacketConsumer.TraceRecorder == _eConsumer);
            _variableSettingsControlModelListener.InitializeVariableSelection(_inputAssistantCategories, new IntelliSenseItemsCallback(IntelliSenseItemsCallback));

            // Determined before VariableChanged so its parameter handling and validation use the
            // right mode.
            _eSignal = DetermineSignal(_traceMgrVariableWorkingCopy.VariableName);
            _variableSettingsControlModelListener.ShowSignal(_eSignal);

            _variableSettingsControlModelListener.ShowVariable(_traceMgrVariableWorkingCopy.VariableName);

            VariableChanged(_traceMgrVariableWorkingCopy.VariableName);

            // CR 41502

            INamedStyleColor styleColorGraph = null;
            INamedStyleColor styleColorMin = null;
            INamedStyleColor styleColorMax = null;

            int iColorGraph = _traceMgrVariableWorkingCopy.GraphColor;
            int iColorMin = _traceMgrVariableWorkingCopy.MinColor;
            int iColorMax = _traceMgrVariableWorkingCopy.MaxColor;

            ITraceMgrVariable2 traceMgrVariable2 = _traceMgrVariableWorkingCopy as ITraceMgrVariable2;
            ITraceMgrVariable3 traceMgrVariable3 = _traceMgrVariableWorkingCopy as ITraceMgrVariable3;
            ITraceMgrVariable4 traceMgrVariable4 = _traceMgrVariableWorkingCopy as ITraceMgrVariable4;
            ITraceMgrVariable5 traceMgrVariable5 = _traceMgrVariableWorkingCopy as ITraceMgrVariable5;

            // Without ITraceMgrVariable2 the style colors stay null; the ARGB values are passed
            // alongside so the view still has a color to show.
            if ( null != traceMgrVariable2 )
            {
                styleColorGraph = traceMgrVariable2.GraphStyleColor;
                styleColorMin = traceMgrVariable2.MinStyleColor;
                styleColorMax = traceMgrVariable2.MaxStyleColor;
            }

            if ( null != traceMgrVariable3 )
            {
                _variableSettingsControlModelListener.ShowVisibilityVariable( traceMgrVariable3.VisibilityVariableName );
            }

            // Variables without ITraceMgrVariable4 have no description, so its controls are hidden
            // and the original description is empty.
            if ( null == traceMgrVariable4 )
            {
                _variableSettingsControlModelListener.SetVisible( EditorPosition.DisplayVariableName, false );
                _variableSettingsControlModelListener.SetVisible( EditorPosition.Description, false );
                _stDescriptionOriginal = string.Empty;
            }
            else
            {
                _variableSettingsControlModelListener.ShowDisplayVariableName(traceMgrVariable4.DisplayVariableName);

                bool bSuccess = false;
                _stDescriptionOriginal = _globalTextListAdapter.GetDefaultText( traceMgrVariable4.DescriptionTextID, out bSuccess );
                if ( false == bSuccess )
                {
                    _variableSettingsControlModelListener.ShowError(EditorPosition.Description, Strings.TraceTextInGlobalTextListNotFound_Error);
                }

                _variableSettingsControlModelListener.ShowDescription(_stDescriptionOriginal);

                // Same enable rule as DescriptionChanged: the display-name option is available
                // only when a description exists.
                _variableSettingsControlModelListener.SetEnabled(EditorPosition.DisplayVariableName, ! string.IsNullOrEmpty( _stDescriptionOriginal ));
            }

            _variableSettingsControlModelListener.ShowStyleColors( _styleColors );
            _variableSettingsControlModelListener.ShowGraphColor(styleColorGraph, iColorGraph);

            ShowGraphType(_traceMgrVariableWorkingCopy.GraphType);

            if ( null != traceMgrVariable5 )
            {
                _variableSettingsControlModelListener.ShowLineStyle(traceMgrVariable5.LineStyle);
                _variableSettingsControlModelListener.ShowLineWidth(traceMgrVariable5.LineWidth);
            }

            bool bActive = _traceMgrVariableWorkingCopy.ActivateMinWarning;
            _variableSettingsControlModelListener.ShowActivateMinWarningOption(bActive);
            _variableSettingsControlModelListener.SetEnabled(EditorPosition.MinWarningArea, bActive);
            _variableSettingsControlModelListener.SetEnabled(EditorPosition.MinColor, bActive);

            // The limits are shown as LREAL literals, the same text form LowerLimitChanged and
            // UpperLimitChanged parse back.
            _variableSettingsControlModelListener.ShowLowerLimit(APEnvironment.TraceConfigurationUtilities.ConvertToIEC(_traceMgrVariableWorkingCopy.MinWarningArea, TypeClass.LReal));
            _variableSettingsControlModelListener.ShowMinWarningColor(styleColorMin, iColorMin);

            bActive = _traceMgrVariableWorkingCopy.ActivateMaxWarning;
            _variableSettingsControlModelListener.ShowActivateMaxWarningOption(bActive);
            _variableSettingsControlModelListener.SetEnabled(EditorPosition.MaxWarningArea, bActive);
            _variableSettingsControlModelListener.SetEnabled(EditorPosition.MaxColor, bActive);

            _variableSettingsControlModelListener.ShowUpperLimit(APEnvironment.TraceConfigurationUtilities.ConvertToIEC(_traceMgrVariableWorkingCopy.MaxWarningArea, TypeClass.LReal));
            _variableSettingsControlModelListener.ShowMaxWarningColor(styleColorMax, iColorMax);

            // A provider from an earlier Initialize call is released before it is replaced.
            if (null != _additionalYAxesProvider)
            {
                _additionalYAxesProvider.BeforeClose();
            }
            _additionalYAxesProvider = null;

            // Trend recorders take their axes from the packet and receive this controller; other
            // consumers build them from the appearance settings.
            if (ETraceMgrPacketConsumer.TrendRecorder == _eConsumer)
            {
                _additionalYAxesProvider = new PELTELOR.ElreVia.VisualElem.Trend.TrendAdditionalYAxesProvider(_packet, _iProjectHandle, _gdApplication, this);
            }
            else
            {
                _additionalYAxesProvider = new TraceAdditionalYAxesProvider(_appearanceSettings);
            }

            ShowAdditionalYAxes();
        }

        /// <summary>
        /// The base properties are always copied. Each extension group is copied only when both the
        /// source and the target implement that interface; otherwise the target's values stay
        /// untouched. For example, a source with ITraceMgrVariable5 and a target with only
        /// ITraceMgrVariable4 gets no line style or width. No view or node is updated.
        /// </summary>
        internal static void CopyTo(ITraceMgrVariable source, ITraceMgrVariable target)
        {
            target.ActivateMaxWarning = source.ActivateMaxWarning;
            target.ActivateMinWarning = source.ActivateMinWarning;
            target.GraphColor = source.GraphColor;
            target.GraphType = source.GraphType;
            target.MaxColor = source.MaxColor;
            target.MaxWarningArea = source.MaxWarningArea;
            target.MinColor = source.MinColor;
            target.MinWarningArea = source.MinWarningArea;
            target.VariableName = source.VariableName;

            ITraceMgrVariable2 sourceTraceMgrVariable2 = source as ITraceMgrVariable2;
            ITraceMgrVariable3 sourceTraceMgrVariable3 = source as ITraceMgrVariable3;
            ITraceMgrVariable4 sourceTraceMgrVariable4 = source as ITraceMgrVariable4;
            ITraceMgrVariable5 sourceTraceMgrVariable5 = source as ITraceMgrVariable5;

            ITraceMgrVariable2 targetTraceMgrVariable2 = target as ITraceMgrVariable2;
            ITraceMgrVariable3 targetTraceMgrVariable3 = target as ITraceMgrVariable3;
            ITraceMgrVariable4 targetTraceMgrVariable4 = target as ITraceMgrVariable4;
            ITraceMgrVariable5 targetTraceMgrVariable5 = target as ITraceMgrVariable5;

            if ( null != sourceTraceMgrVariable2 &&
                 null != targetTraceMgrVariable2 )
            {
                targetTraceMgrVariable2.GraphStyleColor = sourceTraceMgrVariable2.GraphStyleColor;
                targetTraceMgrVariable2.MinStyleColor   = sourceTraceMgrVariable2.MinStyleColor;
                targetTraceMgrVariable2.MaxStyleColor   = sourceTraceMgrVariable2.MaxStyleColor;
            }

            if ( null != sourceTraceMgrVariable3 &&
                 null != targetTraceMgrVariable3 )
            {
                targetTraceMgrVariable3.VisibilityVariableName = sourceTraceMgrVariable3.VisibilityVariableName;
            }

            if ( null != sourceTraceMgrVariable4 &&
                 null != targetTraceMgrVariable4 )
            {
                targetTraceMgrVariable4.DisplayVariableName = sourceTraceMgrVariable4.DisplayVariableName;
                targetTraceMgrVariable4.DescriptionTextID   = sourceTraceMgrVariable4.DescriptionTextID;
                targetTraceMgrVariable4.AttachedYAxis       = sourceTraceMgrVariable4.AttachedYAxis;
            }

            if ( null != sourceTraceMgrVariable5 &&
                 null != targetTraceMgrVariable5 )
            {
                targetTraceMgrVariable5.LineStyle = sourceTraceMgrVariable5.LineStyle;
                targetTraceMgrVariable5.LineWidth = sourceTraceMgrVariable5.LineWidth;
            }
        }

        /// <summary>
        /// Maps each of the 3×3 line and point combinations to one graph type. For example, Step
        /// with Cross gives CrossAndStep, and Line with no points gives LineAndLine.
        /// </summary>
        private static EGraphType ConvertToGraphType(ELineType eLineType, EPointType ePointType)
        {
            EGraphType eGraphType = EGraphType.None;

            switch (eLineType)
            {
                case ELineType.None:
                    switch (ePointType)
                    {
                        case EPointType.None:
                            eGraphType = EGraphType.None;
                            break;
                        case EPointType.Dot:
                            eGraphType = EGraphType.Dots;
                            break;
                        case EPointType.Cross:
                            eGraphType = EGraphType.Cross;
                            break;
                    }
                    break;

                case ELineType.Line:
                    switch (ePointType)
                    {
                        case EPointType.None:
                            eGraphType = EGraphType.LineAndLine;
                            break;
                        case EPointType.Dot:
                            eGraphType = EGraphType.DotAndLine;
                            break;
                        case EPointType.Cross:
                            eGraphType = EGraphType.CrossAndLine;
                            break;
                    }
                    break;

                case ELineType.Step:
                    switch (ePointType)
                    {
                        case EPointType.None:
                            eGraphType = EGraphType.LineAndStep;
                            break;
                        case EPointType.Dot:
                            eGraphType = EGraphType.DotAndStep;
                            break;
                        case EPointType.Cross:
                            eGraphType = EGraphType.CrossAndStep;
                            break;
                    }
                    break;

                default:
                    break;
            }

            // No line and no points, as well as any unmatched value, fall back to DotAndLine, so
            // the result is never None; ShowGraphType then shows that fallback in the view.
            if (eGraphType == EGraphType.None)
            {
                eGraphType = EGraphType.DotAndLine;
            }

            return eGraphType;
        }

        #region private vars

        // additional private vars
        private TableModel.VariableNode _variableNode;
        /// <summary>
        /// Passed to the variable selection control and to the input assistant for both editors.
        /// </summary>
        private IInputAssistantCategory[] _inputAssistantCategories;
        /// <summary>
        /// Returned by IntellisenseCategories outside parameter mode.
        /// </summary>
        private IInputAssistantCategory[] _intellisenseCategoriesVariable;
        /// <summary>
        /// Returned by IntellisenseCategories in parameter mode.
        /// </summary>
        private IInputAssistantCategory[] _intellisenseCategoriesParameters;
        private bool _bAllowPointerForVariable;
        /// <summary>
        /// Current signal kind, which decides between parameter and variable validation,
        /// display-path resolution in VariableChanged, and the IntelliSense category set.
        /// </summary>
        private ESignal _eSignal;
        private List<IVisualizationStyleEntry> _styleColors;
        private ETraceMgrPacketConsumer _eConsumer;
        /// <summary>
        /// One-shot prompt flags, set only in the constructor and cleared once their prompt has
        /// been answered.
        /// </summary>
        private bool _bShowTrendVariableDescriptionWarning;
        private bool _bShowTrendLineStyleWarning;
        private bool _bShowTrendLineWidthWarning;
        private IAppearanceSettings _appearanceSettings;
        private ITraceMgrPacket _packet;
        /// <summary>
        /// Recreated on every Initialize(VariableNode) call and released through BeforeClose.
        /// </summary>
        private IAdditionalYAxesProvider _additionalYAxesProvider;

        /// <summary>
        /// Selected on each read, so a change of _eSignal switches the categories without any
        /// further call.
        /// </summary>
        protected override IInputAssistantCategory[] IntellisenseCategories
        {
            get
            {
                if (ESignal.Parameter == _eSignal)
                {
                    return _intellisenseCategoriesParameters;
                }
                else
                {
                    return _intellisenseCategoriesVariable;
                }
            }
        }
        #endregion
    }
}
