using System.ComponentModel;
using System.Xml.Serialization;

namespace PELTELOR.ElreVia.DeviceEditorSercos3.SCI
{
	/// <summary>
	/// Action on a parameter when the configuration is written: write, execute a procedure
	/// command or read and compare.
	/// </summary>
	public enum actionType { WR, EXEC, RDCMP }

	public enum topologyType { line, ring }

	/// <summary>
	/// Root element of the Sercos III configuration file: the tool that wrote it and the master.
	/// </summary>
	[System.SerializableAttribute()]
	[XmlRoot("SIIIcfg", IsNullable=false)]
	public class SIIICfg
	{
		private engTool _engTool;

		[XmlElement("engTool", IsNullable=false)]
		public engTool engTool
		{
			get { if (_engTool == null) _engTool = new engTool(); return _engTool; }
			set { _engTool = value; }
		}

		[XmlElement("master", IsNullable=false)]
		public masterType master { get; set; }

		[XmlElement("SIIIcfg_Version", IsNullable=false)]
		public SIIIcfg_VersionType SIIIcfg_Version { get; set; }
	}

	/// <summary>
	/// Version of the configuration file format.
	/// </summary>
	[System.SerializableAttribute()]
	public class SIIIcfg_VersionType
	{
		public SIIIcfg_VersionType()
		{
			MajorRevision = 1;
		}

		[XmlAttribute]
		public int MajorRevision { get; set; }

		[XmlAttribute]
		public int MinorRevision { get; set; }
	}

	/// <summary>
	/// A text with its language id.
	/// </summary>
	[System.SerializableAttribute()]
	public class stringLcId
	{
		[XmlAttribute("lcid")]
		public string lcid { get; set; }

		[XmlText]
		public string Value { get; set; }

		public void MakeSchemaCompliant()
		{
		}
	}

	/// <summary>
	/// A process data variable: name, type, where it lies in the connection and at the slave.
	/// </summary>
	[System.SerializableAttribute()]
	public class variableType
	{
		private connectionMapping _connectionMapping;
		private physicalMapping _physicalMapping;
		private variableTypecustom _custom;

		[XmlElement("name", IsNullable=false)]
		public string name { get; set; }

		[XmlElement("dataType", IsNullable=false)]
		public string dataType { get; set; }

		[XmlElement("comment", IsNullable=false)]
		public string comment { get; set; }

		[XmlElement("connectionMapping", IsNullable=false)]
		public connectionMapping connectionMapping
		{
			get { if (_connectionMapping == null) _connectionMapping = new connectionMapping(); return _connectionMapping; }
			set { _connectionMapping = value; }
		}

		[XmlElement("physicalMapping", IsNullable=false)]
		public physicalMapping physicalMapping
		{
			get { if (_physicalMapping == null) _physicalMapping = new physicalMapping(); return _physicalMapping; }
			set { _physicalMapping = value; }
		}

		[XmlElement("custom", IsNullable=false)]
		public variableTypecustom custom
		{
			get { if (_custom == null) _custom = new variableTypecustom(); return _custom; }
			set { _custom = value; }
		}
	}

	/// <summary>
	/// Where a variable lies at the slave: its address and IDN, for I/O profiles the channel.
	/// </summary>
	[System.SerializableAttribute()]
	public class physicalMapping
	{
		private physicalMappingFSP_IO _fspIO;

		[XmlElement("SERCOSaddress", IsNullable=false)]
		public string SERCOSaddress { get; set; }

		[XmlElement("IDN", IsNullable=false)]
		public string IDN { get; set; }

		[XmlElement("FSP_IO", IsNullable=false)]
		public physicalMappingFSP_IO FSP_IO
		{
			get { return _fspIO ?? (_fspIO = new physicalMappingFSP_IO()); }
			set { _fspIO = value; }
		}
	}

	[System.SerializableAttribute()]
	public class physicalMappingFSP_IO
	{
		[XmlElement("moduleNumber")]
		public uint moduleNumber { get; set; }

		[XmlElement("channel")]
		public uint channel { get; set; }

		[XmlElement("isDiag")]
		public bool isDiag { get; set; }
	}

