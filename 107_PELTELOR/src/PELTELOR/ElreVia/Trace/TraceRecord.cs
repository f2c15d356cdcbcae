using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using PELTELOR.ElreVia.Utilities;

using PELTELOR.ElreVia.TraceObject;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.FPlot;

namespace PELTELOR.ElreVia.Trace
{
    using Configuration.Appearance;

    /// <summary>
    /// wrapper to manage a trace variable in the trace record control this
    /// encapsulates the underlying ITraceVariable and the samples read from the
    /// target platform.
    /// </summary>
    public class TraceSignal
    {
        /// <summary>
        /// make a new trace signal for the given trace variable with an empty buffer
        /// </summary>
        public TraceSignal(ITraceVariable tv, Boolean bMicroSeconds)
        {
            // The cast throws InvalidCastException if the variable does not implement
            // ITraceVariable3.
            m_tv = (ITraceVariable3)tv;
            // The local buffer is created with a fixed capacity argument of 2000000, independent
            // of the record's BufferEntries.
            m_tb = new TraceBuffer(Cnst.MAX_BUFFER_SIZE_PER_SIGNAL, bMicroSeconds);
            m_ds = new PlotDataSource(m_tb, tv);
        }

        /// <summary>
        /// make a new trace signal for the given trace variable with a buffer filled with the given samples
        /// </summary>
        public TraceSignal(ITraceVariable tv, Boolean bMicroSeconds, ICollection<TraceSample> samples)
        {
            m_tv = (ITraceVariable3)tv;
            m_tb = new TraceBuffer(Cnst.MAX_BUFFER_SIZE_PER_SIGNAL, bMicroSeconds, samples);
            m_ds = new PlotDataSource(m_tb, tv);
        }

        /// <summary>
        /// clone the whole trace variable with unique trace buffer
        /// </summary>
        public TraceSignal(TraceSignal ts, Boolean bUniqueBuffer)
        {
            // The variable is always cloned. Only the buffer and data source may be shared,
            // depending on bUniqueBuffer.
            m_tv = (ITraceVariable3)ts.m_tv.Clone();
            if (bUniqueBuffer)
            {
                // A unique buffer starts empty. Samples of the source signal are not copied.
                m_tb = new TraceBuffer(Cnst.MAX_BUFFER_SIZE_PER_SIGNAL, ts.MicroSeconds);
                m_ds = new PlotDataSource(m_tb, ts.Variable);
            }
            else
            {
                m_tb = ts.m_tb;
                m_ds = ts.m_ds;
            }
        }

        /// <summary>
        /// gets the underlying variable
        /// </summary>
        public ITraceVariable3 Variable
        {
            get { return this.m_tv; }
        }
    
        /// <summary>
        /// gets the buffer of the trace variable
        /// </summary>
        public TraceBuffer Buffer
        {
            get { return this.m_tb; }
        }

        /// <summary>
        /// config the trace variable with the dataSource, lineType pointType and colour
        /// </summary>
        public PlotConfig PlotConfig
        {
            get 
            {
                PlotConfig.ELineType lt = TH.CvtToLineType(Variable.nGraphType);
                PlotConfig.EPointType pt = TH.CvtToPointType(Variable.nGraphType);
                System.Drawing.Color c = System.Drawing.Color.FromArgb(Variable.nGraphColor);

                // A new PlotConfig is built on every read from the current variable settings, so
                // changes to colour, type or warning limits show up on the next read. The data
                // source inside it is the same shared instance each time.
                return new PlotConfig(this.m_ds, new PenConfig(c, EDashing.Plain), lt, pt,
                    new WarningLimit(Variable.bActivateMaxWarning, (double)Variable.fMaxWarningArea, System.Drawing.Color.FromArgb(Variable.nMaxColor)),
                    new WarningLimit(Variable.bActivateMinWarning, (double)Variable.fMinWarningArea, System.Drawing.Color.FromArgb(Variable.nMinColor)),
                    this);
            }
        }

