/*
 * Maps a configuration XML document onto objects through XmlSerializer. Each public
 * double-underscore field carries the XML mapping, and a same-named property marked XmlIgnore is
 * the accessor the code uses. Optional value elements are paired with a bool field whose name ends
 * in Specified: XmlSerializer writes the element only when that flag is true and sets the flag
 * when the element is read, and the property setters raise it. Object-valued properties create an
 * empty child on first read, so merely reading one makes that element appear on the next
 * serialization. The config root holds an IP block, a topology-check block, data sizes, flags and
 * a custom block for arbitrary XML.
 */
using System.ComponentModel;
using System.Xml.Serialization;

namespace PELTELOR.ElreVia.DeviceEditorSercos3.SCI
{
	#region declarations
	[System.Xml.Serialization.XmlTypeAttribute(TypeName="config")]
	[System.SerializableAttribute()]
	public class config
	{
		/// <summary>
		/// Because IsNullable is false, a null field is left out of the output rather than written
		/// as nil; once the ipConfig getter has filled it in, the element is always emitted.
		/// </summary>
		[XmlElement(Type=typeof(ipConfig), ElementName="ipConfig", IsNullable=false, Form=System.Xml.Schema.XmlSchemaForm.Qualified)]
		[EditorBrowsable(EditorBrowsableState.Advanced)]
		public ipConfig __ipConfig;

		[XmlElement(Type=typeof(topologyCheck), ElementName="topologyCheck", IsNullable=false, Form=System.Xml.Schema.XmlSchemaForm.Qualified)]
		[EditorBrowsable(EditorBrowsableState.Advanced)]
		public topologyCheck __topologyCheck;

		/// <summary>
		/// Written only while __timingMethodSpecified is true; because the constructor assigns
		/// through the property, a fresh config writes 1 here.
		/// </summary>
		[XmlElement(ElementName="timingMethod", DataType="unsignedByte", IsNullable=false, Form=System.Xml.Schema.XmlSchemaForm.Qualified)]
		[EditorBrowsable(EditorBrowsableState.Advanced)]
		public byte __timingMethod;

		[XmlIgnoreAttribute()]
		[EditorBrowsable(EditorBrowsableState.Advanced)]
		public bool __timingMethodSpecified;

		/// <summary>
		/// No constructor default, so __outProcessDataSizeSpecified stays false and the element is
		/// omitted until a value is assigned through the property or read from XML.
		/// </summary>
		[XmlElement(ElementName="outProcessDataSize", DataType="unsignedInt", IsNullable=false, Form=System.Xml.Schema.XmlSchemaForm.Qualified)]
		[EditorBrowsable(EditorBrowsableState.Advanced)]
		public uint __outProcessDataSize;

		[XmlIgnoreAttribute()]
		[EditorBrowsable(EditorBrowsableState.Advanced)]
		public bool __outProcessDataSizeSpecified;

		/// <summary>
		/// Same rule as outProcessDataSize: omitted from output until set through the property or
		/// read in.
		/// </summary>
		[XmlElement(ElementName="inProcessDataSize", DataType="unsignedInt", IsNullable=false, Form=System.Xml.Schema.XmlSchemaForm.Qualified)]
		[EditorBrowsable(EditorBrowsableState.Advanced)]
		public uint __inProcessDataSize;

		[XmlIgnoreAttribute()]
		[EditorBrowsable(EditorBrowsableState.Advanced)]
		public bool __inProcessDataSizeSpecified;

		/// <summary>
		/// Although false is the field default, the constructor sets it through the property, so a
		/// new config still writes hotplugEnable as false instead of omitting it.
		/// </summary>
		[XmlElement(ElementName="hotplugEnable", DataType="boolean", IsNullable=false, Form=System.Xml.Schema.XmlSchemaForm.Qualified)]
		[EditorBrowsable(EditorBrowsableState.Advanced)]
		public bool __hotplugEnable;

		[XmlIgnoreAttribute()]
		[EditorBrowsable(EditorBrowsableState.Advanced)]
		public bool __hotplugEnableSpecified;

		[XmlElement(Type=typeof(custom), ElementName="custom", IsNullable=false, Form=System.Xml.Schema.XmlSchemaForm.Qualified)]
		[EditorBrowsable(EditorBrowsableState.Advanced)]
		public custom __custom;

	    /// <summary>
	    /// The getter has a side effect: the first read of a null field stores a new ipConfig,
	    /// which is then serialized as an element.
	    /// </summary>
	    [XmlIgnore]
		public ipConfig ipConfig
		{
			get
			{
				if (__ipConfig == null)
				{
					__ipConfig = new ipConfig();
				}
				return __ipConfig;
			}
			set 
			{
				__ipConfig = value; 
			}
		}
	    [XmlIgnore]
		public topologyCheck topologyCheck
		{
			get
			{
				if (__topologyCheck == null)
				{
					__topologyCheck = new topologyCheck();
				}
				return __topologyCheck;
			}
			set 
			{
				__topologyCheck = value; 
			}
		}
	    [XmlIgnore]
		public byte timingMethod
		{
			get { return __timingMethod; }
			// Setting through the property is what marks the element for output; writing
			// __timingMethod directly leaves the flag unchanged.
			set
			{
				__timingMethod = value; 
				__timingMethodSpecified = true;
			}
		}
	    [XmlIgnore]
		public uint outProcessDataSize
		{
			get { return __outProcessDataSize; }
			set
			{
				__outProcessDataSize = value; 
				__outProcessDataSizeSpecified = true;
			}
		}
	    [XmlIgnore]
		public uint inProcessDataSize
		{
			get { return __inProcessDataSize; }
			set
			{
				__inProcessDataSize = value; 
				__inProcessDataSizeSpecified = true;
			}
		}
	    [XmlIgnore]
		public bool hotplugEnable
		{
			get { return __hotplugEnable; }
			set
			{
				__hotplugEnable = value; 
				__hotplugEnableSpecified = true;
			}
		}
	    [XmlIgnore]
		public custom custom
		{
			get
			{
				if (__custom == null)
				{
					__custom = new custom();
				}
				return __custom;
			}
			set 
			{
				__custom = value; 
			}
		}

