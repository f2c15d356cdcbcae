/*
 * Mediates between the record-settings view and a trace packet working copy. View callbacks write
 * into the working copy, run checks, and send display values and error texts back through the
 * model listener. Initialize must run before any view callback, because they all read
 * `_traceMgrPacketWorkingCopy`. Most callbacks first call the inherited
 * `RetrieveModifiableObjectOfOwningEditor`. The task list is cached in `_allTasks` and rebuilt
 * when the object manager reports task objects added, removed or modified. The constructor
 * subscribes to those events and `BeforeClose` must be called to unsubscribe.
 */
using System;
using System.Windows.Forms;
using PELTELOR.ElreVia.VisualElem.Trace.Appearance;
using PELTELOR.ElreVia.VisualElem.Trace.Common;
using PELTELOR.ElreVia.VisualElem.Trace.Common.Task;
using PELTELOR.ElreVia.VisualElem.Trace.Copy;
using PELTELOR.ElreVia.Controls.Common;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.InputAssistant;
using PELTELOR.ElreVia.TraceObject;
using PELTELOR.ElreVia.IECTextEditor;
using PELTELOR.ElreVia.TaskConfig;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.VisualElem.Trace.Record;
using PELTELOR.ElreVia.Core.Online;

namespace PELTELOR.ElreVia.VisualElem.Trace.Record
{
    /// <summary>
    /// Controller of the record settings editor
    /// </summary>
    internal sealed class RecordSettingsControlController : AbstractTraceConfigController, IRecordSettingsControlViewListener
    {
        #region Constructors/BeforeClose

        /// <summary>
        /// Called before the hosting editor closes.
        /// </summary>
        internal void BeforeClose()
        {
            // Removing a freshly created delegate works because delegates compare equal by target
            // and method. Without these removals the object manager's events keep a reference to
            // this controller and keep pushing task lists into the closed view.
            APEnvironment .ObjectMgr .ObjectAdded -= new ObjectEventHandler(ObjectMgr_ObjectAdded);
            APEnvironment .ObjectMgr .ObjectRemoved -= new ObjectRemovedEventHandler(ObjectMgr_ObjectRemoved);
            APEnvironment .ObjectMgr .ObjectModified -= new ObjectModifiedEventHandler(ObjectMgr_ObjectModified);
        }

        /// <summary>
        /// Listens to the object manager from the start (BeforeClose detaches it again).
        /// </summary>
        public RecordSettingsControlController(IRecordSettingsControlModelListener recordSettingsControlModelListener,
            int iProjectHandle, Guid gdApplication, Guid gdVisualization, ETraceMgrPacketConsumer eConsumer,
            ITrendStorageConfigurator trendStorageConfigurator, PELTELOR.ElreVia.DataSourcesObject.IDataSourceObject dataSource)
            : base(iProjectHandle, gdApplication, gdVisualization, dataSource)
        {
            // Subscribing last means an object manager event can arrive before `Initialize`;
            // `GetAllTasks` copes with that by checking the working copy for null before reading
            // its task name.
            _recordSettingsControlModelListener = recordSettingsControlModelListener;
            _eConsumer = eConsumer;
            _trendStorageConfigurator = trendStorageConfigurator;
            AttachToSystemInstances();
        }

        #endregion

        #region Methods

        #region Check

        /// <summary>
        /// Check the trigger variable
        /// </summary>
        private bool CheckTriggerVar()
        {
            // `iTypeTriggerVar` and `bInvalidSyntax` only receive the out values of
            // `IsTraceVariable`; the result here depends on `stError` alone.
            IType iTypeTriggerVar;
            string stError = String . Empty;
            bool bInvalidSyntax = false;
            // A parameter trigger is only checked for existence. The type and pointer checks apply
            // to variable triggers only.
            if (ESignal.Parameter == _eTriggerSignal)
            {
                if (!APEnvironment .ParamHelper .ParameterExists(_traceMgrPacketWorkingCopy.TriggerVariable))
                {
                    stError = Strings .UnknownTriggerParameter;
                }
            }
            else
            {
                // When the expression is not a trace variable, the error text written by
                // `IsTraceVariable` is kept as it is. The pointer-dereference check runs only for
                // expressions that were recognised.
                if (IsTraceVariable(_traceMgrPacketWorkingCopy.TriggerVariable, out iTypeTriggerVar, out stError, out bInvalidSyntax))
                {
                    if (IsPointerDeref(_traceMgrPacketWorkingCopy.TriggerVariable))
                    {
                        stError = Strings .TriggerIsPointerDeRef;
                    }
                }
            }
            // An empty error text clears any earlier message at this position, so every run either
            // reports or clears.
            _recordSettingsControlModelListener .ShowError(EditorPosition .TriggerVariable, stError);
            return string.IsNullOrEmpty(stError);
        }

