/*
 * Declares the XmlSerializer classes for the device cache, one class per element. The root holds a
 * flat list of Devices elements, each with string tables, file tables, one Device, optional
 * Modules and two plugin version markers. Element and attribute names come from the field names
 * unless an Xml attribute fixes them, so renaming an unattributed field changes the file format.
 * Arrays marked XmlElement are written as repeated elements with no wrapper, while XmlArray
 * members get a wrapper element around named items. The polymorphic members choose their element
 * name from the runtime type of each item.
 */
using System.Xml;
using System.Xml.Serialization;
using PELTELOR.ElreVia.DeviceObject;

namespace PELTELOR.ElreVia.DeviceRepository.DeviceCacheClass
{
	// The device cache file (devicecache.xml of a repository source), written with the
	// XmlSerializer. Each <Devices> element holds one device description cut down to what the
	// catalogue shows, in the element names of a device description, so that it is read back by
	// the device description reader.

	[XmlRoot("DeviceCache")]
	public class DeviceCacheDescription
	{
		/// <summary>
		/// Each device is written as a &lt;Devices&gt; child of &lt;DeviceCache&gt;; a null or
		/// empty array writes no device elements.
		/// </summary>
		[XmlElement("Devices")]
		public DeviceCacheDescriptionDevices[] Devices;
	}

	public class DeviceCacheDescriptionDevices
	{
		[XmlElement("Strings")]
		public DeviceCacheDescriptionDevicesStrings[] Strings;

		public DeviceCacheDescriptionDevicesFiles Files;

		public DeviceCacheDescriptionDevicesDevice Device;

		/// <summary>
		/// Written as &lt;Modules&gt; with one &lt;Module&gt; per entry.
		/// </summary>
		[XmlArray("Modules"), XmlArrayItem("Module")]
		public DeviceCacheDescriptionDevicesModule[] Modules;

		/// <summary>
		/// Each version marker is element text with a DevDescInvalid attribute.
		/// </summary>
		public DeviceCacheDescriptionDevicesImportPluginVersion ImportPluginVersion;

		public DeviceCacheDescriptionDevicesExternalConverterPluginVersion ExternalConverterPluginVersion;
	}

	public class DeviceCacheDescriptionDevicesImportPluginVersion
	{
		[XmlAttribute]
		public bool DevDescInvalid;

		[XmlText]
		public string Value;
	}

	public class DeviceCacheDescriptionDevicesExternalConverterPluginVersion
	{
		[XmlAttribute]
		public bool DevDescInvalid;

		[XmlText]
		public string Value;
	}

	public class DeviceCacheDescriptionDevicesDevice
	{
		/// <summary>
		/// hideInCatalogue is an attribute of &lt;Device&gt;, not a child element.
		/// </summary>
		[XmlAttribute]
		public bool hideInCatalogue;

		public DeviceCacheDescriptionDevicesDeviceDeviceIdentification DeviceIdentification;

		public DeviceCacheDescriptionDevicesDeviceDeviceInfo DeviceInfo;

		[XmlElement("Connector")]
		public DeviceCacheDescriptionDevicesDeviceConnector[] Connector;

		[XmlElement("LogicalDevice")]
		public DeviceCacheDescriptionDevicesDeviceLogicalDevice[] LogicalDevice;

		/// <summary>
		/// A mixed list in which each item is written as &lt;ChildObject&gt; or &lt;Attribute&gt;
		/// depending on its type, in list order; an item of any other type makes serialization
		/// fail.
		/// </summary>
		[XmlArray("Functional")]
		[XmlArrayItem("ChildObject", typeof(ChildObjectType))]
		[XmlArrayItem("Attribute", typeof(DeviceCacheDescriptionDevicesDeviceAttribute))]
		public object[] Functional;

		/// <summary>
		/// Written as &lt;CompatibleVersions&gt; with one &lt;Version&gt; text element per string.
		/// </summary>
		[XmlArray("CompatibleVersions"), XmlArrayItem("Version")]
		public string[] CompatibleVersions;

		public DeviceCacheDescriptionDevicesDeviceDependentDevice DependentDevice;
	}