		/// <summary>
		/// Assigning through the properties instead of the fields raises both Specified flags. For
		/// example, serializing new config() yields timingMethod 1 and hotplugEnable false, and no
		/// size elements.
		/// </summary>
		public config()
		{
			timingMethod = 1;
			hotplugEnable = false;
		}

		/// <summary>
		/// Empty body; calling it leaves the object unchanged.
		/// </summary>
		public void MakeSchemaCompliant()
		{
		}
	}

	/// <summary>
	/// Base type holding the address and netmask as plain strings, with no format check here.
	/// </summary>
	[System.Xml.Serialization.XmlTypeAttribute(TypeName="ipConfigType")]
	[EditorBrowsable(EditorBrowsableState.Advanced)]
	[System.SerializableAttribute()]
	public class ipConfigType
	{
		[XmlElement(ElementName="ipAddress", DataType="string", IsNullable=false, Form=System.Xml.Schema.XmlSchemaForm.Qualified)]
		[EditorBrowsable(EditorBrowsableState.Advanced)]
		public string __ipAddress;

		[XmlElement(ElementName="netmask", DataType="string", IsNullable=false, Form=System.Xml.Schema.XmlSchemaForm.Qualified)]
		[EditorBrowsable(EditorBrowsableState.Advanced)]
		public string __netmask;

	    [XmlIgnore]
		public string ipAddress
		{
			get { return __ipAddress; }
			set
			{
				__ipAddress = value; 
			}
		}
	    [XmlIgnore]
		public string netmask
		{
			get { return __netmask; }
			set
			{
				__netmask = value; 
			}
		}

		/// <summary>
		/// Both strings start empty rather than null, so a new instance serializes both elements as
		/// empty instead of dropping them.
		/// </summary>
		public ipConfigType()
		{
			ipAddress = string.Empty;
			netmask = string.Empty;
		}

		public void MakeSchemaCompliant()
		{
		}
	}

	[System.Xml.Serialization.XmlTypeAttribute(TypeName="ipConfig")]
	[System.SerializableAttribute()]
	public class ipConfig : ipConfigType
	{
		public ipConfig()
		{
		}

		/// <summary>
		/// Declared with new rather than override, so which method runs depends on the static type
		/// of the reference; both paths currently do nothing.
		/// </summary>
		public new void MakeSchemaCompliant()
		{
			base.MakeSchemaCompliant();
		}
	}

	[System.Xml.Serialization.XmlTypeAttribute(TypeName="topologyCheck")]
	[System.SerializableAttribute()]
	public class topologyCheck
	{
		[XmlElement(ElementName="topology", IsNullable=false, Form=System.Xml.Schema.XmlSchemaForm.Qualified)]
		[EditorBrowsable(EditorBrowsableState.Advanced)]
		public topologyType __topology;

		/// <summary>
		/// Starts true, so topology is written even when never assigned, carrying the field's
		/// default value.
		/// </summary>
		[XmlIgnoreAttribute()]
		[EditorBrowsable(EditorBrowsableState.Advanced)]
		public bool __topologySpecified = true;

		[XmlElement(ElementName="checkTopology", DataType="boolean", IsNullable=false, Form=System.Xml.Schema.XmlSchemaForm.Qualified)]
		[EditorBrowsable(EditorBrowsableState.Advanced)]
		public bool __checkTopology;

		/// <summary>
		/// Also starts true, so a fresh instance writes checkTopology as false.
		/// </summary>
		[XmlIgnoreAttribute()]
		[EditorBrowsable(EditorBrowsableState.Advanced)]
		public bool __checkTopologySpecified = true;

	    [XmlIgnore]
		public topologyType topology
		{
			get { return __topology; }
			set
			{
				__topology = value; 
				__topologySpecified = true;
			}
		}
	    [XmlIgnore]
		public bool checkTopology
		{
			get { return __checkTopology; }
			set
			{
				__checkTopology = value; 
				__checkTopologySpecified = true;
			}
		}

		public void MakeSchemaCompliant()
		{
		}
	}
	#endregion

	#region custom
	[System.Xml.Serialization.XmlTypeAttribute(TypeName="custom")]
	[System.SerializableAttribute()]
	public class custom
	{
		/// <summary>
		/// XmlAnyElement binds an element that no other member matches into this raw XmlElement,
		/// and writes it back as-is on serialization.
		/// </summary>
		[System.Xml.Serialization.XmlAnyElementAttribute()]
		public System.Xml.XmlElement Any;

		public void MakeSchemaCompliant()
		{
		}
	}
	#endregion
}
