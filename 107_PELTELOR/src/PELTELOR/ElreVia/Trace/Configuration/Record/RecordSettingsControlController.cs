/*
 * Backs the record-settings page of a trace configuration editor. The view reports edits through
 * the IRecordSettingsControlViewListener methods, and the controller writes each one into a
 * working copy of the trace record, validates it, and sends values, error texts and enabled or
 * visible states back through the model listener. Initialize must run first, because almost every
 * handler reads _traceRecordWorkingCopy. The trigger signal kind and the field last asked for
 * assistance are shared state that decide how the trigger is validated and which completion
 * categories are offered. Device traces skip most checks, and at the end of Initialize they have
 * most editors disabled.
 */
using System;
using System.Diagnostics;
using System.Windows.Forms;

using PELTELOR.ElreVia.Controls.Common;
using PELTELOR.ElreVia.IECTextEditor;
using PELTELOR.ElreVia.InputAssistant;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.VisualElemRepository;
using PELTELOR.ElreVia.VisualElemRepository.Profiles;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.TraceObject;
using PELTELOR.ElreVia.PInvoke;
using PELTELOR.ElreVia.Trace.Configuration.Common;
using PELTELOR.ElreVia.Trace.Configuration.Common.Task;

namespace PELTELOR.ElreVia.Trace.Configuration.Record
{
    /// <summary>
    /// Members used here but not declared here, such as IsTraceManagerUsed, IsDeviceTrace,
    /// AllowPointers, _iProjectHandle and _gdApplication, are inherited from
    /// AbstractTraceConfigController.
    /// </summary>
    internal sealed class RecordSettingsControlController : AbstractTraceConfigController, IRecordSettingsControlViewListener
    {
        #region  member variables

        /// <summary>
        /// This listener is the only route back to the view: every Show, SetEnabled, SetVisible and
        /// ShowError call goes through it.
        /// </summary>
        private IRecordSettingsControlModelListener _recordSettingsControlModelListener;

        private static readonly IConverterFromIEC s_converterFromIEC =
           APEnvironment.LanguageModelMgr.GetConverterFromIEC();

        /// <summary>
        /// Record that all edits are written into directly; it stays null until Initialize assigns
        /// it.
        /// </summary>
        private ITraceRecord6 _traceRecordWorkingCopy;
        /// <summary>
        /// Task list cache filled lazily by GetAllTasks and rebuilt as soon as any cached wrapper
        /// reports itself invalid.
        /// </summary>
        private ITaskWrapper[] _allTasks;

        /// <summary>
        /// Category sets for the full input assistant dialog, one per editor field; the trigger set
        /// also holds the parameter category when the trace manager is used.
        /// </summary>
        private IInputAssistantCategory[] _inputAssistantCategoriesTriggerVariable;
        private IInputAssistantCategory[] _inputAssistantCategoriesTriggerLevelVariable;
        private IInputAssistantCategory[] _inputAssistantCategoriesRecordCondition;

        /// <summary>
        /// Category sets used for completion. Trigger variables and trigger parameters are kept
        /// apart here so IntellisenseCategories can choose by signal.
        /// </summary>
        private IInputAssistantCategory[] _intellisenseCategoriesTriggerVariable;
        private IInputAssistantCategory[] _intellisenseCategoriesTriggerLevelVariable;
        private IInputAssistantCategory[] _intellisenseCategoriesTriggerParameters;

        /// <summary>
        /// Field that last requested assistance, set by BeforeVariableSelection or
        /// LauchInputAssistant and read by IntellisenseCategories.
        /// </summary>
        private EKindOfVariable _eKindOfVariableForInputAssistant;

        /// <summary>
        /// False after post-trigger text fails to parse; while false, UpdateBufferDuration shows an
        /// empty duration.
        /// </summary>
        private bool _bPostTriggerSamplesSyntaxOk;
        /// <summary>
        /// Filled from the out parameter of CreateVarInputCategory and copied into AllowPointers
        /// just before the matching dialog opens.
        /// </summary>
        private bool _bAllowPointerForTriggerVariable;
        private bool _bAllowPointerForTriggerLevelVariable;
        private bool _bAllowPointerForConditionVariable;

        /// <summary>
        /// Parameter or variable trigger; decides how CheckTriggerVar validates and how
        /// GetTriggerType resolves the trigger.
        /// </summary>
        private ESignal _eTriggerSignal;

        #region device trace

        private ITraceSettings _traceSettings;
        /// <summary>
        /// Refresh period in milliseconds, converted to microseconds when
        /// MeasurementIntervalChanged recommends a buffer size.
        /// </summary>
        private int _iRefreshRateMillis;
        private IMetaObject _moTrace;
        #endregion

        #endregion