        /// <summary>
        /// sets the time resolution of the buffer
        /// </summary>
        public void SetTimeResolution(Boolean bMicros)
        {
            m_tb.SetTimeResolution(bMicros);
        }

        /// <summary>
        /// clears the buffer of the trace variable
        /// </summary>
        public void ClearBuffer()
        {
            m_tb.Clear();
            // The data source is notified after clearing, so the plot does not keep using the old
            // sample count.
            m_ds.BufferSizeChanged();
        }

        /// <summary>
        /// gets flag whether microseconds are used as time-resolution
        /// </summary>
        public bool MicroSeconds
        {
            get { return m_tb.MicroSeconds; }
        }

        /// <summary>
        /// get/set variable-name
        /// </summary>
        public string VariableName
        {
            get { return Variable.stVariableName; }
            set { Variable.stVariableName = value; }
        }

        /// <summary>
        /// get/set graph-color
        /// </summary>
        public int nGraphColor
        {
            get { return Variable.nGraphColor; }
            set { Variable.nGraphColor = value; }
        }

        /// <summary>
        /// get/set graph-type
        /// </summary>
        public int nGraphType
        {
            get { return Variable.nGraphType; }
            set { Variable.nGraphType = value; }
        }

        /// <summary>
        /// tell, whether the value of the variable is out of the graphical range (used for redraw reasons)
        /// </summary>
        public void SetOutOfRange(Boolean bOutOfRange)
        {
            m_ds.OutOfRange = bOutOfRange;
        }

        /// <summary>
        /// tell, whether the monitoring status of the variable is OK
        /// </summary>
        public void SetMonitoringBad(Boolean bMonitoringBad)
        {
            m_ds.MonitoringBad = bMonitoringBad;
        }

        /// <summary>
        /// is variable visible within its diagram
        /// </summary>
        public bool Visible
        { 
            // A signal counts as visible only when its graph type is non-zero and its visible flag
            // is set. Setting Visible to true alone does not make a graph type 0 signal count.
            get { return nGraphType != 0 && Variable.bVisible; }
            set { 
                Variable.bVisible = value;
            }
        }

        /// <summary>
        /// get/set max-warning-level
        /// </summary>
        public float fMaxWarningArea
        {
            get { return Variable.fMaxWarningArea; }
            set { Variable.fMaxWarningArea = value; }
        }

        /// <summary>
        /// get/set whether max-warning is active
        /// </summary>
        public bool bActivateMaxWarning
        {
            get { return Variable.bActivateMaxWarning; }
            set { Variable.bActivateMaxWarning = value; }
        }

        /// <summary>
        /// get/set color of max-warning
        /// </summary>
        public int nMaxColor
        {
            get { return Variable.nMaxColor; }
            set { Variable.nMaxColor = value; }
        }

        /// <summary>
        /// get/set min-warning-level 
        /// </summary>
        public float fMinWarningArea
        {
            get { return Variable.fMinWarningArea; }
            set { Variable.fMinWarningArea = value; }
        }

        /// <summary>
        /// get/set whether min-warning is active
        /// </summary>
        public bool bActivateMinWarning
        {
            get { return Variable.bActivateMinWarning; }
            set { Variable.bActivateMinWarning = value; }
        }

        /// <summary>
        /// get/set color of min-warning
        /// </summary>
        public int nMinColor 
        {
            get { return Variable.nMinColor; }
            set { Variable.nMinColor = value; }
        }

        /// <summary>
        /// get/set guid
        /// </summary>
        public Guid guid
        {
            get { return Variable.guid; }
            set { Variable.guid = value; }
        }

        ITraceVariable3 m_tv;
        TraceBuffer m_tb;
        PlotDataSource m_ds;
    };

