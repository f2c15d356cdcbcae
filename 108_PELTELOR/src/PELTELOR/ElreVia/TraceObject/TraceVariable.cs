/*
 * Holds one traced variable's settings: its expression name, graph name, graph type, color, Y
 * axis, min and max colors, warning limits, visibility and enabled flag. These live in fields that
 * the object storage persists and duplicates as their attributes say. It also holds online state
 * that is not persisted: the trace manager handle, variable info, raw buffer, offset time and the
 * last read samples. Most settings have two properties, one prefixed and one plain, that read and
 * write the same field, so a write through either is seen by both. No setter checks its value;
 * each stores what it gets.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Online;

namespace PELTELOR.ElreVia.TraceObject
{
    /// <summary>
    /// One variable of a trace record: the expression that is traced and how its graph is drawn.
    /// The short names (MaxColor, ...) of the trace manager's variable are the same values as the
    /// prefixed ones.
    /// </summary>
    [TypeGuid("{B6A18D24-A045-4a81-A2AC-7044C6F553C0}")]
    [StorageVersion("3.3.0.0")]
    public class TraceVariable : GenericObject2, ITraceVariable4, ITrVarInternal
    {
        /// <summary>
        /// Each persisted field carries its storage key, the storage version it belongs to and how
        /// a duplicate gets it; the plain value and string fields are copied by value.
        /// </summary>
        [DefaultSerialization("Guid")] [StorageVersion("3.3.0.0")] [DefaultDuplication(DuplicationMethod.ByValue)]
        private Guid _guid;
        [DefaultSerialization("VariableName")] [StorageVersion("3.3.0.0")] [DefaultDuplication(DuplicationMethod.ByValue)]
        private string _stVariableName = string.Empty;
        [DefaultSerialization("GraphName")] [StorageVersion("3.3.0.0")] [DefaultDuplication(DuplicationMethod.ByValue)]
        private string _stGraphName = string.Empty;
        [DefaultSerialization("GraphType")] [StorageVersion("3.3.0.0")] [DefaultDuplication(DuplicationMethod.ByValue)]
        private int _nGraphType;
        [DefaultSerialization("GraphColor")] [StorageVersion("3.3.0.0")] [DefaultDuplication(DuplicationMethod.ByValue)]
        private int _nGraphColor;
        [DefaultSerialization("YAxis")] [StorageVersion("3.3.0.0")] [DefaultDuplication(DuplicationMethod.ByValue)]
        private int _nYAxis;
        [DefaultSerialization("MinColor")] [StorageVersion("3.3.0.0")] [DefaultDuplication(DuplicationMethod.ByValue)]
        private int _nMinColor;
        [DefaultSerialization("MaxColor")] [StorageVersion("3.3.0.0")] [DefaultDuplication(DuplicationMethod.ByValue)]
        private int _nMaxColor;
        [DefaultSerialization("MinWarningArea")] [StorageVersion("3.3.0.0")] [DefaultDuplication(DuplicationMethod.ByValue)]
        private float _fMinWarningArea;
        [DefaultSerialization("MaxWarningArea")] [StorageVersion("3.3.0.0")] [DefaultDuplication(DuplicationMethod.ByValue)]
        private float _fMaxWarningArea;
        [DefaultSerialization("ActivateMinWarning")] [StorageVersion("3.3.0.0")] [DefaultDuplication(DuplicationMethod.ByValue)]
        private bool _bActivateMinWarning;
        [DefaultSerialization("ActivateMaxWarning")] [StorageVersion("3.3.0.0")] [DefaultDuplication(DuplicationMethod.ByValue)]
        private bool _bActivateMaxWarning;
        /// <summary>
        /// The axis settings and the plot table are deep-copied on duplication, so a duplicate does
        /// not share them with its source; the axis settings stay null until something sets them.
        /// </summary>
        [DefaultSerialization("YAxisSettings")] [StorageVersion("3.3.0.0")] [DefaultDuplication(DuplicationMethod.ByDeepCopy)]
        private IAxisSettings _yAxisSettings;
        [DefaultSerialization("PlotLib")] [StorageVersion("3.3.0.0")] [DefaultDuplication(DuplicationMethod.ByDeepCopy)]
        private Hashtable _htPlotLib = new Hashtable();
        /// <summary>
        /// Visible and enabled both start as true for a new variable.
        /// </summary>
        [DefaultSerialization("Visible")] [StorageVersion("3.3.0.0")] [DefaultDuplication(DuplicationMethod.ByValue)]
        private bool _bVisible = true;
        [DefaultSerialization("Enabled")] [StorageVersion("3.3.0.0")] [DefaultDuplication(DuplicationMethod.ByValue)]
        private bool _bEnabled = true;
        /// <summary>
        /// The sample lists have no serialization attribute, so they are not stored with the
        /// object. Being readonly, the same list instances stay with the variable for its whole
        /// lifetime.
        /// </summary>
        private readonly List<ulong> _timeStamps = new List<ulong>();
        private readonly List<object> _values = new List<object>();

        /// <summary>
        /// Leaves the guid at its default value; it gets its identity later through guid.
        /// </summary>
        public TraceVariable()
        {
        }

        /// <summary>
        /// Gives the variable its identity at creation, kept in the persisted Guid field.
        /// </summary>
        public TraceVariable(Guid guid)
        {
            _guid = guid;
        }

        public Guid guid { get { return _guid; } set { _guid = value; } }
        public string stVariableName { get { return _stVariableName; } set { _stVariableName = value; } }
        public string VariableName { get { return _stVariableName; } set { _stVariableName = value; } }
        public string stGraphName { get { return _stGraphName; } set { _stGraphName = value; } }
        public int nGraphType { get { return _nGraphType; } set { _nGraphType = value; } }
        public int GraphType { get { return _nGraphType; } set { _nGraphType = value; } }
        public int nGraphColor { get { return _nGraphColor; } set { _nGraphColor = value; } }
        public int GraphColor { get { return _nGraphColor; } set { _nGraphColor = value; } }
        /// <summary>
        /// The Y axis index, like the graph name, is reachable only through its prefixed property.
        /// </summary>
        public int nYAxis { get { return _nYAxis; } set { _nYAxis = value; } }
        public int nMinColor { get { return _nMinColor; } set { _nMinColor = value; } }
        public int MinColor { get { return _nMinColor; } set { _nMinColor = value; } }
        public int nMaxColor { get { return _nMaxColor; } set { _nMaxColor = value; } }
        public int MaxColor { get { return _nMaxColor; } set { _nMaxColor = value; } }
        public float fMinWarningArea { get { return _fMinWarningArea; } set { _fMinWarningArea = value; } }
        public float MinWarningArea { get { return _fMinWarningArea; } set { _fMinWarningArea = value; } }
        public float fMaxWarningArea { get { return _fMaxWarningArea; } set { _fMaxWarningArea = value; } }
        public float MaxWarningArea { get { return _fMaxWarningArea; } set { _fMaxWarningArea = value; } }
        public bool bActivateMinWarning { get { return _bActivateMinWarning; } set { _bActivateMinWarning = value; } }
        public bool ActivateMinWarning { get { return _bActivateMinWarning; } set { _bActivateMinWarning = value; } }
        public bool bActivateMaxWarning { get { return _bActivateMaxWarning; } set { _bActivateMaxWarning = value; } }
        public bool ActivateMaxWarning { get { return _bActivateMaxWarning; } set { _bActivateMaxWarning = value; } }
        /// <summary>
        /// Returns the stored settings object itself, so changes made through it change this
        /// variable's axis settings.
        /// </summary>
        public IAxisSettings YAxisSettings { get { return _yAxisSettings; } set { _yAxisSettings = value; } }
        /// <summary>
        /// The setter replaces the whole table and accepts null; the getter hands out the live
        /// table, not a copy.
        /// </summary>
        public Hashtable htPlotLib { get { return _htPlotLib; } set { _htPlotLib = value; } }

        /// <summary>The trace manager's handle and variable info and the read samples: online only.</summary>
        public int nHandle { get; set; }
        /// <summary>
        /// Starts as a new TraceMgrInfo, so a fresh variable never has null info unless it is set
        /// to null. Like the handle and the buffers, it has no storage attributes and is not
        /// persisted.
        /// </summary>
        public ITraceMgrInfo tmiVariableInfo { get; set; } = new TraceMgrInfo();
        public byte[] TraceBuffer { get; set; }
        public uint DwOffsetTime { get; set; }

        public bool bVisible { get { return _bVisible; } set { _bVisible = value; } }
        public bool Enabled { get { return _bEnabled; } set { _bEnabled = value; } }

        /// <summary>
        /// Gives the same answer as Enabled; both read _bEnabled.
        /// </summary>
        public bool IsEnabled()
        {
            return _bEnabled;
        }

        /// <summary>The samples the device trace manager read last: their time stamps and values.</summary>
        public IList<ulong> TimeStampBuffer { get { return _timeStamps; } }
        /// <summary>
        /// Exposes the same live value list, typed only as object, so readers must cast it to reach
        /// the entries; nothing here copies it.
        /// </summary>
        public object ValueBuffer { get { return _values; } }
    }
}