        /// <summary>
        /// The trigger variable and level take primitive values, the condition what a condition
        /// allows; a trigger parameter is offered only when the trace manager is used.
        /// </summary>
        internal RecordSettingsControlController(IRecordSettingsControlModelListener recordSettingsControlModelListener,
            int iProjectHandle, Guid gdApplication, IMetaObject moTrace, ITraceSettings traceSettings,
            ITraceEditor traceEditor, int iRefreshRateMillis, IInputAssistantCategory paramInputCategory)
            : base(iProjectHandle, gdApplication, traceEditor)
        {
            _recordSettingsControlModelListener = recordSettingsControlModelListener;
            _moTrace = moTrace;
            _traceSettings = traceSettings;
            _iRefreshRateMillis = iRefreshRateMillis;

            // All three categories pass a selection to OnInputAssistantVariable. The trigger and
            // level categories accept primitive type classes, while the condition category uses
            // the condition type list.
            IInputAssistantCategory catTrigger = CreateVarInputCategory(Strings.TraceTriggersCategory,
                s_PrimitiveTypeClasses, new AcceptVariableEventHandler(OnInputAssistantVariable), out _bAllowPointerForTriggerVariable);
            IInputAssistantCategory catTriggerLevel = CreateVarInputCategory(Strings.TraceTriggerLevelCategory,
                s_PrimitiveTypeClasses, new AcceptVariableEventHandler(OnInputAssistantVariable), out _bAllowPointerForTriggerLevelVariable);
            IInputAssistantCategory catCondition = CreateVarInputCategory(Strings.TraceConditionCategory,
                s_AllowedConditionTypeClasses, new AcceptVariableEventHandler(OnInputAssistantVariable), out _bAllowPointerForConditionVariable);

            // The dialog for the trigger field shows variables and parameters together when the
            // trace manager is used, so the user can pick either in one place.
            _inputAssistantCategoriesTriggerVariable = IsTraceManagerUsed
                ? new IInputAssistantCategory[] { catTrigger, paramInputCategory }
                : new IInputAssistantCategory[] { catTrigger };
            _inputAssistantCategoriesTriggerLevelVariable = new IInputAssistantCategory[] { catTriggerLevel };
            _inputAssistantCategoriesRecordCondition = new IInputAssistantCategory[] { catCondition };

            _intellisenseCategoriesTriggerVariable = new IInputAssistantCategory[] { catTrigger };
            _intellisenseCategoriesTriggerLevelVariable = new IInputAssistantCategory[] { catTriggerLevel };
            // Without the trace manager the parameter completion set stays null.
            if (IsTraceManagerUsed)
                _intellisenseCategoriesTriggerParameters = new IInputAssistantCategory[] { paramInputCategory };
        }

        #region  checks

        /// <summary>
        /// Checks the trigger text for the current signal and shows the result in the trigger
        /// variable field; returns true when no error text was produced.
        /// </summary>
        private bool CheckTriggerVar()
        {
            IType outType;
            bool outStatic = false;
            string stErrorMsg = string.Empty;

            // A parameter trigger only has to exist; type and pointer rules apply to variable
            // triggers alone.
            if (ESignal.Parameter == _eTriggerSignal)
            {
                if (!APEnvironment.ParamHelper.ParameterExists(_traceRecordWorkingCopy.stTriggerVariable))
                {
                    stErrorMsg = Strings.UnknownTriggerParameter;
                }
            }
            else if (IsTraceVariable(_traceRecordWorkingCopy.stTriggerVariable, out outType, out stErrorMsg, out outStatic))
            {
                // A trigger that resolves as a trace variable is still rejected when it is a
                // pointer dereference. When IsTraceVariable fails, the error text it returned is
                // kept.
                if (IsPointerDeref(_traceRecordWorkingCopy.stTriggerVariable))
                {
                    stErrorMsg = Strings.TriggerIsPointerDeRef;
                }
            }

            // Called even when the message is empty, so an earlier error in this field is cleared.
            _recordSettingsControlModelListener.ShowError(EditorPosition.TriggerVariable, stErrorMsg);
            return String.IsNullOrEmpty(stErrorMsg);
        }

        /// <summary>
        /// Validates the trigger level against the trigger type and shows the result; device traces
        /// pass without the error display being touched.
        /// </summary>
        private bool CheckTriggerLevel()
        {
            if (IsDeviceTrace)
            {
                return true;
            }
            string stErrorMsg = string.Empty;
            string stTriggerLevel = _traceRecordWorkingCopy.TriggerLevel;

            // An unknown trigger type (null) skips the analog/boolean rule, and with the trace
            // manager it also makes any non-empty level invalid.
            IType trigType = GetTriggerType();
            if (trigType != null)
            {
                // Every class other than the three boolean ones counts as analog. Example: an INT
                // trigger with an empty level gives ExpectedTriggerLevelForAnalogTrigger; a BOOL
                // trigger with level "5" gives NoTriggerLevelAllowedForBooleanTrigger.
                bool bAnalog = !IsBool(trigType.Class);
                if (bAnalog && String.IsNullOrEmpty(stTriggerLevel))
                {
                    stErrorMsg = Strings.ExpectedTriggerLevelForAnalogTrigger;
                }
                else if (!bAnalog && !String.IsNullOrEmpty(stTriggerLevel))
                {
                    stErrorMsg = Strings.NoTriggerLevelAllowedForBooleanTrigger;
                }
            }
            // Only a non-empty level that passed the rule above gets the syntax and type check.
            if (stErrorMsg == String.Empty && stTriggerLevel != String.Empty)
            {
                if (IsTraceManagerUsed)
                {
                    // With the trace manager, the trace manager judges the level text against the
                    // trigger's type class.
                    if (trigType == null || !TraceManager.IsTriggerLevelValid(stTriggerLevel, trigType.Class))
                        stErrorMsg = Strings.InvalidTriggerLevel;
                }
                else
                {
                    // Otherwise the level is typed as an expression in the trace object's context
                    // and must be assignable to the trigger type; the assignability test is
                    // skipped if either type is not an ICompiledType2.
                    IType exprTyp = GetExprTypePre(stTriggerLevel);
                    if (exprTyp == null)
                    {
                        stErrorMsg = Strings.InvalidTriggerLevel;
                    }
                    else
                    {
                        ICompiledType2 exprType = exprTyp as ICompiledType2;
                        ICompiledType2 trigger = trigType as ICompiledType2;
                        if (trigger != null && exprType != null && !Helper.IsAssignableTo(exprType, trigger))
                            stErrorMsg = Strings.InvalidTriggerLevelType;
                    }
                }
            }
            _recordSettingsControlModelListener.ShowError(EditorPosition.TriggerLevel, stErrorMsg);

            return String.IsNullOrEmpty(stErrorMsg);
        }