    /// <summary>
    /// handles the trace record being used for conditionally tracing and diagrams
    /// </summary>
    public class TraceRec
    {
        /// <summary>
        /// initialize trace record with the underlying ITraceRecord and settings
        /// </summary>
        public TraceRec(ITraceRecord6 tr, ITraceSettings2 ts) : this(tr, ts, Fun.Tuple<TraceSignal>(), tr.bMicroSeconds) { }

        /// <summary>
        /// initialize trace record with the underlying ITraceRecord and settings
        /// </summary>
        public TraceRec(ITraceRecord6 tr, ITraceSettings2 ts, IList<TraceSignal> oldSignals, Boolean bOldMicroSeconds)
        {
            m_tr = tr;
            m_ts = ts;
            m_signals = new List<TraceSignal>(tr.VariableList.Count);

            foreach (ITraceVariable tv in tr.VariableList)
            {
                // Old signals are matched by guid, not by name or position. A renamed or reordered
                // variable keeps its recorded samples, while a variable with a new guid starts
                // empty.
                TraceSignal oldSignal = Fun.Find<TraceSignal>(tsig => tsig.guid == tv.guid, oldSignals);
                TraceSignal signal;
                if (oldSignal != null)
                {
                    // Old samples were stamped in the previous resolution, so each is rescaled to
                    // the record's current resolution before it goes into the new buffer.
                    // Otherwise a resolution switch would stretch or squeeze the time axis by a
                    // factor of 1000.
                    IList<TraceSample> samples = (IList<TraceSample>)Fun.Map<TraceSample, TraceSample>(tsample => AdaptSample(tsample, bOldMicroSeconds, tr.bMicroSeconds), oldSignal.Buffer.Samples);
                    // MicroSeconds reads tr.bMicroSeconds through m_tr, which was assigned above.
                    // This only works because m_tr is set before the loop.
                    signal = new TraceSignal(tv, MicroSeconds, samples);
                }
                else
                {
                    signal = new TraceSignal(tv, MicroSeconds);
                }
                m_signals.Add(signal);
            }
            m_diagrams = new List<TraceDiag>();
            // This overload goes through Record, which rewrites m_tr.VariableList from m_signals.
            // It must run after the signal loop, or the record's variable list would be emptied.
            RefillDiagramSettings();

            // The time-axis view starts as a copy of the configured time axis. Scrolling and
            // zooming then change only this view, not the record configuration.
            m_axisViewTime = CnfH.CreateViewSettings(TimeAxis, true);
        }

        /// <summary>
        /// Converts one sample's timestamp between millisecond and microsecond resolution and keeps
        /// the value. Going from micro to milli loses the sub-millisecond part, so a round trip
        /// does not restore the original.
        /// </summary>
        public static TraceSample AdaptSample(TraceSample tsample, Boolean bOldMicroSeconds, Boolean bNewMicroSeconds)
        {
            if (bOldMicroSeconds && !bNewMicroSeconds)
                return new TraceSample((tsample.TimeStamp + 500UL) / 1000UL, tsample.Value);
            else if (!bOldMicroSeconds && bNewMicroSeconds)
                return new TraceSample(tsample.TimeStamp * 1000UL, tsample.Value);
            else
                return tsample;
        }

        /// <summary>
        /// Clone trace record (deeply)
        /// </summary>
        public TraceRec(TraceRec tr)
        { 
            // Record and settings are cloned, so edits on the copy do not reach the source record.
            this.m_tr = (ITraceRecord6)tr.m_tr.Clone(); // better safe than sorry
            this.m_ts = (ITraceSettings2)tr.m_ts.Clone();

            this.m_signals = new List<TraceSignal>(tr.m_signals.Count);
            foreach (TraceSignal ts in tr.m_signals)
            {
                // Passing false shares the sample buffer and data source with the source signal,
                // while the variable itself is cloned. Clearing or filling the buffer on either
                // record is therefore seen by both.
                m_signals.Add(new TraceSignal(ts, false));
            }

            this.m_diagrams = new List<TraceDiag>(tr.m_diagrams.Count);
            // Diagrams are rebuilt from the cloned m_tr directly, not through Record, so the
            // clone's variable list is not rewritten from m_signals here.
            RefillDiagramSettings(m_tr);

            // The current view state is copied, not reset to the configuration, so a clone keeps
            // the zoom of its source.
            m_axisViewTime = new AxisViewSettings(tr.m_axisViewTime);
        }