        /// <summary>
        /// Check the trigger level
        /// </summary>
        private bool CheckTriggerLevel()
        {
            // Rules: a trigger whose type class is not Boolean needs a level, and a Boolean
            // trigger must have none. Any non-empty level is then checked by the device trace
            // manager against the type class. If the type cannot be determined, an empty level
            // passes, but a non-empty one is always reported invalid.
            string stTriggerLevel = _traceMgrPacketWorkingCopy .TriggerLevel;
            string stError = string . Empty;
            IType iTypeTrigger = GetTriggerType();
            if (null != iTypeTrigger)
            {
                bool bIsAnalogTrigger = !IsBool(iTypeTrigger .Class);
                if (bIsAnalogTrigger && string . IsNullOrEmpty(stTriggerLevel))
                {
                    stError = Strings .ExpectedTriggerLevelForAnalogTrigger;
                }
                else if (!bIsAnalogTrigger && !string . IsNullOrEmpty(stTriggerLevel))
                {
                    stError = Strings .NoTriggerLevelAllowedForBooleanTrigger;
                }
            }
            // Runs only when the analog/Boolean rule found nothing, so at most one message is
            // shown.
            if (string . IsNullOrEmpty(stError) && !string . IsNullOrEmpty(stTriggerLevel))
            {
                if (null == iTypeTrigger || !APEnvironment .DeviceTraceMgr .IsTriggerLevelValid(stTriggerLevel, iTypeTrigger .Class, _gdApplication))
                {
                    stError = Strings .InvalidTriggerLevel;
                }
            }
            _recordSettingsControlModelListener .ShowError(EditorPosition .TriggerLevel, stError);
            return string.IsNullOrEmpty(stError);
        }

        /// <summary>
        /// Check the condition
        /// </summary>
        private bool CheckCondition()
        {
            // An empty condition means recording is unconditional and is valid. Otherwise the
            // checks run in order (lookup, known type, no pointer dereference, Boolean type).
            // `bNoError` makes each later check skip once one has failed, so only the first
            // failure's text is shown.
            string stError = string . Empty;
            bool bNoError = true;
            string stCondition = _traceMgrPacketWorkingCopy .Condition;
            if (string . IsNullOrEmpty(stCondition))
            {
                _recordSettingsControlModelListener .ShowError(EditorPosition .RecordCondition, String . Empty);
                return true;
            }
            IType iTypeCondition = null;
            bool bInvalidSyntax = false;
            if (bNoError && !IsTraceVariable(stCondition, out iTypeCondition, out stError, out bInvalidSyntax))
            {
                // A syntax error keeps the parser's own message. Any other lookup failure is
                // replaced by the generic unknown-condition text.
                if (!bInvalidSyntax)
                {
                    stError = Strings .UnknownCondition;
                }
                bNoError = false;
            }
            if (bNoError && null == iTypeCondition)
            {
                stError = Strings .UnknownCondition;
                bNoError = false;
            }
            if (bNoError && APEnvironment .TraceTypeHelper .ContainsPointerDeref(stCondition)) 
            {
                stError = Strings .RecordConditionContainsPointerDeRef;
                bNoError = false;
            }
            // `iTypeCondition` is non-null here, because the null case already cleared `bNoError`
            // above.
            if (bNoError && !IsBool(iTypeCondition .Class))
            {
                stError = string . Format(Strings .RecordConditionInvalidType_1, iTypeCondition . ToString());
                bNoError = false;
            }
            _recordSettingsControlModelListener .ShowError(EditorPosition .RecordCondition, stError);
            return bNoError;
        }

        /// <summary>
        /// Determine whether a type is Boolean
        /// </summary>
        public static bool IsBool(TypeClass tc)
        {
            // These three classes count as Boolean. This decides whether a trigger level is
            // allowed and whether a record condition has a valid type.
            return TypeClass.Bool == tc || TypeClass.BoolBit == tc || TypeClass.MultiBitBool == tc;
        }

        #endregion

        #region UpdateBuffersize/-duration

        /// <summary>
        /// Determine the cycle time in micros (of task)
        /// </summary>
        private ulong? GetTaskCycleMicros()
        {
            // Null means the cycle time could not be determined; `UpdateBufferDuration` then shows
            // an empty duration.
            return Utils.GetTaskCycleTimeMicros(_traceMgrPacketWorkingCopy.TaskName, GetAllTasks(), _iProjectHandle, _gdApplication);
        }

        /// <summary>
        /// Update buffer duration display
        /// </summary>
        private void UpdateBufferDuration()
        {
            // The duration comes from post-trigger samples, every-N-cycles and task cycle time, in
            // microseconds, then divided by 1000. For example, 250000 µs is shown as 250 ms. It is
            // blanked when the cycle time is unknown or the post-trigger text failed to parse, so
            // no stale value stays visible.
            ulong? ulCycleTimeMicros = GetTaskCycleMicros();
            string stBufferDuration = string . Empty;
            if (ulCycleTimeMicros != null && _bPostTriggerSamplesSyntaxOk)
            {
                var iBufferDurationMicros = APEnvironment .TraceConfigurationUtilities .BufferDurationMicros(_traceMgrPacketWorkingCopy .PostTriggerSamples, _traceMgrPacketWorkingCopy .EveryNCycles, ulCycleTimeMicros .Value);
                double dBufferDurationMillis = iBufferDurationMicros / 1000.0;
                stBufferDuration = MillisToStr(dBufferDurationMillis);
            }
            _recordSettingsControlModelListener .ShowBufferDuration(stBufferDuration);
        }

        #endregion UpdateBuffersize/-duration

        /// <summary>
        /// Get type of the trigger variable
        /// </summary>
        private IType GetTriggerType()
        {
            // Branches on `_eTriggerSignal`, so that field must already match the stored trigger
            // variable. Null means the expression could not be resolved, and callers treat that as
            // an unknown type.
            if (ESignal.Parameter == _eTriggerSignal)
            {
                return APEnvironment .ParamHelper .GetParamType(_traceMgrPacketWorkingCopy .TriggerVariable);
            }
            else
            {
                IIECExprInfo iecExprInfo = APEnvironment .TraceTypeHelper .GetIECExprInfo(_traceMgrPacketWorkingCopy .TriggerVariable, _gdApplication);
                if (null == iecExprInfo) 
                {
                    return null;
                }
                return iecExprInfo .Type;
            }
        }