        /// <summary>
        /// Validates the record condition and shows at most one error. The checks run in order
        /// (unknown, pointer dereference, non-boolean), and bContinue stops at the first failure.
        /// </summary>
        private bool CheckCondition()
        {
            String sError = String.Empty;
            String stCondition = _traceRecordWorkingCopy.stCondition;
            bool bContinue = true;

            // An empty condition means unconditional recording, so it is valid and any old error
            // is cleared.
            if (IsDeviceTrace || String.IsNullOrEmpty(stCondition))
            {
                _recordSettingsControlModelListener.ShowError(EditorPosition.RecordCondition, string.Empty);
                return true;
            }
            IType outType = null;

            // When the trace manager's device lacks extended record conditions, the condition must
            // be a single trace variable; otherwise any expression that can be typed is accepted.
            if (IsTraceManagerUsed && !TraceManager.DoesDeviceSupportExtendedRecordConditions())
            {
                if (!ConfH.IsTraceVariable(_moTrace, stCondition, true, out outType, out sError))
                {
                    sError = Strings.UnknownCondition;
                    bContinue = false;
                }
            }
            else
            {
                outType = GetExprTypePre(stCondition);
            }

            if (bContinue)
            {
                if (outType == null)
                {
                    sError = Strings.UnknownCondition;
                    bContinue = false;
                }
            }

            if (bContinue)
            {
                if (APEnvironment.TraceTypeHelper.ContainsPointerDeref(stCondition))
                {
                    sError = Strings.RecordConditionContainsPointerDeRef;
                    bContinue = false;
                }
            }
            if (bContinue)
            {
                if (!IsBool(outType.Class))
                {
                    // The message names the type found, for example when the condition evaluates
                    // to an INT.
                    sError = String.Format(Strings.RecordConditionInvalidType_1, outType.ToString());
                    bContinue = false;
                }
            }
            _recordSettingsControlModelListener.ShowError(EditorPosition.RecordCondition, sError);
            return bContinue;
        }

        /// <summary>
        /// B, BOOL and XBOOL are treated as boolean; every other type class is analog for trigger
        /// purposes.
        /// </summary>
        public static bool IsBool(TypeClass tc)
        {
            return TypeClass.B == tc || TypeClass.BOOL == tc || TypeClass.XBOOL == tc;
        }

        /// <summary>
        /// Null when the record's task cycle cannot be determined. Going through GetAllTasks may
        /// rebuild the task cache and push the task list to the view.
        /// </summary>
        private ulong? GetTaskCycleMicros()
        {
            return Utils.GetTaskCycleTimeMicros(_traceRecordWorkingCopy.stTaskName, GetAllTasks(), _iProjectHandle, _gdApplication);
        }

        #endregion

        /// <summary>
        /// Shows how long the buffer covers, or an empty text when the task cycle is unknown or the
        /// post-trigger input is invalid.
        /// </summary>
        private void UpdateBufferDuration()
        {
            ulong? taskCycle = GetTaskCycleMicros();
            String sBufferDuration = String.Empty;
            if (taskCycle != null && _bPostTriggerSamplesSyntaxOk)
            {
                var nBufferDurationMicros = APEnvironment.TraceConfigurationUtilities.BufferDurationMicros(_traceRecordWorkingCopy.uiPostTriggerSamples, _traceRecordWorkingCopy.uiEveryNCycles, taskCycle.Value);
                // The helper returns microseconds and the display uses milliseconds: 250000 µs
                // becomes 250.0 ms before formatting.
                double dBufferDurationMillis = nBufferDurationMicros / 1000d;

                sBufferDuration = MillisToStr(dBufferDurationMillis);
            }
            _recordSettingsControlModelListener.ShowBufferDuration(sBufferDuration);
        }

        /// <summary>
        /// Returns null when the trigger cannot be resolved, which callers treat as "type unknown".
        /// </summary>
        private IType GetTriggerType()
        {
            if (ESignal.Parameter == _eTriggerSignal)
            {
                // Parameter triggers store a parameter location, so the parameter helper supplies
                // their type.
                return APEnvironment.ParamHelper.GetParamType(_traceRecordWorkingCopy.stTriggerVariable);
            }
            else
            {
                // Variable triggers are typed as IEC expressions in the application's context.
                IIECExprInfo i = APEnvironment.TraceTypeHelper.GetIECExprInfo(_traceRecordWorkingCopy.stTriggerVariable, _gdApplication);
                if (i == null)
                {
                    return null;
                }
                return i.Type;
            }
        }

        private bool IsPointerDeref(string stExp)
        {
            string sVariable = null;
            // The dereferenced variable name given back by the helper is not needed here.
            return APEnvironment.TraceTypeHelper.IsPointerDeref(stExp, out sVariable);
        }

        #region IRecordSettingsControlViewListener Members

        #region  changes

