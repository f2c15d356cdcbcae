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
}