	/// <summary>
	/// Type, Id and Version are child elements here, while DeviceRefTypeDeviceIdentification
	/// carries the same data as attributes.
	/// </summary>
	public class DeviceCacheDescriptionDevicesDeviceDeviceIdentification
	{
		public int Type;

		public string Id;

		public string Version;
	}

	public class DeviceCacheDescriptionDevicesDeviceDependentDevice
	{
		/// <summary>
		/// AutoInsertDependentDevices is an attribute; each listed device is a repeated
		/// &lt;DeviceIdentification&gt; child.
		/// </summary>
		[XmlAttribute]
		public bool AutoInsertDependentDevices;

		[XmlElement("DeviceIdentification")]
		public DeviceCacheDescriptionDevicesDeviceDependentDeviceDeviceIdentification[] DeviceIdentification;
	}

	public class DeviceCacheDescriptionDevicesDeviceDependentDeviceDeviceIdentification
	{
		public int Type;

		public string Id;

		public string Version;
	}

	/// <summary>
	/// Both fields are written as child elements of &lt;ChildObject&gt;.
	/// </summary>
	public class ChildObjectType
	{
		public string ObjectGuid;

		public string ObjectName;
	}

	public class DeviceCacheDescriptionDevicesDeviceAttribute
	{
		[XmlAttribute]
		public string name;

		[XmlText]
		public string Value;
	}

	/// <summary>
	/// A module carries the same catalogue fields as a device, with a ModuleId element in place of
	/// a device identification.
	/// </summary>
	public class DeviceCacheDescriptionDevicesModule
	{
		[XmlAttribute]
		public bool hideInCatalogue;

		public string ModuleId;

		public DeviceCacheDescriptionDevicesDeviceDeviceInfo DeviceInfo;

		[XmlElement("Connector")]
		public DeviceCacheDescriptionDevicesDeviceConnector[] Connector;

		[XmlElement("LogicalDevice")]
		public DeviceCacheDescriptionDevicesDeviceLogicalDevice[] LogicalDevice;
	}

	public class DeviceCacheDescriptionDevicesDeviceLogicalDevice
	{
		[XmlElement("MatchingLogicalDevice")]
		public DeviceCacheDescriptionDevicesDeviceLogicalDeviceMatchingLogicalDevice[] MatchingLogicalDevice;
	}

	/// <summary>
	/// A string item is written as &lt;ModuleId&gt; and a DeviceRefTypeDeviceIdentification as
	/// &lt;DeviceIdentification&gt;; on reading, the element name picks the type.
	/// </summary>
	public class DeviceCacheDescriptionDevicesDeviceLogicalDeviceMatchingLogicalDevice
	{
		/// <summary>A ModuleId (string) or a DeviceIdentification.</summary>
		[XmlElement("ModuleId", typeof(string))]
		[XmlElement("DeviceIdentification", typeof(DeviceRefTypeDeviceIdentification))]
		public object Item;
	}

	/// <summary>
	/// The attribute form of a device reference, which LogicalDevice.ReadIdentification also
	/// recognises by its deviceType attribute.
	/// </summary>
	public class DeviceRefTypeDeviceIdentification
	{
		[XmlAttribute]
		public int deviceType;

		[XmlAttribute]
		public string deviceId;

		[XmlAttribute]
		public string version;
	}

	public class DeviceCacheDescriptionDevicesDeviceConnector
	{
		[XmlAttribute]
		public int moduleType;

		/// <summary>
		/// role itself is not serialized; RoleText carries it to and from the file.
		/// </summary>
		[XmlIgnore]
		public ConnectorRole role;

		/// <summary>"child" for a child connector, else "parent", as in a device description.</summary>
		[XmlAttribute("role")]
		public string RoleText
		{
			// Any role other than Child is written as "parent". On reading, anything other than
			// exactly "child" becomes Parent, so "Child" gives Parent.
			get { return role == ConnectorRole.Child ? "child" : "parent"; }
			set { role = value == "child" ? ConnectorRole.Child : ConnectorRole.Parent; }
		}

		[XmlAttribute]
		public string @interface;

		[XmlAttribute]
		public int connectorId;

		[XmlAttribute]
		public int hostpath;

		[XmlAttribute]
		public bool @explicit;

		public StringRefType InterfaceName;