        /// <summary>
        /// Enables or disables the four trigger editors and keeps the EnableTrigger flag in the
        /// working copy in step with them.
        /// </summary>
        public void TriggerEnabledChanged(bool bEnabled)
        {
            _recordSettingsControlModelListener.SetEnabled(EditorPosition.TriggerVariable, bEnabled);
            _recordSettingsControlModelListener.SetEnabled(EditorPosition.TriggerEdge, bEnabled);
            _recordSettingsControlModelListener.SetEnabled(EditorPosition.PostTrigger, bEnabled);
            _recordSettingsControlModelListener.SetEnabled(EditorPosition.TriggerLevel, bEnabled);

            if (bEnabled)
            {
                _traceRecordWorkingCopy.tfTriggerFlags |= Core.Online.TriggerFlags.EnableTrigger;

                // A freshly enabled trigger needs an edge, so None becomes positive edge.
                if (_traceRecordWorkingCopy.teTriggerEdge == TriggerEdge.None)
                    _traceRecordWorkingCopy.teTriggerEdge = TriggerEdge.UsePositiveEdge;

                _recordSettingsControlModelListener.ShowTriggerEdge(_traceRecordWorkingCopy.teTriggerEdge);

                _recordSettingsControlModelListener.ShowPostTrigger(_traceRecordWorkingCopy.uiPostTriggerSamples);

                _recordSettingsControlModelListener.ShowTriggerLevel(_traceRecordWorkingCopy.TriggerLevel);

                // Revalidates the stored trigger variable; this also decides whether the level
                // field is enabled and checks the level.
                TriggerVariableChanged(_traceRecordWorkingCopy.stTriggerVariable);
            }
            else
            {
                // Disabling clears the flag, the edge and the trigger variable in the working
                // copy. Post-trigger samples and level stay stored, although the view shows 0 and
                // an empty level, so re-enabling shows them again.
                _traceRecordWorkingCopy.tfTriggerFlags &= ~Core.Online.TriggerFlags.EnableTrigger;

                _traceRecordWorkingCopy.teTriggerEdge = TriggerEdge.None;
                _traceRecordWorkingCopy.stTriggerVariable = String.Empty;

                _recordSettingsControlModelListener.ShowTriggerVariable(String.Empty);
                _recordSettingsControlModelListener.ShowTriggerEdge(TriggerEdge.None);
                _recordSettingsControlModelListener.ShowPostTrigger(0);
                _recordSettingsControlModelListener.ShowTriggerLevel(String.Empty);

                // Any earlier trigger errors are cleared, because disabled fields must not keep
                // reporting problems.
                _recordSettingsControlModelListener.ShowError(EditorPosition.TriggerVariable, String.Empty);
                _recordSettingsControlModelListener.ShowError(EditorPosition.TriggerEdge, String.Empty);
                _recordSettingsControlModelListener.ShowError(EditorPosition.PostTrigger, String.Empty);
                _recordSettingsControlModelListener.ShowError(EditorPosition.TriggerLevel, String.Empty);
            }
        }

        /// <summary>
        /// A name that was valid for one signal kind means nothing for the other, so the field is
        /// emptied and revalidated.
        /// </summary>
        public void TriggerSignalChanged(ESignal eTriggerSignal)
        {
            _eTriggerSignal = eTriggerSignal;
            _recordSettingsControlModelListener.ShowTriggerVariable(String.Empty);
            TriggerVariableChanged(String.Empty);
        }

        /// <summary>
        /// Stores a new trigger, echoes it, validates it, and then sets up the level field to suit
        /// the trigger's type.
        /// </summary>
        public void TriggerVariableChanged(string stVariable)
        {
            bool isParam = false;

            if (!string.IsNullOrEmpty(stVariable))
            {
                // With the trace manager, a parameter chosen by its display path is stored by
                // location; if no location is found, the typed text is kept.
                if (IsTraceManagerUsed && ESignal.Parameter == _eTriggerSignal)
                {
                    string newLoc = APEnvironment.ParamHelper.FindParamLocByDisplayPath(_iProjectHandle, _gdApplication, stVariable);
                    if (!string.IsNullOrEmpty(newLoc))
                    {
                        stVariable = newLoc;
                    }
                }

                isParam = APEnvironment.ParamHelper.IsParamLoc(stVariable);
            }

            // The working copy keeps the location, while the view gets the visible name of a
            // parameter.
            _traceRecordWorkingCopy.stTriggerVariable = stVariable;
            if (isParam)
            {
                stVariable = APEnvironment.ParamHelper.VisibleName(stVariable, false);
            }

            _recordSettingsControlModelListener.ShowTriggerVariable(stVariable);

            CheckTriggerVar();

            // An unknown trigger type leaves the level field enabled and checked, so the user is
            // not blocked before the trigger resolves.
            bool bNeedTriggerLevel = true;
            IType triggerType = GetTriggerType();

            if (triggerType != null)
            {
                bNeedTriggerLevel = !IsBool(triggerType.Class);
            }

            _recordSettingsControlModelListener.SetEnabled(EditorPosition.TriggerLevel, bNeedTriggerLevel);

            if (bNeedTriggerLevel)
            {
                CheckTriggerLevel();
            }
            else
            {
                // A boolean trigger takes no level, so a stored level is dropped along with its
                // error.
                _traceRecordWorkingCopy.TriggerLevel = String.Empty;
                _recordSettingsControlModelListener.ShowTriggerLevel(String.Empty);
                _recordSettingsControlModelListener.ShowError(EditorPosition.TriggerLevel, String.Empty);
            }
        }

        /// <summary>
        /// Stores and echoes the level text as typed, then validates it against the current trigger
        /// type.
        /// </summary>
        public void TriggerLevelChanged(string stVariable)
        {
            _traceRecordWorkingCopy.TriggerLevel = stVariable;
            
            _recordSettingsControlModelListener.ShowTriggerLevel(stVariable);
            CheckTriggerLevel();
        }

        /// <summary>
        /// The condition is stored even when CheckCondition fails; the return value is ignored
        /// here.
        /// </summary>
        public void RecordConditionChanged(string stVariable)
        {
            _traceRecordWorkingCopy.stCondition = stVariable;

            _recordSettingsControlModelListener.ShowRecordCondition(stVariable);
            CheckCondition();

            PacketFlags pfPacketFlags = _traceRecordWorkingCopy.pfPacketFlags;

            // USE_CONDITION follows only whether the text is empty, not whether it is valid.
            if (String.IsNullOrEmpty(stVariable))
                pfPacketFlags &= ~PacketFlags.USE_CONDITION;
            else
                pfPacketFlags |= PacketFlags.USE_CONDITION;

            _traceRecordWorkingCopy.pfPacketFlags = pfPacketFlags;
        }

        /// <summary>
        /// Remembers which field is asking, so IntellisenseCategories returns the matching
        /// completion set.
        /// </summary>
        public void BeforeVariableSelection(EKindOfVariable eKindOfVariable)
        {
            _eKindOfVariableForInputAssistant = eKindOfVariable;
        }