        /// <summary>
        /// gets the underlying trace settings object
        /// </summary>
        public ITraceSettings2 Settings { get { return m_ts; } }

        /// <summary>
        /// gets the list of trace signals
        /// </summary>
        public IList<TraceSignal> Signals { 
            get{ return m_signals; } 
        }
        
        /// <summary>
        /// make the variables referenced by signals and diagrams consistent with record (synchronize lists)
        /// </summary>
        internal void UpdateSignalsAndDiagrams(ITraceRecord6 src)
        {
            Debug.Assert(src != null, "src != null");
            // assumes that src is valid configuration, for importing the record settings from globally
            
            List<TraceSignal> oldSignals = new List<TraceSignal>(m_signals);
            this.m_signals.Clear();
            // copy new variable-list into m_signals 
            foreach (ITraceVariable tv in src.VariableList)
            {
                ICollection<TraceSample> samples = null;
                // first look for variable in m_signals
                foreach (TraceSignal ts in oldSignals)
                {
                    if (ts.guid == tv.guid)
                    {
                        // Samples are taken over without rescaling. This assumes src.bMicroSeconds
                        // matches the resolution the samples were recorded in, unlike the
                        // constructor, which adapts them.
                        samples = ts.Buffer.Samples;
                        break;
                    }
                }
                TraceSignal trcVar;
                if (samples != null)
                {
                    trcVar = new TraceSignal(tv, src.bMicroSeconds, samples);
                }
                else
                {
                    trcVar = new TraceSignal(tv, src.bMicroSeconds);
                }
                m_signals.Add(trcVar);
            }
            // m_diagrams is cleared here and again inside RefillDiagramSettings. The second clear
            // does nothing extra.
            m_diagrams.Clear();
            // Diagrams are rebuilt against the new m_signals, since each TraceDiag keeps a
            // reference to the signal list it was given.
            RefillDiagramSettings(src);
        }

        /// <summary>
        /// gets the underlying trace record
        /// </summary>
        public ITraceRecord6 Record
        {
            get
            {
                //trace variables in tm record have to be synchronized to signal list 
                m_tr.VariableList.Clear();
                foreach (TraceSignal ts in m_signals)
                {
                    m_tr.VariableList.Add(ts.Variable);
                }
                
                return this.m_tr; 
            }
        }

        /// <summary>
        /// gets the TimeAxis description of the underlying trace record
        /// </summary>
        public IAxisSettings2 TimeAxis { get { return this.m_tr.TimeAxis; } }

        /// <summary>
        /// gets the configurated view of this diagram 
        /// </summary>
        public PlotAxisConfig TAxisConfig { get { return CnfH.CnvtAxisSettings(TimeAxis, PlotAxisConfig.EType.Time, m_axisViewTime, m_tr.bMicroSeconds); } }

        /// <summary>
        /// gets settings of view of time-axis
        /// </summary>
        public AxisViewSettings ViewSettingsTime
        {
            get { return m_axisViewTime; }
        }

        /// <summary>
        /// restore view settings to config
        /// </summary>
        public void ResetViewSettings()
        {
            CnfH.CopyViewSettings(m_axisViewTime, TimeAxis, true);
            foreach (TraceDiag td in Diagrams)
                td.ResetViewSettings();
        }

        /// <summary>
        /// update the list of diagram-prefs
        /// </summary>
        internal void RefillDiagramSettings()
        {
            RefillDiagramSettings(Record);
        }

