using System.Collections.Generic;
using System.Xml.Serialization;

namespace PELTELOR.ElreVia.DeviceEditorSercos3
{
	/// <summary>
	/// Parameter Data for Input/Output-Mapping
	/// </summary>
	public class MappingParameter
	{
		/// <summary>
		/// Both ranges exist from construction, so a mapping without inputs or outputs elements
		/// reads as a range of 0 to 0 rather than null.
		/// </summary>
		private IdRange _inputRange=new IdRange();
		private IdRange _outputRange=new IdRange();

		/// <summary>
		/// Range of Watchlist-Ids for the Inputs
		/// </summary>
		[XmlElement(ElementName="inputs")]
		public IdRange Inputs
		{
			get {return _inputRange;}
			set {_inputRange=value;}
		}
		/// <summary>
		/// Range of Watchlist-Ids for the Outputs
		/// </summary>
		[XmlElement(ElementName="outputs")]
		public IdRange Outputs
		{
			get {return _outputRange;}
			set {_outputRange=value;}
		}
	}
	/// <summary>
	/// In- or output mapping
	/// </summary>
	public class IdRange
	{
		#region Fields
		/// <summary>
		/// Absent start_id or end_id attributes leave 0.
		/// </summary>
		private long _startId;
		private long _endID;
		#endregion
		/// <summary>
		/// Startid of the mapping range
		/// </summary>
		[XmlAttribute("start_id")]
		public long StartID
		{
			get {return _startId;}
			set {_startId=value;}
		}
		/// <summary>
		/// Endid of the mapping range
		/// </summary>
		[XmlAttribute("end_id")]
		public long EndID
		{
			get {return _endID;}
			set {_endID=value;}
		}
	}
	/// <summary>
	/// A Sercos I/O station
	/// </summary>
	public class Component
	{
		private string _path;
		/// <summary>
		/// Created up front so a station with no param_section elements yields an empty list.
		/// </summary>
		private List<Section> _sections = new List<Section>();

		/// <summary>
		/// Drive-path in project
		/// </summary>
		[XmlAttribute("path")]
		public string Path
		{
			get {return _path;}
			set {_path=value;}
		}

		/// <summary>
		/// List of Parameter-Sections
		/// </summary>
		[XmlElement(ElementName="param_section")]
		public List<Section> Sections
		{
			get {return _sections;}
			set {_sections=value;}
		}
	}

	/// <summary>
	/// One parameter section of a component: bit offset and bit length
	/// </summary>
	public class Section
	{
		private uint _offset;
		private uint _length;

		[XmlAttribute("bit_offset")]
		public uint Offset
		{
			get {return _offset;}
			set {_offset=value;}
		}

		[XmlAttribute("bit_length")]
		public uint Length
		{
			get {return _length;}
			set {_length=value;}
		}
	}

	/// <summary>
	/// Parameter of the safety configuration: its id and the components it is made of
	/// </summary>
	public class SafetyConfigParameter
	{
		private int _paramID;
		private List<Component> _components = new List<Component>();

		[XmlAttribute("paramID")]
		public int ParamID
		{
			get {return _paramID;}
			set {_paramID=value;}
		}

		[XmlElement(ElementName="component")]
		public List<Component> Components
		{
			get {return _components;}
			set {_components=value;}
		}
	}

	/// <summary>
	/// Root element safety_config of the safety configuration kept in the device description
	/// </summary>
	[XmlType(AnonymousType=true)]
	[XmlRoot("safety_config", Namespace="", IsNullable=false)]
	public class SafetyConfig
	{
		private int _connectorID;
		private MappingParameter _mappingParameter;
		private List<SafetyConfigParameter> _protocolParameters;
		private List<SafetyConfigParameter> _deviceParameters;

		[XmlAttribute("connectorID")]
		public int ConnectorID
		{
			get {return _connectorID;}
			set {_connectorID=value;}
		}

		[XmlElement(ElementName="mapping_parameter_ids")]
		public MappingParameter MappingParameter
		{
			get {return _mappingParameter;}
			set {_mappingParameter=value;}
		}

		public void AddProtocolParameter(SafetyConfigParameter param)
		{
			if (_protocolParameters == null)
				_protocolParameters = new List<SafetyConfigParameter>();
			_protocolParameters.Add(param);
		}

		[XmlArray("protocol_parameters")]
		[XmlArrayItem("safety_config_parameter", IsNullable=false)]
		public List<SafetyConfigParameter> ProtocolParameters
		{
			get {return _protocolParameters;}
		}

		public void AddDeviceParameter(SafetyConfigParameter param)
		{
			if (_deviceParameters == null)
				_deviceParameters = new List<SafetyConfigParameter>();
			_deviceParameters.Add(param);
		}

		[XmlArray("device_parameters")]
		[XmlArrayItem("safety_config_parameter", IsNullable=false)]
		public List<SafetyConfigParameter> DeviceParameters
		{
			get {return _deviceParameters;}
		}
	}

	/// <summary>
	/// Custom type node that writes a serializable object as its XML
	/// </summary>
	public class ObjectNode : System.Xml.XmlElement
	{
		private object _serializableObject;

		public ObjectNode(object serializableObject) : base(string.Empty, "xml", string.Empty, new System.Xml.XmlDocument())
		{
			_serializableObject = serializableObject;
		}

		public override void WriteTo(System.Xml.XmlWriter w)
		{
			new XmlSerializer(_serializableObject.GetType()).Serialize(w, _serializableObject);
		}

		public override System.Xml.XmlNode CloneNode(bool deep)
		{
			return new ObjectNode(_serializableObject);
		}
	}
}