        /// <summary>
        /// Opens the assistant dialog for one field with its pointer permission applied; a null or
        /// empty result means nothing was chosen, and nothing changes.
        /// </summary>
        public void LauchInputAssistant(IWin32Window owner, EKindOfVariable eKindOfVariable)
        {
            _eKindOfVariableForInputAssistant = eKindOfVariable;
            String selectedVariable = null;

            switch (eKindOfVariable)
            {
                case EKindOfVariable.TriggerVariable:
                    AllowPointers = _bAllowPointerForTriggerVariable;
                    selectedVariable = LauchInputAssistant(owner, _inputAssistantCategoriesTriggerVariable);
                    if (!String.IsNullOrEmpty(selectedVariable))
                    {
                        // The signal is derived from the selection and shown before
                        // TriggerVariableChanged runs, because that method branches on
                        // _eTriggerSignal.
                        _eTriggerSignal = DetermineSignal(selectedVariable);

                        _recordSettingsControlModelListener.ShowTriggerSignal(_eTriggerSignal);
                        TriggerVariableChanged(selectedVariable);
                    }
                    break;
                case EKindOfVariable.TriggerLevelVariable:
                    AllowPointers = _bAllowPointerForTriggerLevelVariable;
                    selectedVariable = LauchInputAssistant(owner, _inputAssistantCategoriesTriggerLevelVariable);
                    if (!String.IsNullOrEmpty(selectedVariable))
                    {
                        TriggerLevelChanged(selectedVariable);
                    }
                    break;
                case EKindOfVariable.RecordCondition:
                    AllowPointers = _bAllowPointerForConditionVariable;
                    selectedVariable = LauchInputAssistant(owner, _inputAssistantCategoriesRecordCondition);
                    if (!String.IsNullOrEmpty(selectedVariable))
                    {
                        RecordConditionChanged(selectedVariable);
                    }
                    break;
            }
        }

        /// <summary>
        /// Shows the advanced settings modally and applies its values only on OK; the dialog is
        /// disposed on every path.
        /// </summary>
        public void OpenAdvancedSettingsDialog(IWin32Window owner)
        {
            Advanced.AdvancedSettingsDialog dlg = null;
            try
            {
                // A device trace has no target task, so no cycle time is passed and no target
                // values are copied back.
                bool bWithoutTarget = IsDeviceTrace;
                ulong? taskCycle = null;
                if (!bWithoutTarget) taskCycle = GetTaskCycleMicros();
                dlg = new Advanced.AdvancedSettingsDialog(taskCycle, _traceRecordWorkingCopy, _traceSettings, IsTraceManagerUsed, MetaObject, bWithoutTarget, _iRefreshRateMillis);
                // Fixed key under which the dialog's position and state are restored and, on OK,
                // stored.
                Guid persistGuid = Guid.Parse("{72C0B4D7-7C62-453C-8866-71CBDA1C0733}");
                DialogHelper.RestoreStateWithPosition(dlg, persistGuid);
                DialogResult result = dlg.ShowDialog(owner);
                if (DialogResult.OK == result)
                {
                    DialogHelper.StoreState(dlg, persistGuid);

                    if (!bWithoutTarget)
                    {
                        // The override flag can only be kept when the settings object implements
                        // ITraceSettings2.
                        if (_traceSettings is ITraceSettings2 settings)
                        {
                            settings.bOverrideRTSBufferSize = dlg.OverrideRTSBufferSize;
                        }

                        _traceRecordWorkingCopy.uiEveryNCycles = dlg.EveryNCycles;
                        _traceRecordWorkingCopy.uiBufferEntries = dlg.RTSBufferSize;
                        UpdateBufferDuration();
                    }
                    // Runs after the copied values so a recommended buffer size can replace the
                    // dialog's size unless override is set.
                    MeasurementIntervalChanged();
                }
            }
            finally
            {
                if (dlg != null)
                {
                    dlg.Dispose();
                }
            }
        }

        /// <summary>
        /// Autostart is kept both as a packet flag and as a bool; Initialize treats either one
        /// being set as autostart.
        /// </summary>
        public void AutostartOptionChanged(bool bAutostart)
        {
            PacketFlags pfPacketFlags = _traceRecordWorkingCopy.pfPacketFlags;

            if (bAutostart)
                pfPacketFlags |= PacketFlags.BT_AUTOSTART;
            else
                pfPacketFlags &= ~PacketFlags.BT_AUTOSTART;

            _traceRecordWorkingCopy.pfPacketFlags = pfPacketFlags;
            _traceRecordWorkingCopy.bAutostart = bAutostart;
        }

        public void GenerateVisuCodeChanged(bool bGenerateVisuCode)
        {
            _traceRecordWorkingCopy.bGenerateVisuCode = bGenerateVisuCode;
        }

        public void CommentChanged(string stComment)
        {
            _traceRecordWorkingCopy.stComment = stComment;
        }

        public void TriggerEdgeChanged(TriggerEdge eTriggerEdge)
        {
            _traceRecordWorkingCopy.teTriggerEdge = eTriggerEdge;
        }

        public void ResolutionChanged(Resolution eResolution)
        {
            IAxisSettings timeAxis = _traceRecordWorkingCopy.TimeAxis;
            double range = timeAxis.Range; // save it, because the order in which min/max are set is unknown. if both have changed, the range is not overwritten!
            // Time axis values follow the unit: switching to milliseconds divides by 1000, so
            // MinVal 2000 becomes 2; switching to microseconds multiplies by 1000. Other enum
            // values change nothing but still trigger the recalculation below.
            switch (eResolution)
            {
                case Resolution.MilliSeconds:
                    Utils.SetResolution(_traceRecordWorkingCopy, PacketFlags.BT_USE_MSEC);
                    timeAxis.MinVal = timeAxis.MinVal / 1000d;
                    timeAxis.MaxVal = timeAxis.MaxVal / 1000d;
                    timeAxis.Range = range / 1000d;
                    break;
                case Resolution.MicroSeconds:
                    Utils.SetResolution(_traceRecordWorkingCopy, PacketFlags.BT_USE_USEC);
                    timeAxis.MinVal = timeAxis.MinVal * 1000d;
                    timeAxis.MaxVal = timeAxis.MaxVal * 1000d;
                    timeAxis.Range = range * 1000d;
                    break;
            }

            MeasurementIntervalChanged();
        }