        /// <summary>
        /// Determine whether stExp is a pointer deref.
        /// </summary>
        private bool IsPointerDeref(string stExp)
        {
            bool result = false;
            string typename = null;
            // Only the yes/no answer is used; the type name returned through `typename` is
            // dropped.
            result = APEnvironment.TraceTypeHelper.IsPointerDeref(stExp, out typename);
            return result;
        }

        #endregion

        #region Events

        #region IRecordSettingsControlViewListener Members

        /// <summary>
        /// The enabled state of the trigger has changed
        /// </summary>
        public void TriggerEnabledChanged(bool bEnabled)
        {
            // The trigger level is enabled here first. `TriggerVariableChanged` below may disable
            // it again if the trigger variable is Boolean.
            RetrieveModifiableObjectOfOwningEditor ();
            _recordSettingsControlModelListener .SetEnabled(EditorPosition .TriggerVariable, bEnabled);
            _recordSettingsControlModelListener .SetEnabled(EditorPosition .TriggerEdge, bEnabled);
            _recordSettingsControlModelListener .SetEnabled(EditorPosition .PostTrigger, bEnabled);
            _recordSettingsControlModelListener .SetEnabled(EditorPosition .TriggerLevel, bEnabled);
            if (bEnabled)
            {
                // `TriggerEdge.None` is how the packet marks the trigger as off (see
                // `Initialize`). Enabling therefore needs a real edge, and `Positive` is the
                // default.
                if (TriggerEdge.None == _traceMgrPacketWorkingCopy .TriggerEdge)
                {
                    _traceMgrPacketWorkingCopy .TriggerEdge = TriggerEdge.Positive;
                }
                _recordSettingsControlModelListener .ShowTriggerEdge(_traceMgrPacketWorkingCopy .TriggerEdge);
                _recordSettingsControlModelListener .ShowPostTrigger(_traceMgrPacketWorkingCopy .PostTriggerSamples);
                _recordSettingsControlModelListener .ShowTriggerLevel(_traceMgrPacketWorkingCopy .TriggerLevel);
                // Re-running the variable callback re-validates the stored variable and sets the
                // trigger level's enabled state for its type.
                TriggerVariableChanged(_traceMgrPacketWorkingCopy .TriggerVariable);
            }
            else
            {
                // Only the edge and the variable are cleared in the working copy. Post-trigger
                // samples and trigger level are only blanked in the view.
                _traceMgrPacketWorkingCopy .TriggerEdge = TriggerEdge .None;
                _traceMgrPacketWorkingCopy .TriggerVariable = string . Empty;
                _recordSettingsControlModelListener .ShowTriggerVariable(string . Empty);
                _recordSettingsControlModelListener .ShowTriggerEdge(TriggerEdge .None);
                _recordSettingsControlModelListener .ShowPostTrigger(0);
                _recordSettingsControlModelListener .ShowTriggerLevel(string . Empty);
                _recordSettingsControlModelListener .ShowError(EditorPosition .TriggerVariable, string . Empty);
                _recordSettingsControlModelListener .ShowError(EditorPosition .TriggerEdge, string . Empty);
                _recordSettingsControlModelListener .ShowError(EditorPosition .PostTrigger, string . Empty);
                _recordSettingsControlModelListener .ShowError(EditorPosition .TriggerLevel, string . Empty);
            }
        }

        /// <summary>
        /// Callback for trigger signal change
        /// </summary>
        public void TriggerSignalChanged(ESignal eTriggerSignal)
        {
            RetrieveModifiableObjectOfOwningEditor();
            // Set before clearing the variable, because `TriggerVariableChanged` and the checks
            // branch on the signal kind. A name of one kind is dropped instead of being checked as
            // the other kind.
            _eTriggerSignal = eTriggerSignal;
            _recordSettingsControlModelListener .ShowTriggerVariable(string . Empty);
            TriggerVariableChanged(string . Empty);
        }

        /// <summary>
        /// Callback for trigger variable change
        /// </summary>
        public void TriggerVariableChanged(string stVariable)
        {
            // The working copy stores the internal form and the view shows the readable form. In
            // parameter mode a display path is first mapped to a parameter location; if no
            // location is found, the text is stored as typed. A stored parameter location is then
            // shown by its visible name.
            RetrieveModifiableObjectOfOwningEditor();
            bool bIsParameter = false;
            if (!string.IsNullOrEmpty(stVariable))
            {
                if (ESignal.Parameter == _eTriggerSignal)
                {
                    string stParamLoc = APEnvironment.ParamHelper.FindParamLocByDisplayPath(_iProjectHandle, _gdApplication, stVariable);
                    if (!string.IsNullOrEmpty(stParamLoc))
                    {
                        stVariable = stParamLoc;
                    }
                }
                // Checked whatever the signal kind, so a parameter location entered in variable
                // mode is still shown by its visible name.
                bIsParameter = APEnvironment.ParamHelper.IsParamLoc(stVariable);
            }
            _traceMgrPacketWorkingCopy.TriggerVariable = stVariable;
            if (bIsParameter)
            {
                stVariable = APEnvironment.ParamHelper.VisibleName(stVariable, false);
            }
            _recordSettingsControlModelListener.ShowTriggerVariable(stVariable);
            // The result is not needed here; the check reports its outcome through `ShowError`.
            CheckTriggerVar();
            // An unknown type leaves the level enabled, so a level can still be entered while the
            // variable is unresolved.
            bool bTriggerlevelIsEnabled = true;
            IType iTypeTrigger = GetTriggerType();
            if (null != iTypeTrigger)
            {
                bTriggerlevelIsEnabled = !IsBool(iTypeTrigger.Class);
            }
            _recordSettingsControlModelListener.SetEnabled(EditorPosition.TriggerLevel, bTriggerlevelIsEnabled);
            if (bTriggerlevelIsEnabled)
            {
                CheckTriggerLevel();
            }
            else
            {
                // A Boolean trigger takes no level, so any stored level is removed from the packet
                // as well as from the view.
                _traceMgrPacketWorkingCopy.TriggerLevel = string.Empty;
                _recordSettingsControlModelListener.ShowTriggerLevel(string.Empty);
                _recordSettingsControlModelListener.ShowError(EditorPosition.TriggerLevel, string.Empty);
            }
        }