        /// <summary>
        /// rebuild the list of diagram-prefs from the given record
        /// </summary>
        void RefillDiagramSettings(ITraceRecord6 tr)
        {
            Debug.Assert(tr != null, "tr != null");
            m_diagrams.Clear();
            foreach (ITraceDiagram td in tr.Diagrams)
            {
                m_diagrams.Add(new TraceDiag(td, tr.bMicroSeconds, m_signals));
            }
        }

        /// <summary>
        /// get/set the name of the trigger-variable
        /// </summary>
        public string TriggerVariable
        { 
            get { return m_tr.stTriggerVariable; } 
            set { m_tr.stTriggerVariable = value; } 
        }

        /// <summary>
        /// get/set the flags concering the trigger
        /// </summary>
        public TriggerFlags TriggerFlags { 
            get { return m_tr.tfTriggerFlags; } 
            set { m_tr.tfTriggerFlags = value; } 
        }

        /// <summary>
        /// get/set the trigger edge of the trigger variable
        /// </summary>
        public TriggerEdge TriggerEdge{ 
            get { return m_tr.teTriggerEdge; } 
            set { m_tr.teTriggerEdge = value; } 
        }

        /// <summary>
        /// get/set the level, if trigger variable exceeds this level, assertion of trigger
        /// </summary>
        public String TriggerLevel
        { 
            get { return m_tr.stTriggerLevel; } 
            set { m_tr.stTriggerLevel = value; } 
        }

        /// <summary>
        /// get/set the target task in which the trace entries are written
        /// </summary>
        public String TaskName { 
            get { return m_tr.stTaskName; } 
            set { m_tr.stTaskName = value; } 
        }

        /// <summary>
        /// get/set the size of the trace buffer in target
        /// </summary>
        public uint BufferEntries { 
            get { return m_tr.uiBufferEntries; } 
            set { m_tr.uiBufferEntries = value; } 
        }

        /// <summary>
        /// get/set control-variable which have to be true for conditionally tracing
        /// </summary>
        public string Condition
        { 
            get { return m_tr.stCondition; } 
            set { m_tr.stCondition = value; } 
        }

        /// <summary>
        /// time in micro-seconds
        /// </summary>
        public bool MicroSeconds { 
            get { return m_tr.bMicroSeconds; } 
            set { m_tr.bMicroSeconds = value; } 
        }

        /// <summary>
        /// autostart trace records
        /// </summary>
        public bool Autostart { 
            get { return m_tr.bAutostart; } 
            set { m_tr.bAutostart = value; } 
        }

        /// <summary>
        /// get/set the name of the target side trace packet
        /// </summary>
        public string PacketName { 
            get { return m_tr.stPacketName; } 
            set { m_tr.stPacketName = value; } 
        }

        /// <summary>
        /// name of trace record (must not be used as identifier, must be unique, rename checks for it)
        /// </summary>
        public string RecordName
        { 
            get { return m_tr.stRecordName; } 
            set {m_tr.stRecordName = value; } 
        }

        /// <summary>
        /// get handle of corresponding target side trace packet, set by online trace
        /// </summary>
        public int PacketHandle { 
            get { return m_tr.nPacketHandle; }
            set { m_tr.nPacketHandle = value; } 
        }

        /// <summary>
        /// status of traced variable
        /// </summary>
        public ITraceMgrStatus Status{ 
            get { return m_tr.tmsStatus; } 
        }

        /// <summary>
        /// number of visible trace variables in this record
        /// </summary>
        public int VisibleVariablesCount
        {
            get
            {
                int iCount = 0;
                foreach (TraceSignal ts in this.Signals)
                {
                    if (ts.Visible) 
                        iCount++;
                }
                return iCount;
            }
        }
        #region structural comparisons (expensive because of string operations)

