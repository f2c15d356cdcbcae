/*
 * Holds everything one trace needs: the serialized configuration fields, the variable list, the
 * diagrams with their appearance, and online state set while the trace runs. Some members are
 * second names for the same field, such as stPacketName and TriggerLevel. Variables is exposed
 * both as ITraceVariable items and, explicitly, as an ITraceMgrVariable array.
 * AssureDiagramConfiguration puts every variable into a diagram, and ResetDiagramBasedAppearance
 * derives the record-wide look from the time axis and the first diagram. Nothing recomputes the
 * post-trigger count when BufferEntries or TriggerPosition change; UpdatePostTriggerSamples does
 * that only when called.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.TraceObject
{
    /// <summary>
    /// The record of a trace: what is traced (variables, task, buffer), when (trigger, condition)
    /// and how it is shown (diagrams, axes). It is the packet that the trace manager of the device
    /// is configured with.
    /// </summary>
    [TypeGuid("{988743CB-81F4-49a7-8A04-2490E2AB1C5E}")]
    [StorageVersion("3.3.0.0")]
    public class TraceRecord : GenericObject2, ITraceRecord6
    {
        [DefaultSerialization("RecordName")] [StorageVersion("3.3.0.0")] [DefaultDuplication(DuplicationMethod.ByValue)]
        private string _stRecordName = string.Empty;
        [DefaultSerialization("Comment")] [StorageVersion("3.3.0.0")] [DefaultDuplication(DuplicationMethod.ByValue)]
        private string _stComment = string.Empty;
        [DefaultSerialization("TaskName")] [StorageVersion("3.3.0.0")] [DefaultDuplication(DuplicationMethod.ByValue)]
        private string _stTaskName = string.Empty;
        [DefaultSerialization("Condition")] [StorageVersion("3.3.0.0")] [DefaultDuplication(DuplicationMethod.ByValue)]
        private string _stCondition = string.Empty;
        [DefaultSerialization("TriggerVariable")] [StorageVersion("3.3.0.0")] [DefaultDuplication(DuplicationMethod.ByValue)]
        private string _stTriggerVariable = string.Empty;
        [DefaultSerialization("TriggerLevel")] [StorageVersion("3.3.0.0")] [DefaultDuplication(DuplicationMethod.ByValue)]
        private string _stTriggerLevel = string.Empty;
        [DefaultSerialization("TriggerEdge")] [StorageVersion("3.3.0.0")] [DefaultDuplication(DuplicationMethod.ByValue)]
        private TriggerEdge _teTriggerEdge = TriggerEdge.None;
        [DefaultSerialization("TriggerFlags")] [StorageVersion("3.3.0.0")] [DefaultDuplication(DuplicationMethod.ByValue)]
        private TriggerFlags _tfTriggerFlags = TriggerFlags.None;
        /// <summary>
        /// A percentage of the buffer; 50 puts the trigger in the middle.
        /// </summary>
        [DefaultSerialization("TriggerPosition")] [StorageVersion("3.3.0.0")] [DefaultDuplication(DuplicationMethod.ByValue)]
        private byte _byTriggerPosition = 50;
        /// <summary>
        /// Starts at 0 and is derived only by UpdatePostTriggerSamples.
        /// </summary>
        [DefaultSerialization("PostTriggerSamples")] [StorageVersion("3.3.0.0")] [DefaultDuplication(DuplicationMethod.ByValue)]
        private uint _uiPostTriggerSamples;
        [DefaultSerialization("BufferEntries")] [StorageVersion("3.3.0.0")] [DefaultDuplication(DuplicationMethod.ByValue)]
        private uint _uiBufferEntries = 1000;
        [DefaultSerialization("EveryNCycles")] [StorageVersion("3.3.0.0")] [DefaultDuplication(DuplicationMethod.ByValue)]
        private uint _uiEveryNCycles = 1;
        [DefaultSerialization("GenerateVisuCode")] [StorageVersion("3.3.0.0")] [DefaultDuplication(DuplicationMethod.ByValue)]
        private bool _bGenerateVisuCode;
        [DefaultSerialization("Autostart")] [StorageVersion("3.3.0.0")] [DefaultDuplication(DuplicationMethod.ByValue)]
        private bool _bAutostart;
        [DefaultSerialization("MicroSeconds")] [StorageVersion("3.3.0.0")] [DefaultDuplication(DuplicationMethod.ByValue)]
        private bool _bMicroSeconds;
        [DefaultSerialization("Visible")] [StorageVersion("3.3.0.0")] [DefaultDuplication(DuplicationMethod.ByValue)]
        private bool _bVisible = true;
        [DefaultSerialization("PacketFlags")] [StorageVersion("3.3.0.0")] [DefaultDuplication(DuplicationMethod.ByValue)]
        private PacketFlags _pfPacketFlags;
        [DefaultSerialization("POU")] [StorageVersion("3.3.0.0")] [DefaultDuplication(DuplicationMethod.ByValue)]
        private Guid _guidPOU;
        [DefaultSerialization("Variables")] [StorageVersion("3.3.0.0")] [DefaultDuplication(DuplicationMethod.ByDeepCopy)]
        private List<ITraceVariable> _variables = new List<ITraceVariable>();
        [DefaultSerialization("Diagrams")] [StorageVersion("3.3.0.0")] [DefaultDuplication(DuplicationMethod.ByDeepCopy)]
        private TraceDiagramCollection _diagrams = new TraceDiagramCollection();
        [DefaultSerialization("TimeAxis")] [StorageVersion("3.3.0.0")] [DefaultDuplication(DuplicationMethod.ByDeepCopy)]
        private IAxisSettings2 _timeAxis = AxisSettings.CreateDefault(true);
        /// <summary>
        /// Null until ResetDiagramBasedAppearance or the setter assigns it.
        /// </summary>
        [DefaultSerialization("Appearance")] [StorageVersion("3.3.0.0")] [DefaultDuplication(DuplicationMethod.ByDeepCopy)]
        private IAppearanceSettings _appearance;
        [DefaultSerialization("PlotLib")] [StorageVersion("3.3.0.0")] [DefaultDuplication(DuplicationMethod.ByDeepCopy)]
        private Hashtable _htPlotLib = new Hashtable();

        /// <summary>
        /// Unlike the fields above, these fields carry no DefaultSerialization attribute.
        /// </summary>
        private TraceMgrInfo _tmiTrigger = new TraceMgrInfo();
        private TraceMgrInfo _tmiCondition = new TraceMgrInfo();
        private TraceRecordStatus _tmsStatus = new TraceRecordStatus();
        /// <summary>
        /// Stays -1 until SetOwnerInformation is called.
        /// </summary>
        private int _nProjectHandle = -1;
        private Guid _guidOwner;

        public TraceRecord()
        {
        }

        public TraceRecord(string stRecordName)
        {
            _stRecordName = stRecordName;
        }

        public string stRecordName { get { return _stRecordName; } set { _stRecordName = value; } }
        /// <summary>
        /// Second name for the record name; both properties read and write _stRecordName.
        /// </summary>
        public string stPacketName { get { return _stRecordName; } set { _stRecordName = value; } }
        public string stComment { get { return _stComment; } set { _stComment = value; } }
        public string stTaskName { get { return _stTaskName; } set { _stTaskName = value; } }
        public string stCondition { get { return _stCondition; } set { _stCondition = value; } }
        public string stTriggerVariable { get { return _stTriggerVariable; } set { _stTriggerVariable = value; } }
        public string stTriggerLevel { get { return _stTriggerLevel; } set { _stTriggerLevel = value; } }
        /// <summary>
        /// Same field as stTriggerLevel.
        /// </summary>
        public string TriggerLevel { get { return _stTriggerLevel; } set { _stTriggerLevel = value; } }
        public TriggerEdge teTriggerEdge { get { return _teTriggerEdge; } set { _teTriggerEdge = value; } }
        public TriggerFlags tfTriggerFlags { get { return _tfTriggerFlags; } set { _tfTriggerFlags = value; } }
        public byte byTriggerPosition { get { return _byTriggerPosition; } set { _byTriggerPosition = value; } }
        public uint uiPostTriggerSamples { get { return _uiPostTriggerSamples; } set { _uiPostTriggerSamples = value; } }
        public uint uiBufferEntries { get { return _uiBufferEntries; } set { _uiBufferEntries = value; } }
        public uint uiEveryNCycles { get { return _uiEveryNCycles; } set { _uiEveryNCycles = value; } }
        public bool bGenerateVisuCode { get { return _bGenerateVisuCode; } set { _bGenerateVisuCode = value; } }
        public bool bAutostart { get { return _bAutostart; } set { _bAutostart = value; } }
        public bool bMicroSeconds { get { return _bMicroSeconds; } set { _bMicroSeconds = value; } }
        public bool bVisible { get { return _bVisible; } set { _bVisible = value; } }
        /// <summary>
        /// Auto-property with no DefaultSerialization field behind it.
        /// </summary>
        public bool bSelected { get; set; }
        public PacketFlags pfPacketFlags { get { return _pfPacketFlags; } set { _pfPacketFlags = value; } }
        public Guid guidPOU { get { return _guidPOU; } set { _guidPOU = value; } }
        public Hashtable htPlotLib { get { return _htPlotLib; } set { _htPlotLib = value; } }
        public IAppearanceSettings Appearance { get { return _appearance; } set { _appearance = value; } }
        public IAxisSettings2 TimeAxis { get { return _timeAxis; } set { _timeAxis = value; } }
        public TraceDiagramCollection Diagrams { get { return _diagrams; } set { _diagrams = value; } }
        ITraceDiagramCollection ITraceRecord6.Diagrams { get { return _diagrams; } }

        /// <summary>
        /// Builds a new TraceVariableList from _variables on every get.
        /// </summary>
        public ITraceVariableList VariableList { get { return new TraceVariableList(_variables); } }
        public IEnumerable<ITraceVariable> Variables { get { return _variables; } }
        public uint VariableCount { get { return (uint)_variables.Count; } }

        ITraceMgrVariable[] ITraceMgrPacket.Variables
        {
            // Returns a new array on each get, so changing that array leaves the record unchanged.
            get { return _variables.ConvertAll(v => (ITraceMgrVariable)v).ToArray(); }
            set
            {
                // The list is cleared before the loop. An element that is not an ITraceVariable
                // throws InvalidCastException and leaves only the variables added before it; a
                // null array throws after the clear.
                _variables.Clear();
                foreach (ITraceMgrVariable v in value)
                    _variables.Add((ITraceVariable)v);
            }
        }

        public object GetVariable(int nIndex)
        {
            // Throws ArgumentOutOfRangeException outside 0 to VariableCount-1.
            return _variables[nIndex];
        }

        /// <summary>The online state of the record: application, packet handle, status.</summary>
        public string stApplicationName { get; set; }
        public int nPacketHandle { get; set; }
        public ITraceMgrStatus tmsStatus { get { return _tmsStatus; } }
        /// <summary>
        /// The setters cast to TraceMgrInfo, so any other ITraceMgrInfo implementation throws
        /// InvalidCastException.
        /// </summary>
        public ITraceMgrInfo tmiTrigger { get { return _tmiTrigger; } set { _tmiTrigger = (TraceMgrInfo)value; } }
        public ITraceMgrInfo tmiCondition { get { return _tmiCondition; } set { _tmiCondition = (TraceMgrInfo)value; } }

        /// <summary>The project and object that the record belongs to.</summary>
        public void SetOwnerInformation(int nProjectHandle, Guid guidObject)
        {
            _nProjectHandle = nProjectHandle;
            _guidOwner = guidObject;
        }

        /// <summary>
        /// The samples taken after the trigger: the part of the buffer behind the trigger
        /// position (a percentage of the buffer).
        /// </summary>
        public void UpdatePostTriggerSamples()
        {
            // The multiplication runs in ulong so that a large buffer times 100 cannot overflow
            // uint, and positions above 100 count as 100. For example, 1000 entries at position 50
            // give 1000 * 50 / 100 = 500, and 999 entries at 25 give 999 * 75 / 100 = 749 after
            // truncation. Position 120 gives 0. The result never exceeds the buffer size, so the
            // cast back to uint holds.
            _uiPostTriggerSamples = (uint)((ulong)_uiBufferEntries * (100u - Math.Min(_byTriggerPosition, (byte)100)) / 100u);
        }

        /// <summary>
        /// The diagrams show the record's variables: each variable that no diagram shows yet goes
        /// into the first diagram, which is created when there is none.
        /// </summary>
        public bool AssureDiagramConfiguration()
        {
            bool bChanged = false;
            // A record without diagrams first gets one new diagram with an empty name, so index 0
            // exists below.
            if (_diagrams.Count == 0)
            {
                _diagrams.Add(_diagrams.CreateDiagram());
                bChanged = true;
            }
            foreach (ITraceVariable tv in _variables)
            {
                bool bShown = false;
                // Every diagram is searched, so a variable shown only in a later diagram is not
                // added again.
                foreach (ITraceDiagram diag in _diagrams)
                    foreach (ITraceDiagramVariable dv in diag.Variables)
                        bShown |= dv.RelatedVariableIdentification == tv.guid;
                if (!bShown)
                {
                    // Missing variables are appended to the first diagram in record order. For
                    // example, with variables A and B and diagram 0 showing only A, B is appended
                    // and the method returns true.
                    _diagrams[0].Variables.Add(new TraceDiagramVariable(tv.guid));
                    bChanged = true;
                }
            }
            // False when diagrams already existed and every variable was shown, including a record
            // with no variables.
            return bChanged;
        }

        /// <summary>
        /// The common look of the record follows its time axis and first diagram: a new
        /// appearance with that time axis, a default Y axis and the diagram's colors.
        /// </summary>
        public void ResetDiagramBasedAppearance()
        {
            // Guarantees that _diagrams[0] exists before it is read below.
            AssureDiagramConfiguration();
            // The existing time axis and the first diagram's DiagramSettings are passed as the
            // same objects, not copies. Only a null time axis is replaced by a new default. The
            // common Y axis is always a new -12 to 12 default, discarding the previous one.
            _appearance = new AppearanceSettings(_timeAxis ?? AxisSettings.CreateDefault(true), AxisSettings.CreateDefault(false),
                _diagrams[0].Appearance.DiagramSettings);
        }

        /// <summary>
        /// A record read from a storage without diagrams (variables but no diagram) must be
        /// upgraded before diagrams are added.
        /// </summary>
        public bool StorageFormatUpgradeForDiagramsNecessary(int nProj, Guid gd)
        {
            // With 3 variables and 0 diagrams this gives true; with no variables it gives false
            // whatever the diagram count.
            return _variables.Count > 0 && _diagrams.Count == 0;
        }
    }
}