        /// <summary>
        /// Callback for trigger level change
        /// </summary>
        public void TriggerLevelChanged(string stVariable)
        {
            RetrieveModifiableObjectOfOwningEditor ();
            // The text is stored even when invalid; the check only reports the problem.
            _traceMgrPacketWorkingCopy .TriggerLevel = stVariable;
            _recordSettingsControlModelListener .ShowTriggerLevel(stVariable);
            CheckTriggerLevel();
        }

        /// <summary>
        /// Callback for record-condition change
        /// </summary>
        public void RecordConditionChanged(string stVariable)
        {
            RetrieveModifiableObjectOfOwningEditor ();
            // The condition is stored even when the check fails.
            _traceMgrPacketWorkingCopy .Condition = stVariable;
            _recordSettingsControlModelListener .ShowRecordCondition(stVariable);
            CheckCondition();
            // `RecordConditionActive` follows only whether the text is empty, not whether it is
            // valid. An empty string clears the bit and any text sets it.
            PacketFlags dwFlags = _traceMgrPacketWorkingCopy .PacketFlags;
            if (string . IsNullOrEmpty(stVariable))
            {
                dwFlags &= ~(PacketFlags.RecordConditionActive);
            }
            else
            {
                dwFlags |= PacketFlags.RecordConditionActive;
            }
            _traceMgrPacketWorkingCopy .PacketFlags = dwFlags;
        }

        /// <summary>
        /// The record condition editor will get focus
        /// </summary>
        public void BeforeVariableSelection(EKindOfVariable eKindOfVariable)
        {
            // Remembered so the `IntellisenseCategories` getter returns categories for the field
            // that is about to be edited.
            _eKindOfVariableForInputAssistant = eKindOfVariable;
        }

        /// <summary>
        /// Launch the input assistant
        /// </summary>
        public void LauchInputAssistant(IWin32Window owner, EKindOfVariable eKindOfVariable)
        {
            // `AllowPointers` is set on the base before each launch, so the assistant offers
            // pointers according to the field being filled. A null or empty result from the
            // assistant leaves the packet and the view unchanged.
            _eKindOfVariableForInputAssistant = eKindOfVariable;
            string stTarget = null;
            switch (eKindOfVariable)
            {
                case EKindOfVariable.TriggerVariable:
                    AllowPointers = _bAllowPointerForTriggerVariable;
                    stTarget = LauchInputAssistant(owner, _inputAssistantCategoriesTriggerVariable);
                    if (!string.IsNullOrEmpty(stTarget))
                    {
                        // The signal kind is derived from the chosen target and shown before
                        // `TriggerVariableChanged`, which branches on it.
                        _eTriggerSignal = DetermineSignal(stTarget);
                        _recordSettingsControlModelListener.ShowTriggerSignal(_eTriggerSignal);
                        TriggerVariableChanged(stTarget);
                    }
                    break;
                case EKindOfVariable.RecordCondition:
                    AllowPointers = _bAllowPointerForConditionVariable;
                    stTarget = LauchInputAssistant(owner, _inputAssistantCategoriesRecordCondition);
                    if (!string.IsNullOrEmpty(stTarget))
                    {
                        RecordConditionChanged(stTarget);
                    }
                    break;
            }
        }

        /// <summary>
        /// Open the dialog for advanced settings
        /// </summary>
        public void OpenAdvancedSettingsDialog(IWin32Window owner)
        {
            Form frmAdvancedSettings = null;
            try
            {
                // Trend and trace consumers use different dialog classes; both receive the cycle
                // time and the working copy itself.
                if (ETraceMgrPacketConsumer.Trend == _eConsumer)
                {
                    frmAdvancedSettings = new PELTELOR.ElreVia.VisualElem.Trend.Advanced.AdvancedSettingsDialog (GetTaskCycleMicros(), _traceMgrPacketWorkingCopy);
                }
                else
                {
                    frmAdvancedSettings = new PELTELOR.ElreVia.VisualElem.Trace.Advanced.AdvancedSettingsDialog (GetTaskCycleMicros (), _traceMgrPacketWorkingCopy );
                }
                // One fixed key for both dialog classes, used to restore the saved dialog state
                // and to save it again.
                Guid id = new Guid("4A3FB68B-D8B0-4B91-B1C6-F671D7EB721D");
                DialogHelper.RestoreStateWithPosition(frmAdvancedSettings, id);
                // The dialog state is saved only when the user confirms with OK. The buffer
                // duration is then recomputed from the working copy the dialog was given.
                if (DialogResult.OK == frmAdvancedSettings .ShowDialog(owner))
                {
                    DialogHelper.StoreState(frmAdvancedSettings, id);
                    UpdateBufferDuration();
                    RetrieveModifiableObjectOfOwningEditor();
                }
            }
            finally
            {
                // The `finally` block disposes the dialog even if construction of a later step or
                // `ShowDialog` throws. The null check covers a failure inside the dialog
                // constructor.
                if (null != frmAdvancedSettings)
                {
                    frmAdvancedSettings .Dispose();
                }
            }
        }