        /// <summary>
        /// Expects a non-null task. The old task error is cleared, then buffer duration and
        /// measurement interval are recalculated for the new cycle.
        /// </summary>
        public void TaskChanged(ITaskWrapper task)
        {
            _traceRecordWorkingCopy.stTaskName = task.Name;

            _recordSettingsControlModelListener.ShowError(EditorPosition.Task, String.Empty);
            UpdateBufferDuration();
            MeasurementIntervalChanged();
        }

        public void PostTriggerChanged(string stValue)
        {
            uint postTriggerSamples = 0;

            // On a parse failure the previous sample count stays in the working copy, and the
            // false flag hides the buffer duration.
            _bPostTriggerSamplesSyntaxOk = Utils.ParseUInt(stValue, out postTriggerSamples);
            string stErrorMsg = String.Empty;
            if (_bPostTriggerSamplesSyntaxOk)
            {
                _traceRecordWorkingCopy.uiPostTriggerSamples = postTriggerSamples;
            }
            else
            {
                stErrorMsg = Strings.InvalidPostTriggerSyntax;
            }
            _recordSettingsControlModelListener.ShowError(EditorPosition.PostTrigger, stErrorMsg);

            UpdateBufferDuration();
        }

        #endregion

        #endregion

        /// <summary>
        /// Loads a record into the controller and fills the whole view. Later steps depend on
        /// earlier ones: the signal is set before the trigger is validated, the trigger enable
        /// state is applied after trigger values are shown, and device-trace disabling comes last.
        /// </summary>
        internal void Initialize(ITraceRecord6 traceRecordWorkingCopy)
        {
            _traceRecordWorkingCopy = traceRecordWorkingCopy;

            _recordSettingsControlModelListener.InitializeTriggerVariableSelection(_inputAssistantCategoriesTriggerVariable, IntelliSenseItemsCallback);
            _recordSettingsControlModelListener.InitializeTriggerLevelVariableSelection(_inputAssistantCategoriesTriggerLevelVariable, IntelliSenseItemsCallback);
            _recordSettingsControlModelListener.InitializeRecordConditionSelection(_inputAssistantCategoriesRecordCondition, IntelliSenseItemsCallback);

            // The signal is inferred from the stored trigger text, since the record holds no
            // separate signal kind.
            _eTriggerSignal = DetermineSignal(_traceRecordWorkingCopy.stTriggerVariable);

            _recordSettingsControlModelListener.ShowSignal(_eTriggerSignal);
            _recordSettingsControlModelListener.ShowTriggerVariable(_traceRecordWorkingCopy.stTriggerVariable);
            TriggerVariableChanged(_traceRecordWorkingCopy.stTriggerVariable);

            // The level assistant is hidden when the trace manager is used.
            _recordSettingsControlModelListener.SetVisible(EditorPosition.TriggerLevelVariable, !IsTraceManagerUsed);
            _recordSettingsControlModelListener.ShowTriggerLevel(_traceRecordWorkingCopy.TriggerLevel);
            CheckTriggerLevel();

            _recordSettingsControlModelListener.ShowRecordCondition(_traceRecordWorkingCopy.stCondition);
            RecordConditionChanged(_traceRecordWorkingCopy.stCondition);

            PacketFlags pfPacketFlags = _traceRecordWorkingCopy.pfPacketFlags;
            bool bAutostart = (pfPacketFlags & PacketFlags.BT_AUTOSTART) != 0 || _traceRecordWorkingCopy.bAutostart;
            _recordSettingsControlModelListener.ShowAutostartOption(bAutostart);

            _recordSettingsControlModelListener.ShowComment(_traceRecordWorkingCopy.stComment);

            bool bTriggerEnabled = (_traceRecordWorkingCopy.tfTriggerFlags & Core.Online.TriggerFlags.EnableTrigger) != 0;
            _recordSettingsControlModelListener.ShowTriggerEnabled(bTriggerEnabled);

            if (bTriggerEnabled)
            {
                _recordSettingsControlModelListener.ShowTriggerEdge(_traceRecordWorkingCopy.teTriggerEdge);
            }

            Resolution eResolution = Utils.GetResolution(_traceRecordWorkingCopy);
            _recordSettingsControlModelListener.ShowResolution(eResolution);

            _recordSettingsControlModelListener.ShowPostTrigger(_traceRecordWorkingCopy.uiPostTriggerSamples);
            // The stored value is already an unsigned number, so its syntax is taken as valid.
            _bPostTriggerSamplesSyntaxOk = true;

            ITaskWrapper[] allTasks = GetAllTasks();

            ITaskWrapper selectedTask = Utils.FindTaskByName(_traceRecordWorkingCopy.stTaskName, allTasks);
            string stErrorMsg = String.Empty;

            // Task error texts, in order of checking: no tasks exist, the record names no task, or
            // the named task is missing.
            if (selectedTask == null)
            {
                if (allTasks == null || allTasks.Length == 0)
                {
                    stErrorMsg = Strings.NoTaskDefined;
                }
                else if (String.IsNullOrEmpty(_traceRecordWorkingCopy.stTaskName))
                {
                    stErrorMsg = Strings.TaskNotDefined;
                }
                else
                {
                    stErrorMsg = String.Format(Strings.TaskNotFound_1, _traceRecordWorkingCopy.stTaskName);
                }
            }
            else
            {
                _recordSettingsControlModelListener.ShowTask(selectedTask);
            }

            _recordSettingsControlModelListener.ShowError(EditorPosition.Task, stErrorMsg);

            UpdateBufferDuration();
            // With the trigger off this also clears the trigger variable stored in the working
            // copy.
            TriggerEnabledChanged(bTriggerEnabled);

            bool bGenerateVisuCode = IsTracePOUNeeded;
            _recordSettingsControlModelListener.SetVisible(EditorPosition.GenerateVisuCode, bGenerateVisuCode);
            // When the visualization profile has no trace element and the compiler version meets
            // the threshold, visu code generation is forced off and the trace object's language
            // model is removed.
            if ((!bGenerateVisuCode) && APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 2, 0)) {
                _traceRecordWorkingCopy.bGenerateVisuCode = false;
                RemoveLanguageModel();
            }
            _recordSettingsControlModelListener.ShowGenerateVisuCode(_traceRecordWorkingCopy.bGenerateVisuCode);
            
