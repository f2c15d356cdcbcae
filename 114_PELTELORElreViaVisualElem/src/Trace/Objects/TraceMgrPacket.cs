using System;
using System.Collections;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.TraceObject;

namespace PELTELOR.ElreVia.VisualElem.Trace.Objects
{
    /// <summary>
    /// contains one packet with its configuration parameters and objects
    /// </summary>
    [TypeGuid("{FEE3662D-4A4F-4476-A66F-BBAB4723D827}")]
    [StorageVersion("3.5.1.0")]
    public sealed class TraceMgrPacket :
        GenericObject2, ITraceMgrPacket4
    {
        #region TraceMgrPacket - Serializable Properties

        /// <summary>
        /// String fields start as String.Empty so that new packets never hand null to callers, but
        /// setters accept null.
        /// </summary>
        [DefaultSerialization("TriggerVariable")]
        [DefaultDuplication(DuplicationMethod.ByDeepCopy)]
        [StorageVersion("3.5.1.0")]
        private string _stTriggerVariable = String.Empty;
        [DefaultSerialization("TriggerEdge")]
        [DefaultDuplication(DuplicationMethod.ByValue)]
        [StorageVersion("3.5.1.0")]
        private TriggerEdge _teTriggerEdge = TriggerEdge.None;
        [DefaultSerialization("TriggerLevel")]
        [DefaultDuplication(DuplicationMethod.ByDeepCopy)]
        [StorageVersion("3.5.1.0")]
        private string _stTriggerLevel = String.Empty;
        [DefaultSerialization("PacketName")]
        [DefaultDuplication(DuplicationMethod.ByDeepCopy)]
        [StorageVersion("3.5.1.0")]
        private string _stPacketName = String.Empty;
        [DefaultSerialization("PacketFlags")]
        [DefaultDuplication(DuplicationMethod.ByDeepCopy)]
        [StorageVersion("3.5.1.0")]
        private PacketFlags _pfPacketFlags = PacketFlags.None;
        [DefaultSerialization("TaskName")]
        [DefaultDuplication(DuplicationMethod.ByDeepCopy)]
        [StorageVersion("3.5.1.0")]
        private string _stTaskName = String.Empty;
        /// <summary>
        /// Defaults are 100 buffer entries, recording every cycle and 51 samples after the trigger.
        /// </summary>
        [DefaultSerialization("BufferEntries")]
        [DefaultDuplication(DuplicationMethod.ByDeepCopy)]
        [StorageVersion("3.5.1.0")]
        private uint _uiBufferEntries = 100;
        [DefaultSerialization("EveryNCycles")]
        [DefaultDuplication(DuplicationMethod.ByDeepCopy)]
        [StorageVersion("3.5.1.0")]
        private uint _uiEveryNCycles = 1;
        [DefaultSerialization("Comment")]
        [DefaultDuplication(DuplicationMethod.ByDeepCopy)]
        [StorageVersion("3.5.1.0")]
        private string _stComment = String.Empty;
        [DefaultSerialization("Condition")]
        [DefaultDuplication(DuplicationMethod.ByDeepCopy)]
        [StorageVersion("3.5.1.0")]
        private string _stCondition = String.Empty;
        [DefaultSerialization("PostTriggerSamples")]
        [DefaultDuplication(DuplicationMethod.ByValue)]
        [StorageVersion("3.5.1.0")]
        private uint _uiPostTriggerSamples = 51;
        /// <summary>
        /// Null after the plain constructor; only CreateInstance fills it, so code using the plain
        /// constructor must set Appearance itself.
        /// </summary>
        [DefaultSerialization("Appearance")]
        [DefaultDuplication(DuplicationMethod.ByDeepCopy)]
        [StorageVersion("3.5.1.0")]        
        private IAppearanceSettings _appearanceSettings = null;
        [DefaultSerialization("TraceMgrVariables")]
        [DefaultDuplication(DuplicationMethod.ByDeepCopy)]
        [StorageVersion("3.5.1.0")]        
        private ArrayList _traceMgrVariables = new ArrayList();
        [DefaultSerialization("RefreshDuration")]
        [DefaultDuplication(DuplicationMethod.ByDeepCopy)]
        [StorageVersion("3.5.1.0")]
        private int _iRefreshDuration = 0;
        /// <summary>
        /// These two storage names end with a space; the keys must stay exactly as written or
        /// stored values are no longer found on load.
        /// </summary>
        [DefaultSerialization("OverrideRTSBufferSize ")]
        [DefaultDuplication(DuplicationMethod.ByDeepCopy)]
        [StorageVersion("3.5.1.0")]
        private bool _bOverrideRTSBufferSize = true;
        [DefaultSerialization("BufferPerVariable ")]
        [DefaultDuplication(DuplicationMethod.ByDeepCopy)]
        [StorageVersion("3.5.1.0")]
        private uint _uiBufferPerVariable = 101;	// 101 as recommended constant for future extensions
        [DefaultSerialization("AdditionalRuntimeBufferForNMilliseconds")]
        [DefaultDuplication(DuplicationMethod.ByDeepCopy)]
        [StorageVersion("3.5.4.0")]
        [StorageDefaultValue((uint)0)]
        private uint _uiAdditionalRuntimeBufferForNMilliseconds;
        #endregion


        /// <summary>
        /// plain ctor (used by object manager)
        /// </summary>
        public TraceMgrPacket():
            base()
        {}

        
        #region Properties of interface ITraceMgrPacket

        /// <summary>
        /// name of the trigger variable
        /// </summary>
        public string TriggerVariable
        {
            get { return _stTriggerVariable; }
            set { _stTriggerVariable = value; }
        }

        /// <summary>
        /// edge of the trigger variable that starts the trigger
        /// </summary>
        public TriggerEdge TriggerEdge
        {
            get { return _teTriggerEdge; }
            set { _teTriggerEdge = value; }
        }

        /// <summary>
        /// level of the trigger variable that starts the trigger
        /// </summary>
        public string TriggerLevel
        {
            get { return _stTriggerLevel; }
            set { _stTriggerLevel = value; }
        }

        /// <summary>
        /// number of samples after activated trigger condition
        /// </summary>
        public uint PostTriggerSamples
        {
            get { return _uiPostTriggerSamples; }
            set { _uiPostTriggerSamples = value; }
        }

        /// <summary>
        /// flags to configure packet behaviour
        /// </summary>
        public PacketFlags PacketFlags
        {
            get { return _pfPacketFlags; }
            set { _pfPacketFlags = value; }
        }

        /// <summary>
        /// name of the packet
        /// </summary>
        public string PacketName
        {
            get { return _stPacketName; }
            set { _stPacketName = value; }
        }

        /// <summary>
        /// comment of the packet
        /// </summary>
        public string Comment
        {
            get { return _stComment; }
            set { _stComment = value; }
        }

        /// <summary>
        /// in this boolean expression additional conditions can be specified
        /// </summary>
        public string Condition
        {
            get { return _stCondition; }
            set { _stCondition = value; }
        }

        /// <summary>
        /// name of the task to execute
        /// </summary>
        public string TaskName
        {
            get { return _stTaskName; }
            set { _stTaskName = value; }
        }

        /// <summary>
        /// "Memory"
        /// </summary>
        public uint BufferEntries
        {
            get { return _uiBufferEntries; }
            set { _uiBufferEntries = value; }
        }

        /// <summary>
        /// "Recordings"
        /// </summary>
        public uint EveryNCycles
        {
            get { return _uiEveryNCycles; }
            set { _uiEveryNCycles = value; }
        }

        /// <summary>
        /// appearance settings
        /// </summary>
        public IAppearanceSettings Appearance
        {
            get { return _appearanceSettings; }
            set { _appearanceSettings = value; }
        }

        /// <summary>
        /// the variables to trace
        /// </summary>
        public ITraceMgrVariable[] Variables
        {
            // Returns a new array each time; adding or removing variables must go through
            // AddVariable, RemoveVariable or the setter.
            get
            {
                ITraceMgrVariable[] ifTraceMgrVariables = new ITraceMgrVariable[_traceMgrVariables.Count];

                for (int i = 0; i < _traceMgrVariables.Count; ++i)
                {
                    ifTraceMgrVariables[i] = (ITraceMgrVariable)_traceMgrVariables[i];
                }

                return ifTraceMgrVariables;
            }
            set
            {
                // The list is cleared first, so setting null removes all variables.
                _traceMgrVariables.Clear();

                if (value != null)
                {
                    _traceMgrVariables.AddRange(value);
                }
            }
        }

        /// <summary>
        /// add a trace variable
        /// </summary>
        /// <param name="variable">the variable to add</param>
        public void AddVariable(ITraceMgrVariable variable)
        {
            // Adds without a check, so the same variable can be in the list twice.
            _traceMgrVariables.Add(variable);
        }

        /// <summary>
        /// remove a trace variable
        /// </summary>
        /// <param name="variable">the variable to remove</param>
        public void RemoveVariable(ITraceMgrVariable variable)
        {
            // Removes only the first matching entry and does nothing if the variable is not in the
            // list.
            _traceMgrVariables.Remove(variable);
        }

        /// <summary>
        /// 0, 5, 10, 15, 25, 50, 100, 250, 500 or 1000 milliseconds
        /// 0 means auto refresh (some ms after every packet recording)
        /// </summary>
        public int RefreshDuration
        {
            get { return _iRefreshDuration; }
            set { _iRefreshDuration = value; }
        }

        /// <summary>
        /// the RTS memory consumption can be overridden to enable a
        /// better selection of preferred trace packets entries on the target
        /// </summary>
        public bool OverrideRTSBufferSize
        {
            get { return _bOverrideRTSBufferSize; }
            set { _bOverrideRTSBufferSize = value; }
        }

        /// <summary>
        /// the RTS memory consumption per variable can be overriden  
        /// to optimize trace memory consumption on the target device ...  
        /// </summary>
        public uint BufferPerVariable
        {
            get { return _uiBufferPerVariable; }
            set { _uiBufferPerVariable = value; }
        }

        /// <summary>
        /// additional buffer runtime size for N milliseconds of trace recorded at full 
        /// speed {cycle time} ..default is 1000 milliseconds 
        /// </summary>
        public uint AdditionalRuntimeBufferForNMilliseconds
        {
            get { return _uiAdditionalRuntimeBufferForNMilliseconds; }
            set { _uiAdditionalRuntimeBufferForNMilliseconds = value; }
        }
        #endregion

        #region Other Methods

        /// <summary>
        /// create default instance
        /// </summary>
        public ITraceMgrPacket CreateDefaultInstance()
        {
            // Uses the same defaults as CreateInstance and does not copy anything from this
            // packet.
            return CreateInstance();
        }

        /// <summary>
        /// returns a copy (2) of the passed source
        /// </summary>
        public ITraceMgrPacket GetDeepCopy(ITraceMgrPacket source)
        {
        	// Starts from a default packet, so anything CopyTo does not copy keeps its default
        	// value.
        	TraceMgrPacket destination = CreateInstance();
        	TraceConfigDialogController.CopyTo(source, destination);
        	
        	return destination;
        }

        #endregion

        /// <summary>
        /// The only place where a packet gets the name "Trace", default appearance and a 1000 ms
        /// additional runtime buffer.
        /// </summary>
        internal static TraceMgrPacket CreateInstance()
        {
            // create settings        	          
            TraceMgrPacket packetSettings = new TraceMgrPacket();
            
            packetSettings.PacketName = "Trace";
            IAppearanceSettings appearance = AppearanceSettings.CreateDefault() as IAppearanceSettings;
            packetSettings.Appearance = appearance;
            packetSettings.AdditionalRuntimeBufferForNMilliseconds = 1000;
            
            return packetSettings;
        }
    }
}