        /// <summary>
        /// Open the dialog for adjustment of axes
        /// </summary>
        public void OpenAppearanceDialog(IWin32Window owner)
        {
            // `using` disposes the dialog. The owning editor's object is retrieved again only
            // after OK.
            using (AppearanceSettingsDialog frmAppearanceSettings = new AppearanceSettingsDialog (_traceMgrPacketWorkingCopy, GetTaskCycleMicros(), _iProjectHandle, _gdVisualization, _eConsumer ))
            {
                if (DialogResult.OK == frmAppearanceSettings.ShowDialogAndStorePosition(owner))
                {
                    RetrieveModifiableObjectOfOwningEditor();
                }
            }
        }

        /// <summary>
        /// Copy trace from other trace configuration
        /// </summary>
        public void CopyFromTrace(IWin32Window owner)
        {
            // The dialog receives the working copy. After OK the same object is passed to
            // `Initialize` again, which refreshes every field of the view from it.
            using (CopyFromTraceDialog dlg = new CopyFromTraceDialog (_iProjectHandle, _traceMgrPacketWorkingCopy))
            {
                Guid guid = new Guid("AC349E24-FF63-4F2B-A2A0-2465A1905B65");
                DialogHelper.RestoreStateWithPosition(dlg, guid);
                if (DialogResult.OK == dlg .ShowDialog(owner))
                {
                    DialogHelper .StoreState(dlg, guid);
                    Initialize(_traceMgrPacketWorkingCopy);
                    // The event is null when nothing has subscribed.
                    if (null != ConfigurationCopied) 
                    {
                        ConfigurationCopied(this, new EventArgs ()); 
                    }
                }
            }
        }

        /// <summary>
        /// A no-op when the constructor was given no trend storage configurator.
        /// </summary>
        public void OpenTrendStorageDialog(IWin32Window owner)
        {
            if (null != _trendStorageConfigurator)
            {
                _trendStorageConfigurator.OpenTrendStorageDialog(owner);
            }
        }

        /// <summary>
        /// Raised only after a successful copy, once the view has been re-initialised.
        /// </summary>
        public event EventHandler ConfigurationCopied;

        /// <summary>
        /// Callback for autostart changed
        /// </summary>
        public void AutostartOptionChanged(bool bAutostart)
        {
            // Only the `Autostart` bit changes; all other flags are kept.
            RetrieveModifiableObjectOfOwningEditor();
            PacketFlags packetflags = _traceMgrPacketWorkingCopy .PacketFlags;
            if (bAutostart)
            {
                packetflags |= PacketFlags.Autostart;
            }
            else
            {
                packetflags &= ~PacketFlags.Autostart;
            }
            _traceMgrPacketWorkingCopy .PacketFlags = packetflags;
        }

        /// <summary>
        /// Callback for comment changed
        /// </summary>
        public void CommentChanged(string stComment)
        {
            RetrieveModifiableObjectOfOwningEditor();
            _traceMgrPacketWorkingCopy .Comment = stComment;
        }

        /// <summary>
        /// Callback for edge changed
        /// </summary>
        public void TriggerEdgeChanged(TriggerEdge eTriggerEdge)
        {
            RetrieveModifiableObjectOfOwningEditor();
            // Stored without a check. `None` here means the same as a disabled trigger when
            // `Initialize` reads the packet later.
            _traceMgrPacketWorkingCopy .TriggerEdge = eTriggerEdge;
        }

        /// <summary>
        /// Callback for resolution changed
        /// </summary>
        public void ResolutionChanged(Resolution eResolution)
        {
            // Both unit flags are cleared first, so at most one is set afterwards. The time axis
            // is rescaled to cover the same time span in the new unit. For example, switching to
            // microseconds turns MaxVal 5 into 5000 and Range 10 into 10000. Any other resolution
            // value leaves both flags cleared and the axis unscaled.
            RetrieveModifiableObjectOfOwningEditor();
            PacketFlags packetflags = _traceMgrPacketWorkingCopy .PacketFlags;
            packetflags &= ~ (PacketFlags .ValuesAsMilliseconds);
            packetflags &= ~ (PacketFlags .ValuesAsMicroseconds);
            IAxisSettings timeAxis = _traceMgrPacketWorkingCopy.Appearance.TimeAxis;
            // `Range` is read before the switch, and the new range is derived from that saved
            // value.
            double range = timeAxis.Range;
            switch (eResolution)
            {
                case Resolution .MilliSeconds :
                    packetflags |= PacketFlags.ValuesAsMilliseconds;
                    timeAxis.MinVal /= 1000.0d;
                    timeAxis.MaxVal /= 1000.0d;
                    timeAxis.Range = range / 1000.0d;
                    break;
                case Resolution.MicroSeconds:
                    packetflags |= PacketFlags.ValuesAsMicroseconds;
                    timeAxis.MinVal *= 1000.0d;
                    timeAxis.MaxVal *= 1000.0d;
                    timeAxis.Range = range * 1000.0d;
                    break;
            }
            _traceMgrPacketWorkingCopy.PacketFlags = packetflags;
        }

        /// <summary>
        /// Callback for task changed
        /// </summary>
        public void TaskChanged(ITaskWrapper task)
        {
            RetrieveModifiableObjectOfOwningEditor();
            // The task comes from the view's task list, so any earlier task error is cleared.
            _traceMgrPacketWorkingCopy.TaskName = task.Name;
            _recordSettingsControlModelListener
                .ShowError(EditorPosition.Task, string.Empty);
            // A new task can have a different cycle time. The duration display and the buffer size
            // computation are therefore both redone. The latter gets the time-axis range in the
            // packet's unit, the cycle time, every-N-cycles and the working copy.
            UpdateBufferDuration();
            ulong ulMaxChannelValue = Utils.GetTimeAxisRange(_traceMgrPacketWorkingCopy.Appearance.TimeAxis, Utils.IsResolutionMicroseconds(_traceMgrPacketWorkingCopy));
            Utils.CalculateBufferSize(ulMaxChannelValue, GetTaskCycleMicros(), _traceMgrPacketWorkingCopy.EveryNCycles, _traceMgrPacketWorkingCopy);
        }