            bool bShowParameterSelection = true;
            // Resolution, persistent record and parameter selection are shown only when the trace
            // manager is used.
            if (!IsTraceManagerUsed)
            {
                bShowParameterSelection = false;

                _recordSettingsControlModelListener.SetVisible(EditorPosition.Resolution, false);
                _recordSettingsControlModelListener.SetVisible(EditorPosition.PersistentRecord, false);
            }
            _recordSettingsControlModelListener.SetVisible(EditorPosition.ParameterSelection, bShowParameterSelection);
            MeasurementIntervalChanged();

            // Applied last so it overrides the enabling done by TriggerEnabledChanged and
            // TriggerVariableChanged.
            if (IsDeviceTrace)
            {
                _recordSettingsControlModelListener.SetEnabled(EditorPosition.Trigger, false);
                _recordSettingsControlModelListener.SetEnabled(EditorPosition.TriggerVariable, false);
                _recordSettingsControlModelListener.SetEnabled(EditorPosition.TriggerEdge, false);
                _recordSettingsControlModelListener.SetEnabled(EditorPosition.TriggerLevel, false);
                _recordSettingsControlModelListener.SetEnabled(EditorPosition.PostTrigger, false);
                _recordSettingsControlModelListener.SetEnabled(EditorPosition.Task, false);
                _recordSettingsControlModelListener.SetEnabled(EditorPosition.Comment, false);
                _recordSettingsControlModelListener.SetEnabled(EditorPosition.RecordCondition, false);
                _recordSettingsControlModelListener.SetEnabled(EditorPosition.PersistentRecord, false);
                _recordSettingsControlModelListener.SetEnabled(EditorPosition.GenerateVisuCode, false);
                _recordSettingsControlModelListener.SetEnabled(EditorPosition.Resolution, false);
            }
        }

        /// <summary>
        /// Returns the cached tasks, or rebuilds them and refreshes the view's task list and
        /// selection; returns null when the project is gone, or for a device trace before a record
        /// is loaded.
        /// </summary>
        private ITaskWrapper[] GetAllTasks()
        {
            bool determineTasks = _allTasks == null;

            if (!determineTasks)
            {
                int i = 0;
                bool invalidObjArr = false;
                // Scans until the first invalid wrapper; one stale entry is enough to rebuild the
                // whole list.
                while (i < _allTasks.Length && !invalidObjArr)
                {
                    invalidObjArr = !_allTasks[i].Valid;
                    if (!invalidObjArr)
                    {
                        i++;
                    }
                }
                determineTasks = invalidObjArr;
            }

            if (determineTasks)
            {
                // The existence test applies only when the object manager implements
                // IObjectManager8; a missing project leaves the old cache untouched.
                if (APEnvironment.ObjectMgr is IObjectManager8 oMgr && !oMgr.ExistsProject(_iProjectHandle))
                {
                    return null;
                }

                // For a device trace the record's own task name is passed to task discovery.
                string taskNameOfDeviceTrace = null;
                if (IsDeviceTrace)
                {
                    if (_traceRecordWorkingCopy == null)
                    {
                        return null;
                    }
                    taskNameOfDeviceTrace = _traceRecordWorkingCopy.stTaskName;
                }
                _allTasks = Utils.DetermineAllTasksOfApplication(_iProjectHandle, _gdApplication, _moTrace, taskNameOfDeviceTrace);
                _recordSettingsControlModelListener.ShowTasks(_allTasks);

                // After a rebuild the record's task is reselected or reported, because the new
                // list may no longer contain it.
                if (_traceRecordWorkingCopy != null && !string.IsNullOrEmpty(_traceRecordWorkingCopy.stTaskName))
                {
                    ITaskWrapper taskOfRecord = Utils.FindTaskByName(_traceRecordWorkingCopy.stTaskName, _allTasks);
                    string stErrorMsg = string.Empty;

                    if (taskOfRecord == null)
                    {
                        if (_allTasks.Length == 0)
                        {
                            stErrorMsg = Strings.NoTaskDefined;
                        }
                        else if (String.IsNullOrEmpty(_traceRecordWorkingCopy.stTaskName))
                        {
                            stErrorMsg = Strings.TaskNotDefined;
                        }
                        else
                        {
                            stErrorMsg = String.Format(Strings.TaskNotFound_1, _traceRecordWorkingCopy.stTaskName);
                        }

                        _recordSettingsControlModelListener.ShowError(EditorPosition.Task, stErrorMsg);
                    }
                    else
                    {
                        _recordSettingsControlModelListener.ShowTask(taskOfRecord);
                    }
                }
            }

            return _allTasks;
        }

        private static String MillisToStr(double dTMillis)
        {
            return Utils.MillisToStr(dTMillis);
        }

