/*
 * Copies the settings of an existing trace object into a trace manager packet, either for a copy
 * dialog or as a standalone conversion. In the dialog path, Initialize lists the project's trace
 * objects through the model listener and preselects the first one, TraceChanged replaces the
 * selection, and ExecuteCopy writes the selected trace into the packet given at construction.
 * Convert instead fills a freshly created packet and then resets every variable's graph type. Both
 * paths share one private routine that copies record fields, flags, variables and diagram
 * appearance, then recomputes the buffer size when an owning application is found.
 */
#region Usings
using System;
using System.Drawing;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.TraceObject;
using PELTELOR.ElreVia.VisualElem.Trace.Objects;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.ObjectManagerUtilities;
using PELTELOR.ElreVia.VisualElem.Trace.Common;
using PELTELOR.ElreVia.ApplicationObject;
using PELTELOR.ElreVia.VisualElem.Trace.Common.Task;
#endregion

namespace PELTELOR.ElreVia.VisualElem.Trace.Copy
{
    /// <summary>
    /// Dialog controller and trace converter in one: the dialog members work on the stored
    /// listener, packet and selection, while Convert works only on its argument and a packet it
    /// creates.
    /// </summary>
    [TypeGuid("{7C8294A7-ADFB-47C3-A567-E5D2D1CDE595}")]
    public sealed class CopyFromTraceDialogController : ICopyFromTraceDialogViewListener, ITraceObjectConverter
    {
        #region fields
        /// <summary>
        /// Receives every display update (trace list, current trace, enabled state, errors);
        /// Initialize calls it without a null check.
        /// </summary>
        private ICopyFromTraceDialogModelListener _copyFromTraceDialogModelListener;
        /// <summary>
        /// Copy target for the dialog path; ExecuteCopy overwrites its settings in place.
        /// </summary>
        private ITraceMgrPacket _traceMgrPacket;
        /// <summary>
        /// Set by Initialize or TraceChanged and read only by the public ExecuteCopy.
        /// </summary>
        private ITraceObject _selectedTrace;
        #endregion

        #region construction
        /// <summary>
        /// Leaves all fields null, so such an instance can only serve Convert, which takes its own
        /// target.
        /// </summary>
        public CopyFromTraceDialogController()
        {
        }

        internal CopyFromTraceDialogController(ICopyFromTraceDialogModelListener copyFromTraceDialogModelListener, ITraceMgrPacket traceMgrPacket)
        {
            _copyFromTraceDialogModelListener = copyFromTraceDialogModelListener;
            _traceMgrPacket = traceMgrPacket;
        }
        #endregion

        #region ICopyFromTraceDialogViewListener Members

        public void Initialize(Int32 nProjectHandle)
        {
            // Gathers every trace object of the project and hands the whole list to the listener
            // before checking whether it is empty.
            List<IObject> traces = APEnvironment.ObjectMgrUtilities.GetAllObjects(nProjectHandle, typeof(ITraceObject));
            _copyFromTraceDialogModelListener.ShowAvailableTraces(traces);

            // With no traces the OK action is disabled and an error is shown at the trace list;
            // the selection is left untouched, so on a fresh controller it stays null and
            // ExecuteCopy then copies nothing.
            if (traces.Count == 0)
            {
                _copyFromTraceDialogModelListener.SetEnabled(EditorPosition.Ok, false);
                _copyFromTraceDialogModelListener.ShowError(EditorPosition.AvailableTrace, Strings.NoTracesAvailable);
            }
            else
            {
                // The first trace is preselected; the `as` cast yields null if that entry is not
                // an ITraceObject.
                _selectedTrace = traces[0] as ITraceObject;
                _copyFromTraceDialogModelListener.ShowTrace(_selectedTrace);
            }
        }

        public void TraceChanged(ITraceObject trace)
        {
            _selectedTrace = trace;
        }

        public void ExecuteCopy()
        {
            // Only traces implementing ITraceObject6 carry the record and settings the copy needs;
            // for anything else, including no selection, the call silently does nothing.
            ITraceObject6 traceObject = _selectedTrace as ITraceObject6;
            if (traceObject != null)
            {
                ExecuteCopy(traceObject, _traceMgrPacket);
            }
        }