        /// <summary>
        /// callback post trigger changed.
        /// </summary>
        public void PostTriggerChanged(string stValue)
        {
            RetrieveModifiableObjectOfOwningEditor();
            uint v = 0;
            // On a parse failure the previous `PostTriggerSamples` stays in the working copy. The
            // flag, shared with `UpdateBufferDuration`, blanks the duration until valid text is
            // entered.
            _bPostTriggerSamplesSyntaxOk = Utils.ParseUInt(stValue, out v);
            string stError = string.Empty;
            if (_bPostTriggerSamplesSyntaxOk)
            {
                _traceMgrPacketWorkingCopy.PostTriggerSamples = v;
            }
            else
            {
                stError = Strings.InvalidPostTriggerSyntax;
            }
            _recordSettingsControlModelListener.ShowError(EditorPosition.PostTrigger, stError);
            UpdateBufferDuration();
        }
        #endregion

        #region Initialize

        /// <summary>
        /// Initialize the page with the given <see cref="ITraceMgrPacket"/>
        /// </summary>
        internal void Initialize(ITraceMgrPacket traceMgrPacketWorkingCopy)
        {
            // Assigned first because every call below reads the working copy. The view callbacks
            // are reused to validate the stored values, and they may also rewrite packet fields.
            // For example, the level is cleared for a Boolean trigger and the condition flag is
            // reset.
            _traceMgrPacketWorkingCopy = traceMgrPacketWorkingCopy;

            _recordSettingsControlModelListener.InitializeTriggerVariableSelection(_inputAssistantCategoriesTriggerVariable, new IntelliSenseItemsCallback(IntelliSenseItemsCallback));
            _recordSettingsControlModelListener.InitializeRecordConditionSelection(_inputAssistantCategoriesRecordCondition, new IntelliSenseItemsCallback(IntelliSenseItemsCallback));

            // The signal kind must be derived from the stored variable before
            // `TriggerVariableChanged`, which branches on it.
            _eTriggerSignal = DetermineSignal(_traceMgrPacketWorkingCopy.TriggerVariable);
            _recordSettingsControlModelListener.ShowSignal(_eTriggerSignal);
            _recordSettingsControlModelListener.ShowTriggerVariable(_traceMgrPacketWorkingCopy.TriggerVariable);
            TriggerVariableChanged(_traceMgrPacketWorkingCopy.TriggerVariable);
            _recordSettingsControlModelListener.ShowTriggerLevel(_traceMgrPacketWorkingCopy.TriggerLevel);
            CheckTriggerLevel();
            _recordSettingsControlModelListener.ShowRecordCondition(_traceMgrPacketWorkingCopy.Condition);
            RecordConditionChanged(_traceMgrPacketWorkingCopy.Condition);

            PacketFlags pf = _traceMgrPacketWorkingCopy .PacketFlags;

            // Autostart is shown as on when the `Autostart` bit is set in the packet flags.
            bool bAutostart = 0 != (pf & PacketFlags .Autostart);
            _recordSettingsControlModelListener .ShowAutostartOption(bAutostart);
            _recordSettingsControlModelListener .ShowComment(_traceMgrPacketWorkingCopy .Comment);
            // A stored edge of `None` is shown as a disabled trigger.
            if (TriggerEdge.None == _traceMgrPacketWorkingCopy .TriggerEdge)
            {
                _recordSettingsControlModelListener .ShowTriggerEnabled(false);
            }
            else
            {
                _recordSettingsControlModelListener .ShowTriggerEnabled(true);
                _recordSettingsControlModelListener .ShowTriggerEdge(_traceMgrPacketWorkingCopy .TriggerEdge);
            }

            // Milliseconds is the default when neither flag is set. It is tested first, so it also
            // wins if both flags are set.
            Resolution eResolution = Resolution.MilliSeconds;
            if (0 != (pf & PacketFlags .ValuesAsMilliseconds))
            {
                eResolution = Resolution .MilliSeconds;
            }
            else if (0 != (pf & PacketFlags .ValuesAsMicroseconds)) 
            {
                eResolution = Resolution.MicroSeconds;
            }
            _recordSettingsControlModelListener .ShowResolution(eResolution);

            _recordSettingsControlModelListener.ShowPostTrigger(_traceMgrPacketWorkingCopy .PostTriggerSamples);
            // Samples loaded from the packet are numeric and so count as valid. The flag must be
            // set before `UpdateBufferDuration` below.
            _bPostTriggerSamplesSyntaxOk = true;

            // `GetAllTasks` may return null when the project no longer exists. That case is
            // reported as no task defined, like an empty list.
            ITaskWrapper[] allTasks = GetAllTasks();
            ITaskWrapper task = Utils.FindTaskByName(_traceMgrPacketWorkingCopy.TaskName, allTasks);
            string stError = string.Empty;
            // One error is chosen: no tasks at all, no task name stored, or a name that matches no
            // task.
            if (null == task)
            {
                if (allTasks == null || allTasks .Length == 0)
                {
                    stError = Strings.NoTaskDefined;
                }
                else if (String.IsNullOrEmpty(_traceMgrPacketWorkingCopy.TaskName))
                {
                    stError = Strings.TaskNotDefined;
                }
                else
                {
                    stError = string.Format(Strings.TaskNotFound_1, _traceMgrPacketWorkingCopy.TaskName);
                }
            }
            else
            {
                _recordSettingsControlModelListener.ShowTask(task);
            }
            _recordSettingsControlModelListener.ShowError(EditorPosition.Task, stError);

            UpdateBufferDuration();

            // For the trend consumer the trigger is forced off and its controls disabled.
            // `TriggerEnabledChanged(false)` below then also clears a stored edge and trigger
            // variable from the working copy. An unknown consumer only hides the trend storage
            // control.
            bool isTriggerEnabled = TriggerEdge.None != _traceMgrPacketWorkingCopy .TriggerEdge;
            if (ETraceMgrPacketConsumer.Trend == _eConsumer)
            {
                // no trigger in trend records!
                isTriggerEnabled = false;
                
                _recordSettingsControlModelListener .SetEnabled(EditorPosition.Trigger, false);
                _recordSettingsControlModelListener .SetEnabled(EditorPosition.TriggerVariable, false);
                _recordSettingsControlModelListener .SetEnabled(EditorPosition.TriggerEdge, false);
                _recordSettingsControlModelListener .SetEnabled(EditorPosition.PostTrigger, false);
                _recordSettingsControlModelListener .SetEnabled(EditorPosition.TriggerLevel, false);
                _recordSettingsControlModelListener .SetVisible(EditorPosition.PersistentRecord, false);
                _recordSettingsControlModelListener .SetVisible(EditorPosition.CopyFromTrace, false);
                _recordSettingsControlModelListener .SetVisible(EditorPosition.AppearanceSetting, false);
            }
            else if (ETraceMgrPacketConsumer.Unknown == _eConsumer)
            {
                _recordSettingsControlModelListener.SetVisible(EditorPosition.TrendStorage, false);
            }

            _recordSettingsControlModelListener.ShowTriggerEnabled(isTriggerEnabled);
            TriggerEnabledChanged(isTriggerEnabled);
        }