        /// <summary>
        /// Completion sets for the field recorded in _eKindOfVariableForInputAssistant; any other
        /// kind gets an empty array.
        /// </summary>
        protected override IInputAssistantCategory[] IntellisenseCategories
        {
            get
            {
                if (EKindOfVariable.TriggerVariable == this._eKindOfVariableForInputAssistant)
                {
                    if (ESignal.Parameter == _eTriggerSignal)
                    {
                        // A parameter trigger completes only parameters; without the trace manager
                        // this set is null.
                        return _intellisenseCategoriesTriggerParameters;
                    }
                    else
                    {
                        return _intellisenseCategoriesTriggerVariable;
                    }
                }
                else if (EKindOfVariable.TriggerLevelVariable == this._eKindOfVariableForInputAssistant)
                {
                    return _intellisenseCategoriesTriggerLevelVariable;
                }
                else if (EKindOfVariable.RecordCondition == this._eKindOfVariableForInputAssistant)
                {
                    // The record condition uses the same set for completion as for its dialog.
                    return _inputAssistantCategoriesRecordCondition;
                }
                else
                {
                    return new IInputAssistantCategory[0];
                }
            }
        }

        /// <summary>
        /// True when the active visualization profile contains the trace element (type, name and
        /// library prefix compared case-insensitively). It is also true when the profile is not an
        /// IVisualizationProfile2, and false when there is no profile manager.
        /// </summary>
        private bool IsTracePOUNeeded
        {
            get
            {
                bool bResult = true;
                if (APEnvironment.VisualProfileMgrOrNull != null)
                {
                    if (APEnvironment.VisualProfileMgrOrNull.ActiveProfile is IVisualizationProfile2 prf)
                    {
                        IVisualElementIdentification[] content = prf.RepositoryProfile.Content.Elements;
                        bool found = false;
                        int i = 0;
                        if (content != null)
                        {
                            while (!found && i < content.Length)
                            {
                                found = ("VisuFbElemTrace".Equals(content[i].TypeName, StringComparison.OrdinalIgnoreCase) &&
                                    "Trace".Equals(content[i].Name, StringComparison.OrdinalIgnoreCase) &&
                                    content[i].InstallationLibrary.StartsWith("VisuElemTrace,", StringComparison.OrdinalIgnoreCase));
                                i++;
                            }
                        }
                        bResult = found;
                    }
                }
                else
                    bResult = false;

                return bResult;
            }
        }

        /// <summary>
        /// Types an expression in the trace object's context; null when it cannot be analysed.
        /// </summary>
        private IType GetExprTypePre(string stExpr)
        {
            IIECExprInfo info;

            info = Helper.GetExprInfoPre(_moTrace, stExpr);
            if(info == null)
            {
                return null;
            }

            return info.Type;
        }

        #region device trace
        /// <summary>
        /// Null when the task's interval cannot be determined for the trace object.
        /// </summary>
        private ulong? GetTaskIntervalMicros()
        {
            return ConfH.TaskIntervalMicros(_moTrace, _traceRecordWorkingCopy.stTaskName);
        }

        /// <summary>
        /// Recommends a buffer size and shows a resolution warning, but only for a non-device trace
        /// with ITraceSettings2 and a known task interval; the buffer duration is refreshed in
        /// every case.
        /// </summary>
        private void MeasurementIntervalChanged()
        {
            ITraceSettings2 tset = _traceSettings as ITraceSettings2;
            ulong? taskint = GetTaskIntervalMicros();
            if (tset != null && taskint != null && (!IsDeviceTrace))
            {
                if (!tset.bOverrideRTSBufferSize)
                {
                    // The refresh rate goes in as microseconds: 100 ms becomes 100000 µs. A buffer
                    // size set by the user is kept while the override flag is on.
                    uint newSize = ConfH.RecRTSBufferSize(taskint.Value, _traceRecordWorkingCopy.uiEveryNCycles, (ulong)_iRefreshRateMillis * 1000ul, Helper.GetMaxVarSize(_moTrace, _traceRecordWorkingCopy), IsTraceManagerUsed);
                    _traceRecordWorkingCopy.uiBufferEntries = newSize;
                }

                if (IsTraceManagerUsed)
                {
                    bool bIsMilliSeconds = Utils.IsResolutionMicroseconds(_traceRecordWorkingCopy);
                    string warning = ConfH.GetResolutionWarning(taskint.Value, bIsMilliSeconds);
                    _recordSettingsControlModelListener.ShowError(EditorPosition.Resolution, warning);
                }
            }
            UpdateBufferDuration();
        }
        #endregion

        /// <summary>
        /// Loads the TraceManager placeholder library into the application that owns the trace
        /// object, using the primary project's handle; with no primary project it does nothing.
        /// </summary>
        internal void LoadNeededLibraries()
        {
            if (APEnvironment.Engine.Projects.PrimaryProject != null)
            {
                int iProjectHandle_ = APEnvironment.Engine.Projects.PrimaryProject.Handle;
                Guid appGuid = _moTrace.ParentObjectGuid;
                APEnvironment.LibraryLoader.LoadPlaceholderLibrary("TraceManager", "TraceManager, * (System)", iProjectHandle_, appGuid, System.Guid.Empty, true);
            }
        }

        /// <summary>
        /// Drops the language model held for the trace object in its own project.
        /// </summary>
        internal void RemoveLanguageModel()
        {
            IMetaObject mo = this._moTrace;
            APEnvironment.LanguageModelMgr.RemoveLanguageModelOfObject(mo.ProjectHandle, mo.ObjectGuid);
        }

        /// <summary>
        /// Passes a selection request straight to the view.
        /// </summary>
        internal void Select(InputPosition inputPosition, short sOffset, int nLength)
        {
            _recordSettingsControlModelListener.Select(inputPosition, sOffset, nLength);
        }
    }
}