        /// <summary>
        /// Settings will be up to date if all but bNew variables of the packages are equal
        /// </summary>
        public static bool IsUpToDate(ITraceRecord3 trOld, ITraceRecord3 trNew)
        {
            Debug.Assert(trOld != null && trNew != null);
            // The order goes from cheap scalar comparisons first to the ITraceMgrInfo4 comparisons
            // last. Any difference in these target-relevant settings makes the record out of date.
            if (trNew.stTaskName != trOld.stTaskName
                || trNew.stCondition != trOld.stCondition
                || trNew.uiBufferEntries != trOld.uiBufferEntries
                || trNew.uiEveryNCycles != trOld.uiEveryNCycles
                || trNew.bMicroSeconds != trOld.bMicroSeconds
                || trNew.bAutostart != trOld.bAutostart
                )
            {
                return false;
            }

            if (!String.IsNullOrEmpty(trNew.stCondition))
            {
                // Condition info is compared only when both sides implement ITraceMgrInfo4. If
                // either does not, this check is skipped and does not count as a change.
                ITraceMgrInfo4 cond = (trNew.tmiCondition as ITraceMgrInfo4);
                ITraceMgrInfo4 condOld = (trOld.tmiCondition as ITraceMgrInfo4);
                if (cond != null && condOld != null && !cond.IsEqualTo(condOld))
                    return false;
            }

            // Trigger details are compared only if the trigger is enabled on either side.
            // Differences in a trigger that is disabled on both sides are ignored.
            if((trNew.tfTriggerFlags & TriggerFlags.Enabled) != 0 || (trOld.tfTriggerFlags & TriggerFlags.Enabled) != 0)
            {
                if (trNew.tfTriggerFlags != trOld.tfTriggerFlags
                    || trNew.stTriggerVariable != trOld.stTriggerVariable
                    || trNew.teTriggerEdge != trOld.teTriggerEdge
                    || trNew.TriggerLevel != trOld.TriggerLevel
                    || trNew.uiPostTriggerSamples != trOld.uiPostTriggerSamples
                    )
                {
                    return false;
                }
            }

            // Trigger variable info is compared whenever the new record names a trigger variable,
            // even if the trigger is disabled.
            if (!String.IsNullOrEmpty(trNew.stTriggerVariable))
            {
                ITraceMgrInfo4 trigger = (trNew.tmiTrigger as ITraceMgrInfo4);
                ITraceMgrInfo4 triggerOld = (trOld.tmiTrigger as ITraceMgrInfo4);
                if (trigger != null && triggerOld != null && !trigger.IsEqualTo(triggerOld))
                    return false;
            }
            
            // Variables are compared by position, so the same variables in a different order count
            // as a change.
            if (trNew.VariableList.Count != trOld.VariableList.Count)
                return false;

            for (int i = 0; i < trOld.VariableList.Count; i++) 
            {
                ITraceVariable varNew = trNew.VariableList[i];
                ITraceVariable varOld = trOld.VariableList[i];
                
                if (varNew.stVariableName != varOld.stVariableName)
                    return false;

                // check, whether variable is enabled
                ITraceVariable4 varEnbl = (trNew.VariableList[i] as ITraceVariable4);
                ITraceVariable4 varDsblOld = (trOld.VariableList[i] as ITraceVariable4);
                // The enabled state is compared only when both variables implement
                // ITraceVariable4.
                if (varEnbl != null && varDsblOld != null && varEnbl.Enabled != varDsblOld.Enabled)
                {
                    return false;
                }

                ITraceMgrInfo4 infoNew = (varNew.tmiVariableInfo as ITraceMgrInfo4);
                ITraceMgrInfo4 infoOld = (varOld.tmiVariableInfo as ITraceMgrInfo4);
                if (infoNew != null && infoOld != null && !infoNew.IsEqualTo(infoOld))
                    return false;
            }
            return true;
        }

        /// <summary>
        /// compares the view settings with the config
        /// </summary>
        public bool ViewSettingsEqualToConfig()
        {
            if (!CnfH.ViewSettingsEqualToConfig(ViewSettingsTime, TimeAxis, true))
                return false;

            // Each diagram's Y-axis view must match its configured default Y axis. The first
            // mismatch ends the check.
            return Diagrams.All(diag => !(CnfH.ViewSettingsEqualToConfig(diag.AxisViewSettings, diag.Diagram.Appearance.YAxisDefault, false) == false));
        }
        #endregion structural comparisons

