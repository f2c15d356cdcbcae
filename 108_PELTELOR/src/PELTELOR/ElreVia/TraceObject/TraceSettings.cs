/*
 * Persisted user options for a trace: auto-save and its file name, refresh duration, buffer size
 * per variable, ordering, and whether the runtime buffer size is overridden. Each member carries a
 * serialization name and a storage version. Every member starts at the field default below, except
 * that the second constructor sets the override flag.
 */
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.TraceObject
{
    [TypeGuid("{8AAAEE37-D2E1-4e99-B58F-ACD4F8BF698F}")]
    [StorageVersion("3.3.0.0")]
    public class TraceSettings : GenericObject2, ITraceSettings2
    {
        /// <summary>
        /// Keeps the field defaults, including true for the override flag.
        /// </summary>
        public TraceSettings()
        {
        }
        public TraceSettings(bool bOverrideRTSBufferSize)
        {
            _bOverrideRTSBufferSize = bOverrideRTSBufferSize;
        }

		#region ITraceSettings2 Members

        bool _bAutoSave;
        [DefaultSerializationAttribute("AutoSave")]
		[StorageVersion("3.3.0.0")]
		[DefaultDuplication(DuplicationMethod.ByCopy)]
        public bool bAutoSave
        {
            get { return _bAutoSave; }
            set { _bAutoSave = value; }
        }

        string _stAutoSaveFileName;
        [DefaultSerializationAttribute("AutoSaveFileName")]
		[StorageVersion("3.3.0.0")]
		[DefaultDuplication(DuplicationMethod.ByCopy)]
        public string stAutoSaveFileName
        {
            get { return _stAutoSaveFileName; }
            set { _stAutoSaveFileName = value; }
        }

        /// <summary>
        /// Defaults of 500 here and 10001 below apply to new objects; the setters accept any value
        /// without range checks.
        /// </summary>
        int _nRefreshDuration = 500;
        [DefaultSerializationAttribute("RefreshDuration")]
		[StorageVersion("3.3.0.0")]
		[DefaultDuplication(DuplicationMethod.ByCopy)]
        public int nRefreshDuration
        {
            get { return _nRefreshDuration; }
            set { _nRefreshDuration = value; }
        }

        uint _uiBufferPerVariable = 10001;
        [DefaultSerializationAttribute("BufferPerVariable")]
		[StorageVersion("3.3.0.0")]
		[DefaultDuplication(DuplicationMethod.ByCopy)]
        public uint uiBufferPerVariable
        {
            get { return _uiBufferPerVariable; }
            set { _uiBufferPerVariable = value; }
        }

        bool _bHorizontalOrder = true;
        [DefaultSerializationAttribute("HorizontalOrder")]
		[StorageVersion("3.3.0.0")]
		[DefaultDuplication(DuplicationMethod.ByCopy)]
        public bool bHorizontalOrder
        {
            get { return _bHorizontalOrder; }
            set { _bHorizontalOrder = value; }
        }

    	/// <summary>
    	/// Carries a later storage version than the other members and a storage default of true
    	/// that agrees with the initializer. Unlike the others, it is marked for duplication by
    	/// reference.
    	/// </summary>
    	bool _bOverrideRTSBufferSize = true;
    	[DefaultSerializationAttribute("OverrideRTSBufferSize")]
		[StorageVersion("3.4.2.0")]
		[StorageDefaultValue(true)]
		[DefaultDuplication(DuplicationMethod.ByReference)]
		public bool bOverrideRTSBufferSize
    	{
			get { return _bOverrideRTSBufferSize; }
			set { _bOverrideRTSBufferSize = value;  }
    	}

		#endregion
    }

}