	/// <summary>
	/// A connection: its number, telegram, producer and consumers.
	/// </summary>
	[System.SerializableAttribute()]
	public class connection
	{
		private producer _producer;
		private consumerCollection _consumerCollection;

		[XmlElement("connectionNumber")]
		public uint connectionNumber { get; set; }

		[XmlElement("telegramType", IsNullable=false)]
		public parameterType telegramType { get; set; }

		[XmlElement("actualDataLength")]
		public uint actualDataLength { get; set; }

		[XmlElement("producer", IsNullable=false)]
		public producer producer
		{
			get { if (_producer == null) _producer = new producer(); return _producer; }
			set { _producer = value; }
		}

		[XmlElement("consumer", typeof(consumer), IsNullable=false)]
		public consumerCollection consumerCollection
		{
			get { if (_consumerCollection == null) _consumerCollection = new consumerCollection(); return _consumerCollection; }
			set { _consumerCollection = value; }
		}
	}

	/// <summary>
	/// Process image of the master: inputs and outputs.
	/// </summary>
	[System.SerializableAttribute()]
	public class processMapping
	{
		private processMappingData _inputs;
		private processMappingData _outputs;

		[XmlElement("inputs", IsNullable=false)]
		public processMappingData inputs
		{
			get { if (_inputs == null) _inputs = new processMappingData(); return _inputs; }
			set { _inputs = value; }
		}

		[XmlElement("outputs", IsNullable=false)]
		public processMappingData outputs
		{
			get { if (_outputs == null) _outputs = new processMappingData(); return _outputs; }
			set { _outputs = value; }
		}
	}

	[System.SerializableAttribute()]
	public class processMappingData
	{
		private variableTypeCollection _variableCollection;

		[XmlElement("byteSize")]
		public int byteSize { get; set; }

		[XmlElement("variable", typeof(variableType), IsNullable=false)]
		public variableTypeCollection variableCollection
		{
			get { if (_variableCollection == null) _variableCollection = new variableTypeCollection(); return _variableCollection; }
			set { _variableCollection = value; }
		}
	}

	/// <summary>
	/// A function specific profile type with its version.
	/// </summary>
	[System.SerializableAttribute()]
	public class FSPTypeVersion
	{
		[XmlElement("ProfileID")]
		public byte ProfileID { get; set; }

		[XmlElement("version")]
		public uint version { get; set; }

		public void MakeSchemaCompliant()
		{
		}
	}

	/// <summary>
	/// A communication profile class (SCP) with its version.
	/// </summary>
	[System.SerializableAttribute()]
	public class SCPclassification
	{
		[XmlElement("ProfileID")]
		public byte ProfileID { get; set; }

		[XmlElement("version")]
		public uint version { get; set; }

		public void MakeSchemaCompliant()
		{
		}
	}

	/// <summary>
	/// A list of IDNs written as their text form.
	/// </summary>
	[System.SerializableAttribute()]
	public class idnListType
	{
		private idnCollection _idnCollection;

		[XmlElement("idn", typeof(string), IsNullable=false)]
		public idnCollection idnCollection
		{
			get { if (_idnCollection == null) _idnCollection = new idnCollection(); return _idnCollection; }
			set { _idnCollection = value; }
		}

		[XmlIgnore]
		public int Count
		{
			get { return idnCollection.Count; }
		}

		public System.Collections.IEnumerator GetEnumerator()
		{
			return idnCollection.GetEnumerator();
		}

		public void MakeSchemaCompliant()
		{
		}
	}

	[System.SerializableAttribute()]
	public class idnList : idnListType
	{
	}

	[System.SerializableAttribute()]
	public class consumeridnList : idnListType
	{
	}

	/// <summary>
	/// Further parameters of a slave written in the configuration.
	/// </summary>
	[System.SerializableAttribute()]
	public class genericParameters
	{
		private parameterTypeCollection _parameterCollection;

		[XmlElement("parameter", typeof(parameterType), IsNullable=false)]
		public parameterTypeCollection parameterCollection
		{
			get { if (_parameterCollection == null) _parameterCollection = new parameterTypeCollection(); return _parameterCollection; }
			set { _parameterCollection = value; }
		}

		public void MakeSchemaCompliant()
		{
		}
	}
}