        /// <summary>
        /// Get the array of Task definitions
        /// </summary>
        private ITaskWrapper[] GetAllTasks()
        {
            // The cache is reused only when it exists and every cached task still reports `Valid`;
            // the loop stops at the first invalid one. A rebuild pushes the new list to the view
            // and, when a task name is stored, shows either that task or an error.
            bool createTasksList = null == _allTasks;
            if (!createTasksList)
            {
                int iNrCnt = 0;
                bool foundInvalidTask = false;
                while (iNrCnt < _allTasks.Length && !foundInvalidTask)
                {
                    foundInvalidTask = !_allTasks[iNrCnt].Valid;
                    if (!foundInvalidTask)
                    {
                        iNrCnt++;
                    }
                }
                createTasksList = foundInvalidTask;
            }
            if (createTasksList)
            {
                // If the object manager does not implement `IObjectManager8`, the project check is
                // skipped. When the project is gone, null is returned without touching the cache.
                IObjectManager8 objectMgr = APEnvironment.ObjectMgr as IObjectManager8;
                if (null != objectMgr && !objectMgr.ExistsProject(_iProjectHandle))
                {
                    return null;
                }
                // Without a data source the tasks come from the local application. With one they
                // come from the remote application behind it.
                if (null == _dataSource)
                {
                    _allTasks = Utils.DetermineAllTasksOfApplication (_iProjectHandle, _gdApplication);
                }
                else 
                {
                    _allTasks = Utils.DetermineAllTasksOfRemoteApplication (_dataSource);
                }

                _recordSettingsControlModelListener.ShowTasks(_allTasks);

                // Also needed because this can run from an object manager event before
                // `Initialize` has set the working copy.
                if (null != _traceMgrPacketWorkingCopy && !string.IsNullOrEmpty(_traceMgrPacketWorkingCopy.TaskName))
                {
                    ITaskWrapper task = Utils.FindTaskByName(_traceMgrPacketWorkingCopy.TaskName, _allTasks);
                    string stError = string.Empty;
                    if (null == task)
                    {
                        if (_allTasks.Length == 0)
                        {
                            stError = Strings.NoTaskDefined;
                        }
                        else if (String.IsNullOrEmpty(_traceMgrPacketWorkingCopy.TaskName))
                        {
                            stError = Strings.TaskNotDefined;
                        }
                        else
                        {
                            stError = String.Format(Strings.TaskNotFound_1, _traceMgrPacketWorkingCopy.TaskName);
                        }
                        _recordSettingsControlModelListener.ShowError(EditorPosition.Task, stError);
                    }
                    else
                    {
                        _recordSettingsControlModelListener.ShowTask(task);
                    }
                }
            }
            return _allTasks;
        }

        /// <summary>
        /// Convert to string
        /// </summary>
        private static string MillisToStr(double dTMillis)
        {
            // Only forwards to `Utils.MillisToStr`.
            return Utils.MillisToStr(dTMillis);
        }

        #endregion

        #region Properties

        /// <summary>
        /// Symbol categories for intellisense
        /// </summary>
        protected override IInputAssistantCategory[] IntellisenseCategories
        {
            // Depends on `_eKindOfVariableForInputAssistant`, set by `BeforeVariableSelection` or
            // `LauchInputAssistant`. For a trigger it also depends on the signal kind. Any other
            // kind yields an empty array rather than null.
            get
            {
                IInputAssistantCategory[] categories = null;
                switch (_eKindOfVariableForInputAssistant)
                {
                    case EKindOfVariable.TriggerVariable:
                        if (ESignal.Parameter == _eTriggerSignal)
                        {
                            categories = _intellisenseCategoriesTriggerParameters;
                        }
                        else
                        {
                            categories = _intellisenseCategoriesTriggerVariable;
                        }
                        break;
                    case EKindOfVariable.RecordCondition:
                        categories = _inputAssistantCategoriesRecordCondition;
                        break;
                    default:
                        categories = new IInputAssistantCategory[0];
                        break;
                }
                return categories;
            }
        }
        #endregion