        #endregion

        #region helper
        private void ExecuteCopy(ITraceObject6 source, ITraceMgrPacket target)
        {
            ITraceRecord record = source.Record;
            target.TriggerVariable = record.stTriggerVariable;
            target.TriggerEdge = record.teTriggerEdge;
            // Post-trigger samples exist only on the newer record interface; otherwise the target
            // keeps its previous value.
            PELTELOR.ElreVia.Core.Online.ITraceMgrPacket3 record3 = record as PELTELOR.ElreVia.Core.Online.ITraceMgrPacket3;
            if (record3 != null)
            {
                target.PostTriggerSamples = record3.uiPostTriggerSamples;
            }
            target.TriggerLevel = record.stTriggerLevel;
            target.TaskName = record.stTaskName;
            // Reset before OR-ing so no flag from an earlier copy survives; exactly one timebase
            // flag is then set. Example: microseconds and autostart both true give
            // TIMEBASE_CYCLE_US | AUTOSTART.
            target.PacketFlags = PacketFlags.NONE;
            if (record.bMicroSeconds)
            {
                target.PacketFlags |= PacketFlags.TIMEBASE_CYCLE_US;
            }
            else
            {
                target.PacketFlags |= PacketFlags.TIMEBASE_CYCLE_MS;
            }
            if (record.bAutostart)
            {
                target.PacketFlags |= PacketFlags.AUTOSTART;
            }
            target.Condition = record.stCondition;
            target.BufferEntries = record.uiBufferEntries;
            target.EveryNCycles = record.uiEveryNCycles;

            // Buffer-per-variable comes from the trace settings rather than the record, and is
            // copied only when they implement ITraceSettings2.
            ITraceSettings2 settings = source.TraceSettings as ITraceSettings2;
            if (settings != null)
            {
                target.BufferPerVariable = settings.uiBufferPerVariable;
            }
            target.Comment = record.stComment;

            // Explicit cast: a record that does not implement the online packet interface throws
            // InvalidCastException here.
            PELTELOR.ElreVia.Core.Online.ITraceMgrVariable[] onlineVars = ((PELTELOR.ElreVia.Core.Online.ITraceMgrPacket)record).Variables;
            int varCount = 0;
            if (onlineVars != null)
            {
                varCount = onlineVars.Length;
            }

            // A null source list yields an empty array, so the target never receives null
            // Variables from this routine.
            ITraceMgrVariable[] vars = new ITraceMgrVariable[varCount];
            if (onlineVars != null)
            {
                for (int i = 0; i < varCount; ++i)
                {
                    // Only the nine fields below are copied; the remaining properties of each new
                    // variable keep their constructor defaults.
                    vars[i] = new TraceMgrVariable();
                    vars[i].VariableName = onlineVars[i].stVariableName;
                    vars[i].GraphColor = onlineVars[i].nGraphColor;
                    // The stored integer is cast to the enum without any range check.
                    vars[i].GraphType = (EGraphType)onlineVars[i].nGraphType;
                    vars[i].ActivateMinWarning = onlineVars[i].bActivateMinWarning;
                    vars[i].ActivateMaxWarning = onlineVars[i].bActivateMaxWarning;
                    vars[i].MinWarningArea = onlineVars[i].fMinWarningArea;
                    vars[i].MaxWarningArea = onlineVars[i].fMaxWarningArea;
                    vars[i].MinColor = onlineVars[i].nMinColor;
                    vars[i].MaxColor = onlineVars[i].nMaxColor;
                }
            }

            target.Variables = vars;

            // Appearance is copied only from the first diagram, and only when the record is
            // ITraceRecord6 with at least one diagram; otherwise the target's appearance stays as
            // it was.
            ITraceRecord6 traceRecord = record as ITraceRecord6;
            if (traceRecord != null && traceRecord.Diagrams.Count > 0)
            {
                ITraceDiagram diagram = traceRecord.Diagrams[0];
                target.Appearance.Diagram.BgColor = diagram.Appearance.DiagramSettings.BgColor;

                // The time axis comes from the record itself, while the Y axis defaults below come
                // from the first diagram.
                IAxisSettings2 timeAxis = traceRecord.TimeAxis;
                target.Appearance.TimeAxis.Mode = timeAxis.Mode;
                target.Appearance.TimeAxis.MinVal = timeAxis.MinVal;
                target.Appearance.TimeAxis.MaxVal = timeAxis.MaxVal;
                target.Appearance.TimeAxis.Range = timeAxis.Range;
                target.Appearance.TimeAxis.DrawGrid = timeAxis.DrawGrid;
                target.Appearance.TimeAxis.DrawDescription = timeAxis.DrawDescription;
                target.Appearance.TimeAxis.GridColor = timeAxis.GridColor;
                target.Appearance.TimeAxis.Description = timeAxis.Description;
                target.Appearance.TimeAxis.Font.Name = timeAxis.Font.Name;
                target.Appearance.TimeAxis.Font.Size = timeAxis.Font.Size;

                IAxisSettings2 yAxis = diagram.Appearance.YAxisDefault;
                target.Appearance.YAxisCommon.Mode = yAxis.Mode;
                target.Appearance.YAxisCommon.MinVal = yAxis.MinVal;
                target.Appearance.YAxisCommon.MaxVal = yAxis.MaxVal;
                target.Appearance.YAxisCommon.Range = yAxis.Range;
                target.Appearance.YAxisCommon.DrawGrid = yAxis.DrawGrid;
                target.Appearance.YAxisCommon.DrawDescription = yAxis.DrawDescription;
                target.Appearance.YAxisCommon.GridColor = yAxis.GridColor;
                target.Appearance.YAxisCommon.Description = yAxis.Description;
                target.Appearance.YAxisCommon.Font.Name = yAxis.Font.Name;
                target.Appearance.YAxisCommon.Font.Size = yAxis.Font.Size;
            }

            // Uses the target's time axis and the timebase flags just written, so a skipped
            // appearance block means the range reflects the target's earlier axis.
            ulong timeAxisRange = Utils.GetTimeAxisRange(target.Appearance.TimeAxis, Utils.IsResolutionMicroseconds(target));

            // Without an owning application no task cycle time can be looked up, and BufferEntries
            // keeps the value copied from the record.
            IMetaObjectStub appMetaObject =
                APEnvironment.ObjectMgrUtilities.FindOwningObject(source.MetaObject.ProjectHandle, source.MetaObject.ObjectGuid, typeof(IApplicationObject));

            if (appMetaObject != null)
            {
                Guid appGuid = appMetaObject.ObjectGuid;
                ITaskWrapper[] tasks = Utils.DetermineAllTasksOfApplication(source.MetaObject.ProjectHandle, appGuid);
                // The cycle time is nullable and is passed on unchanged to the buffer-size
                // calculation.
                ulong? taskCycleTime = Utils.GetTaskCycleTimeMicros(target.TaskName, tasks, source.MetaObject.ProjectHandle, appGuid);
                Utils.CalculateBufferSize(timeAxisRange, taskCycleTime, target.EveryNCycles, target);
            }
        }
        #endregion

        #region ITraceObjectConverter Members
        /// <summary>
        /// Creates a fresh packet, fills it through the shared copy routine, then sets every
        /// variable's GraphType to Unchanged, discarding the graph type copied from the record.
        /// </summary>
        public ITraceMgrPacket Convert(ITraceObject6 traceObject)
        {
            TraceMgrPacket traceMgrPacket = TraceMgrPacket.CreateInstance();
            ExecuteCopy(traceObject, traceMgrPacket);
            ITraceMgrVariable[] variables = traceMgrPacket.Variables;
            if (variables != null)
            {
                foreach (ITraceMgrVariable v in variables)
                {
                    v.GraphType = EGraphType.Unchanged;
                }
            }

            return traceMgrPacket;
        }
        #endregion
    }
}