        #region signal-list functions
        /// <summary>
        /// sets the time-resolution during trace
        /// </summary>
        public void SetTimeResolution(Boolean bMicros)
        {
            foreach (TraceSignal tv in Signals)
            {
                tv.SetTimeResolution(bMicros);
            }
        }

        /// <summary>
        /// clears the buffers of all signals
        /// </summary>
        public void ClearTraceBuffers()
        {
            foreach (TraceSignal tv in Signals)
            {
                tv.ClearBuffer();
            }
        }
        /// <summary>
        /// gets the time range covered by the recorded samples of all signals
        /// </summary>
        public Interval GetTimeRange(int iNumSamples)
        {
            // -1 is the value the parameterless overload passes, presumably for all samples. What
            // other counts select depends on TraceBuffer.
            Debug.Assert(iNumSamples >= -1);
            // Folds the buffer ranges of all signals into their union, starting from
            // Interval.Identity(). With no signals, the result is the identity interval.
            return Fun.Foldl(this.Signals, (Interval iv, TraceSignal ts) => Interval.Union(iv, ts.Buffer.GetTimeRange(iNumSamples)), Interval.Identity());
        }

        public Interval GetTimeRange()
        {
            return GetTimeRange(-1);
        }

        #endregion

        internal IEnumerable<TraceDiag> Diagrams { 
            get { return m_diagrams; } 
        }

        ITraceRecord6 m_tr;
        ITraceSettings2 m_ts;
        List<TraceSignal> m_signals;
        List<TraceDiag> m_diagrams;
        AxisViewSettings m_axisViewTime;
    }

    internal class TraceDiag
    {
        internal TraceDiag(ITraceDiagram diag, Boolean microSeconds, IEnumerable<TraceSignal> signals)
        {
            Debug.Assert(diag != null, "diag != null");
            Debug.Assert(signals != null, "signals != null");
            
            this._diag = diag;
            this._microSeconds = microSeconds;
            this._signals = signals;
            // Each diagram keeps its own Y-axis view, created from its default Y-axis
            // configuration.
            _viewSettings = CnfH.CreateViewSettings(_diag.Appearance.YAxisDefault, false);

            foreach (ITraceDiagramVariable dv in diag.Variables)
            {
                // Only guids are stored. Signals are looked up from the live signal list each time
                // Signals is enumerated.
                _referencedVars.Add(dv.RelatedVariableIdentification);
            }
          
        }
        internal void ResetViewSettings()
        {
            CnfH.CopyViewSettings(_viewSettings, _diag.Appearance.YAxisDefault, false);
        }

        internal PlotDiagramConfig PlotDiagramConfig
        {
            get { return CnfH.CnvtDiagSettings(_diag.Appearance.DiagramSettings); }
        }

        internal PlotAxisConfig YAxisConfig
        {
            get { return CnfH.CnvtAxisSettings(_diag.Appearance.YAxisDefault, PlotAxisConfig.EType.Value, _viewSettings, this._microSeconds); }
        }

        internal AxisViewSettings AxisViewSettings
        {
            get { return _viewSettings; }
        }
        internal ITraceDiagram Diagram
        {
            get { return _diag; }
        }
        internal IEnumerable<TraceSignal> Signals
        {
            get
            {
                // Results are yielded in the order of the record's signal list, not the diagram's
                // variable order. A referenced guid with no matching signal is skipped.
                foreach (TraceSignal ts in this._signals)
                {
                    if (_referencedVars.Contains(ts.guid))
                        yield return ts;
                }
            }
        }

        readonly ITraceDiagram _diag;
        readonly Boolean _microSeconds;
        readonly IEnumerable<TraceSignal> _signals;
        readonly HashSet<Guid> _referencedVars = new HashSet<Guid>();
        readonly AxisViewSettings _viewSettings;
    }
}
