namespace PELTELOR.ElreVia.DataSourceObject
{
	/// <summary>
	/// Informs about found properties with regard to monitoring etc.
	/// </summary>
	public class PropertyInformation
	{
		#region Member

		private int _iAreaCode;
		private int _iOffsetGetter;
		private int _iOffsetSetter;

		/// <summary>
		/// Decides which of the area and offset values carry meaning.
		/// </summary>
		private PropertyMonitoringState _monitoringType;

		#endregion

		#region Construction

		/// <summary>
		/// The shared instances pass -1 for area and offsets, which marks them as not applicable.
		/// </summary>
		public PropertyInformation(PropertyMonitoringState monitoringType, int iAreaCode, int iOffsetGetter, int iOffsetSetter)
		{
			_monitoringType = monitoringType;
			_iAreaCode = iAreaCode;
			_iOffsetGetter = iOffsetGetter;
			_iOffsetSetter = iOffsetSetter;
		}

		#endregion



		#region Public Static Functions

		/// <summary>
		/// Informations when no property was found.
		/// </summary>
		public static readonly PropertyInformation NoProperty				= new PropertyInformation(PropertyMonitoringState.NoProperty, -1, -1, -1);
		/// <summary>
		/// Property is monitored by variable.
		/// </summary>
		public static readonly PropertyInformation MonitoredByVar			= new PropertyInformation(PropertyMonitoringState.PropertyMonitoredByVar, -1, -1, -1);
		/// <summary>
		/// Property was found but is not monitored.
		/// </summary>
		public static readonly PropertyInformation NotMonitoredProperty = new PropertyInformation(PropertyMonitoringState.PropertyNotMonitored, -1, -1, -1);
		#endregion

		#region Properties

		/// <summary>
		/// true iff the property is monitored, either by call or by variable.
		/// </summary>
		public bool IsMonitoredProperty
		{
			get
			{
				// PropertyNotMonitored and NoProperty both yield false.
				return (_monitoringType == PropertyMonitoringState.PropertyMonitoredByCall 
					|| _monitoringType == PropertyMonitoringState.PropertyMonitoredByVar);
			}
		}

		public PropertyMonitoringState MonitoringType
		{
			get { return _monitoringType; }
		}

		/// <summary>
		/// -1 in every shared instance; a real area code comes only from the constructor.
		/// </summary>
		public int AreaCode
		{
			get { return _iAreaCode; }
		}

		/// <summary>
		/// -1 unless set by a caller, as in the shared instances.
		/// </summary>
		public int OffsetGetter
		{
			get { return _iOffsetGetter; }
		}

		public int OffsetSetter
		{
			get { return _iOffsetSetter; }
		}
		
		#endregion
	}
}