		[XmlElement("AdditionalInterface")]
		public ConnectorTypeAdditionalInterface[] AdditionalInterface;

		public DriverInfoType DriverInfo;
	}

	public class ConnectorTypeAdditionalInterface
	{
		[XmlAttribute]
		public string @interface;
	}

	public class DriverInfoType
	{
		[XmlAttribute]
		public bool needsBusCycle;
	}

	public class StringRefType
	{
		[XmlAttribute]
		public string name;

		[XmlText]
		public string Value;
	}

	public class FileRefType
	{
		[XmlAttribute]
		public string name;

		[XmlText]
		public string Value;
	}

	public class DeviceCacheDescriptionDevicesDeviceDeviceInfo
	{
		public StringRefType Name;

		public StringRefType Description;

		public StringRefType Vendor;

		public string OrderNumber;

		public FileRefType Icon;

		public FileRefType Image;

		public DeviceCacheDescriptionDevicesDeviceDeviceInfoDefaultInstanceName DefaultInstanceName;

		/// <summary>
		/// Repeated &lt;Category&gt; elements, each holding an integer.
		/// </summary>
		[XmlElement("Category")]
		public int[] Category;

		[XmlElement("Family")]
		public string[] Family;

		[XmlElement("HideCategory")]
		public string[] HideCategory;

		public CustomType Custom;

		[XmlArray("AdditionalFiles"), XmlArrayItem("File")]
		public DeviceCacheDescriptionDevicesDeviceDeviceInfoFile[] AdditionalFiles;

		public DeviceCacheDescriptionDevicesDeviceDeviceInfoSubCategory SubCategory;
	}

	public class DeviceCacheDescriptionDevicesDeviceDeviceInfoDefaultInstanceName
	{
		[XmlAttribute]
		public string name;

		[XmlAttribute]
		public bool fixName;

		[XmlText]
		public string Value;
	}

	public class DeviceCacheDescriptionDevicesDeviceDeviceInfoSubCategory
	{
		[XmlAttribute]
		public string TypeCategory;

		[XmlAttribute]
		public string name;

		[XmlText]
		public string Value;
	}

	public class DeviceCacheDescriptionDevicesDeviceDeviceInfoFile
	{
		[XmlAttribute]
		public string key;

		[XmlAttribute]
		public string name;

		[XmlText]
		public string Value;
	}

	public class CustomType
	{
		/// <summary>
		/// Any elements inside &lt;Custom&gt; are kept as raw XmlElements, so content with unknown
		/// names survives a read and write.
		/// </summary>
		[XmlAnyElement]
		public XmlElement[] Any;
	}

	public class DeviceCacheDescriptionDevicesFiles
	{
		[XmlAttribute]
		public string @namespace;

		[XmlElement("Language")]
		public DeviceCacheDescriptionDevicesFilesLanguage[] Language;
	}

	public class DeviceCacheDescriptionDevicesFilesLanguage
	{
		[XmlAttribute]
		public string lang;

		[XmlElement("File")]
		public FileType[] File;
	}

	/// <summary>
	/// local is the only accepted fileref value, so any other value in the file makes
	/// deserialization fail.
	/// </summary>
	public enum FileTypeFileref
	{
		local
	}

	public class FileType
	{
		[XmlAttribute]
		public string identifier;

		[XmlAttribute]
		public FileTypeFileref fileref;

		/// <summary>The file name in the device's folder.</summary>
		[XmlElement("LocalFile")]
		public string Item;
	}

	public class DeviceCacheDescriptionDevicesStrings
	{
		[XmlAttribute]
		public string @namespace;

		[XmlElement("Language")]
		public DeviceCacheDescriptionDevicesStringsLanguage[] Language;
	}

	public class DeviceCacheDescriptionDevicesStringsLanguage
	{
		[XmlAttribute]
		public string lang;

		[XmlElement("String")]
		public DeviceCacheDescriptionDevicesStringsLanguageString[] String;
	}

	/// <summary>
	/// A string table entry: the identifier attribute names it and the element text is the string.
	/// </summary>
	public class DeviceCacheDescriptionDevicesStringsLanguageString
	{
		[XmlAttribute]
		public string identifier;

		[XmlText]
		public string Value;
	}
}