        #region Object manager

        /// <summary>
        /// Callback for an object added into the object manager
        /// </summary>
        private void ObjectMgr_ObjectAdded(object sender, ObjectEventArgs e)
        {
            // Only task objects matter, and only when tasks come from the local project. A remote
            // task list does not change with project objects. Resetting the cache forces
            // `GetAllTasks` to rebuild and resend the list.
            IMetaObjectStub stub = APEnvironment.ObjectMgr.GetMetaObjectStub(e.ProjectHandle, e.ObjectGuid);
            if (typeof(ITaskObject).IsAssignableFrom(stub.ObjectType))
            {
                if (null == _dataSource)
                {
                    _allTasks = null;
                    GetAllTasks();
                }
            }
        }

        /// <summary>
        /// Callback for an object removed from the object manager
        /// </summary>
        private void ObjectMgr_ObjectRemoved(object sender, ObjectRemovedEventArgs e)
        {
            // The type is taken from the removed object instance itself. Otherwise the handling
            // matches the added and modified cases.
            if (typeof(ITaskObject).IsAssignableFrom(e.MetaObject.Object.GetType()))
            {
                if (null == _dataSource)
                {
                    _allTasks = null;
                    GetAllTasks();
                }
            }
        }

        /// <summary>
        ///Callback for an object modified in the object manager
        /// </summary>
        private void ObjectMgr_ObjectModified(object sender, ObjectModifiedEventArgs e)
        {
            // A modified task can change its name or cycle time, so the cached list is rebuilt as
            // for an added task.
            IMetaObjectStub stub = APEnvironment .ObjectMgr .GetMetaObjectStub(e .ProjectHandle, e .ObjectGuid);
            if (typeof (ITaskObject) .IsAssignableFrom(stub.ObjectType))
            {
                if (null == _dataSource)
                {
                    _allTasks = null;
                    GetAllTasks();
                }
            }
        }

        /// <summary>
        /// Called once, from the constructor. `BeforeClose` removes exactly these three
        /// subscriptions.
        /// </summary>
        private void AttachToSystemInstances()
        {
            // These subscriptions are the ones BeforeClose removes.
            APEnvironment .ObjectMgr .ObjectAdded += new ObjectEventHandler(ObjectMgr_ObjectAdded);
            APEnvironment .ObjectMgr .ObjectRemoved += new ObjectRemovedEventHandler(ObjectMgr_ObjectRemoved);
            APEnvironment .ObjectMgr .ObjectModified += new ObjectModifiedEventHandler(ObjectMgr_ObjectModified);
        }
        #endregion

        #endregion

        #region Members

        /// <summary>
        /// for conversion from Industrial-standard to Base-type
        /// </summary>
        private static readonly IConverterFromIEC s_converterFromIEC = APEnvironment . LanguageModelMgr . GetConverterFromIEC();
        /// <summary>
        /// Receives every display update, enabled/visible change and error text this controller
        /// produces.
        /// </summary>
        private IRecordSettingsControlModelListener _recordSettingsControlModelListener;

        /// <summary>
        /// Set by `Initialize`. Callbacks edit it in place and it is handed to the dialogs, so it
        /// must be assigned before any callback runs.
        /// </summary>
        private ITraceMgrPacket _traceMgrPacketWorkingCopy;
        /// <summary>
        /// Null means the task list must be rebuilt on the next `GetAllTasks` call.
        /// </summary>
        private ITaskWrapper[] _allTasks;

        /// <summary>
        /// The two input assistant arrays feed `InitializeTriggerVariableSelection` and
        /// `InitializeRecordConditionSelection`. The record condition array also serves as its
        /// IntelliSense categories.
        /// </summary>
        private IInputAssistantCategory[] _inputAssistantCategoriesTriggerVariable;
        private IInputAssistantCategory[] _inputAssistantCategoriesRecordCondition;
        /// <summary>
        /// IntelliSense categories for the trigger field, chosen by signal kind in
        /// `IntellisenseCategories`.
        /// </summary>
        private IInputAssistantCategory[] _intellisenseCategoriesTriggerVariable;
        private IInputAssistantCategory[] _intellisenseCategoriesTriggerParameters;
        private EKindOfVariable _eKindOfVariableForInputAssistant;
        /// <summary>
        /// False after unparsable post-trigger text; it blanks the buffer duration display.
        /// </summary>
        private bool _bPostTriggerSamplesSyntaxOk;
        private bool _bAllowPointerForTriggerVariable;
        private bool _bAllowPointerForConditionVariable;
        /// <summary>
        /// Whether the trigger refers to a parameter or a variable. It decides lookup, validation
        /// and IntelliSense categories.
        /// </summary>
        private ESignal _eTriggerSignal;
        /// <summary>
        /// Set by the constructor. It decides which advanced dialog opens and which controls
        /// `Initialize` hides or disables.
        /// </summary>
        private ETraceMgrPacketConsumer _eConsumer = ETraceMgrPacketConsumer.Unknown;
        /// <summary>
        /// May be null, in which case `OpenTrendStorageDialog` does nothing.
        /// </summary>
        private ITrendStorageConfigurator _trendStorageConfigurator;
        #endregion
    }
}
