/*
 * Maps a Sercos III device description XML (SDDML) onto classes for XmlSerializer. Properties
 * marked XmlAttribute read attributes, XmlText reads the element text, XmlElement on an array
 * reads repeated elements without a wrapper, and unmarked properties read child elements named
 * after the property. A property ending in Specified tells whether the optional value-type
 * attribute before it was present. Arrays with several XmlElement attributes hold mixed children
 * in document order, typed by element name. Absent elements leave properties null, and absent
 * value-type attributes keep their default.
 */
namespace PELTELOR.ElreVia.DeviceEditorSercos3.SDDML
{
    using System.Xml.Serialization;

    /// <summary>
    /// Root element of a Sercos III device description (SDDML).
    /// </summary>
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlRootAttribute("Device", IsNullable=false)]
    public class Device
    {
        /// <summary>
        /// The document element must be named Device. Its SDDML_Version and FileInfo children are
        /// single elements, while GlobalCondition and DeviceStructure may repeat.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute("SDDML_Version")]
        public SDDML_VersionType SDDML_Version { get; set; }

        [System.Xml.Serialization.XmlElementAttribute("FileInfo")]
        public DeviceFileInfo FileInfo { get; set; }

        /// <summary>
        /// No XmlElement attribute, so the child element is named DeviceInfo after the property.
        /// </summary>
        public DeviceInfoType DeviceInfo { get; set; }

        [System.Xml.Serialization.XmlElementAttribute("GlobalCondition")]
        public ConditionType[] GlobalCondition { get; set; }

        [System.Xml.Serialization.XmlElementAttribute("DeviceStructure")]
        public DeviceStructureType[] DeviceStructure { get; set; }
    }

    /// <summary>
    /// Version triple of the description, read from three integer attributes.
    /// </summary>
    [System.SerializableAttribute()]
    public class SDDML_VersionType
    {
        /// <summary>
        /// XmlSerializer calls this constructor before reading, so an attribute missing from the
        /// file keeps its default. For example, a version element with only MajorRevision 2 reads
        /// as 2, 2, 1.
        /// </summary>
        public SDDML_VersionType()
        {
            MajorRevision = 1;
            MinorRevision = 2;
            WorkRevision = 1;
        }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public int MajorRevision { get; set; }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public int MinorRevision { get; set; }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public int WorkRevision { get; set; }
    }

    /// <summary>
    /// Device names, texts, pictures and extra files, plus the Name attribute.
    /// </summary>
    [System.SerializableAttribute()]
    public class DeviceInfoType
    {
        /// <summary>
        /// Both arrays repeat directly under DeviceInfo; a kind that is absent leaves its array
        /// null.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute("UserName")]
        public DeviceInfoTypeUserName[] UserName { get; set; }

        [System.Xml.Serialization.XmlElementAttribute("UserText")]
        public DeviceInfoTypeUserText[] UserText { get; set; }

        public DeviceInfoTypePictures Pictures { get; set; }

        /// <summary>
        /// Each AdditionalFiles element holds one string; there is no wrapper element.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute("AdditionalFiles")]
        public string[] AdditionalFiles { get; set; }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string Name { get; set; }
    }

    /// <summary>
    /// Icon and Graphic are attribute strings typed anyURI in the schema; no file is opened here.
    /// </summary>
    [System.SerializableAttribute()]
    public class DeviceInfoTypePictures
    {
        [System.Xml.Serialization.XmlAttributeAttribute(DataType="anyURI")]
        public string Icon { get; set; }

        [System.Xml.Serialization.XmlAttributeAttribute(DataType="anyURI")]
        public string Graphic { get; set; }
    }

    [System.SerializableAttribute()]
    public class DeviceInfoTypeUserName
    {
        /// <summary>
        /// Qualified in the XML namespace, so this is the xml:lang attribute, not a plain lang
        /// attribute.
        /// </summary>
        [System.Xml.Serialization.XmlAttributeAttribute(Form=System.Xml.Schema.XmlSchemaForm.Qualified, Namespace="http://www.w3.org/XML/1998/namespace")]
        public string lang { get; set; }

        /// <summary>
        /// The element's own text is the name.
        /// </summary>
        [System.Xml.Serialization.XmlTextAttribute()]
        public string Value { get; set; }
    }

    /// <summary>
    /// Wraps one IDN element of type VendorRecommendationTypeIDN.
    /// </summary>
    [System.SerializableAttribute()]
    public class VendorRecommendationType
    {
        public VendorRecommendationTypeIDN IDN { get; set; }
    }

    [System.SerializableAttribute()]
    public class VendorRecommendationTypeIDN
    {
        /// <summary>
        /// BitDescription children become BitDescriptionType and BitSection children become
        /// BitSectionTypeBitSection, mixed in one array in document order.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute("BitDescription", typeof(BitDescriptionType))]
        [System.Xml.Serialization.XmlElementAttribute("BitSection", typeof(BitSectionTypeBitSection))]
        public object[] Items { get; set; }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string IDN { get; set; }

        /// <summary>
        /// Boolean attributes without a Specified partner read as false when absent and are always
        /// written.
        /// </summary>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public bool HastobeWritten { get; set; }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public bool Editable { get; set; }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public bool ProcedureCommand { get; set; }

        /// <summary>
        /// Repeated Condition child elements, unlike the single Condition attribute string of
        /// BitDescriptionTypePossibleValue.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute("Condition")]
        public ConditionType[] Condition { get; set; }

        /// <summary>
        /// Read only when present, and RecommendedMinimumPhaseSpecified then becomes true. This
        /// tells an explicit 0 from a missing attribute, and on writing the attribute is emitted
        /// only while that flag is true.
        /// </summary>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public int RecommendedMinimumPhase { get; set; }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool RecommendedMinimumPhaseSpecified { get; set; }
    }

    /// <summary>
    /// Flat variant of a recommendation: value descriptions instead of bit descriptions and
    /// sections, plus a Phase attribute.
    /// </summary>
    [System.SerializableAttribute()]
    public class VendorRecommendationTypeSimple
    {
        [System.Xml.Serialization.XmlElementAttribute("ValueDescription")]
        public BitDescriptionTypeSimple[] ValueDescription { get; set; }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string IDN { get; set; }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public bool HastobeWritten { get; set; }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public bool ProcedureCommand { get; set; }

        /// <summary>
        /// Has no Specified flag, so a missing Phase cannot be told from 0.
        /// </summary>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public int Phase { get; set; }
    }

    /// <summary>
    /// One named value placed by byte and bit offset; both offsets read as 0 when absent, and
    /// IsBigEndian reads as false.
    /// </summary>
    [System.SerializableAttribute()]
    public class BitDescriptionTypeSimple
    {
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string Name { get; set; }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string Value { get; set; }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public int ByteOffset { get; set; }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public int BitOffset { get; set; }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public SERCOSDataLength SERCOSDataLength { get; set; }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public SERCOSDataFormat SERCOSDataFormat { get; set; }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public bool IsBigEndian { get; set; }
    }

    /// <summary>
    /// One selectable value with its description; Condition here is a plain string attribute.
    /// </summary>
    [System.SerializableAttribute()]
    public class BitDescriptionTypePossibleValue
    {
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string Value { get; set; }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string Description { get; set; }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public SERCOSDataFormat SERCOSDataFormat { get; set; }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string Condition { get; set; }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public bool ValueEditable { get; set; }

        /// <summary>
        /// Meaningful only when DefaultSpecified is true, since an absent Default also reads as
        /// false.
        /// </summary>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public bool Default { get; set; }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool DefaultSpecified { get; set; }
    }

    /// <summary>
    /// A named bit section: bit descriptions and nested sections.
    /// </summary>
    [System.SerializableAttribute()]
    public class BitSectionType
    {
        /// <summary>
        /// Nested sections repeat directly as BitSection children.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute("BitSection")]
        public BitSectionTypeBitSection[] BitSection { get; set; }
    }

    /// <summary>
    /// Recursive: besides bit descriptions, a section may contain further sections of the same
    /// type, to any depth the file has.
    /// </summary>
    [System.SerializableAttribute()]
    public class BitSectionTypeBitSection
    {
        [System.Xml.Serialization.XmlElementAttribute("BitDescription", typeof(BitDescriptionType))]
        [System.Xml.Serialization.XmlElementAttribute("BitSection", typeof(BitSectionTypeBitSection))]
        public object[] Items { get; set; }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string Name { get; set; }
    }

    /// <summary>
    /// Same shape as BitSectionTypeBitSection but nests only its own type, so sections under
    /// ParameterDataType stay separate from those under vendor recommendations.
    /// </summary>
    [System.SerializableAttribute()]
    public class ParameterDataTypeBitSection
    {
        [System.Xml.Serialization.XmlElementAttribute("BitDescription", typeof(BitDescriptionType))]
        [System.Xml.Serialization.XmlElementAttribute("BitSection", typeof(ParameterDataTypeBitSection))]
        public object[] Items { get; set; }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string Name { get; set; }
    }

    /// <summary>
    /// A condition given entirely by four string attributes; none of them is parsed here.
    /// </summary>
    [System.SerializableAttribute()]
    public class ConditionType
    {
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string Name { get; set; }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string BitDescription { get; set; }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string Attribute { get; set; }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string AttributeValue { get; set; }
    }

    /// <summary>
    /// An integer in the element text, with the IDN as an attribute; text that is not an integer
    /// makes deserialization fail.
    /// </summary>
    [System.SerializableAttribute()]
    public class DataObjectQuantity
    {
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string IDN { get; set; }

        [System.Xml.Serialization.XmlTextAttribute()]
        public int Value { get; set; }
    }

    [System.SerializableAttribute()]
    public class DataObjectWidth
    {
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string IDN { get; set; }

        [System.Xml.Serialization.XmlTextAttribute()]
        public int Value { get; set; }
    }

    /// <summary>
    /// A unique name as element text, with a GlobalCondition attribute string.
    /// </summary>
    [System.SerializableAttribute()]
    public class DataObjectUniqueName
    {
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string GlobalCondition { get; set; }

        [System.Xml.Serialization.XmlTextAttribute()]
        public string Value { get; set; }
    }

    /// <summary>
    /// Quantity, Width and UniqueName are single child elements named after the properties;
    /// ChannelName repeats.
    /// </summary>
    [System.SerializableAttribute()]
    public class DataObjectMultiplicity
    {
        public DataObjectQuantity Quantity { get; set; }

        public DataObjectWidth Width { get; set; }

        [System.Xml.Serialization.XmlElementAttribute("ChannelName")]
        public string[] ChannelName { get; set; }

        public DataObjectUniqueName UniqueName { get; set; }
    }

    /// <summary>
    /// Process data out of an I/O function group.
    /// </summary>
    [System.SerializableAttribute()]
    public class IOFGTypePDOUT : DataObject
    {
    }

    /// <summary>
    /// Serialized by member name, so the text must match Digital, Analog, Mixed or Other exactly.
    /// </summary>
    public enum IOFGTypeIO_type
    {
        Digital,
        Analog,
        Mixed,
        Other
    }

    /// <summary>
    /// Adds the repeated PropritaryParameterSet elements to IOFGType; the element name must be
    /// spelled exactly as given.
    /// </summary>
    [System.SerializableAttribute()]
    public class FSPTypeIOModulIOFG : IOFGType
    {
        [System.Xml.Serialization.XmlElementAttribute("PropritaryParameterSet")]
        public FSPTypeIOModulIOFGPropritaryParameterSet[] PropritaryParameterSet { get; set; }
    }

    /// <summary>
    /// A parameter set's Data element plus editable and visible flags, both false when absent.
    /// </summary>
    [System.SerializableAttribute()]
    public class FSPTypeIOModulIOFGPropritaryParameterSet
    {
        public ParameterDataType Data { get; set; }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public bool editable { get; set; }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public bool visible { get; set; }
    }

    /// <summary>
    /// The IDN element, followed by mixed BitDescription and BitSection children and repeated
    /// conditions.
    /// </summary>
    [System.SerializableAttribute()]
    public class ParameterDataType
    {
        public ParameterDataTypeIDN IDN { get; set; }

        [System.Xml.Serialization.XmlElementAttribute("BitDescription", typeof(BitDescriptionType))]
        [System.Xml.Serialization.XmlElementAttribute("BitSection", typeof(ParameterDataTypeBitSection))]
        public object[] Items { get; set; }

        [System.Xml.Serialization.XmlElementAttribute("Condition")]
        public ConditionType[] Condition { get; set; }
    }

    /// <summary>
    /// The IDN text plus attributes. phase reads as 0 when absent, while length has lengthSpecified
    /// to mark its presence.
    /// </summary>
    [System.SerializableAttribute()]
    public class ParameterDataTypeIDN
    {
        [System.Xml.Serialization.XmlTextAttribute()]
        public string Value { get; set; }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public bool ProcedureCommand { get; set; }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public int phase { get; set; }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public int length { get; set; }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool lengthSpecified { get; set; }
    }

    /// <summary>
    /// A list of IDN strings, one per repeated IDN element.
    /// </summary>
    [System.SerializableAttribute()]
    public class IDNListType
    {
        [System.Xml.Serialization.XmlElementAttribute("IDN")]
        public string[] IDN { get; set; }
    }

    /// <summary>
    /// A communication profile (SCP) of a sub-device.
    /// </summary>
    [System.SerializableAttribute()]
    public class SCPType
    {
        /// <summary>
        /// SCPType and FSPType declare the same two attributes but are separate types, each with
        /// its own subclass.
        /// </summary>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string ProfileName { get; set; }

        /// <summary>
        /// Unsigned revision attribute, 0 when absent; a negative value in the file fails to read.
        /// </summary>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public uint SERCOSIIIProfileRevisionNumber { get; set; }
    }

    [System.SerializableAttribute()]
    public class SubDeviceTypeSCP : SCPType
    {
        /// <summary>
        /// The classes the profile supports, as one Classes child element.
        /// </summary>
        public SCPClassesType Classes { get; set; }
    }

    [System.SerializableAttribute()]
    public class SCPClassesType
    {
        public SCP_SMP_StructureType SercosMessagingProtocol { get; set; }

        public SCP_VarCfgType VariableConfigurationOfConnections { get; set; }

        public SCPClassType Synchronization { get; set; }

        /// <summary>
        /// Synchronization and WatchdogOfConnection use the empty SCPClassType, so only whether the
        /// element is present is kept.
        /// </summary>
        public SCPClassType WatchdogOfConnection { get; set; }
    }

    /// <summary>
    /// No members: any content of such an element is ignored, and its presence gives a non-null
    /// object.
    /// </summary>
    [System.SerializableAttribute()]
    public class SCPClassType
    {
    }

    [System.SerializableAttribute()]
    public class SCP_SMP_StructureType
    {
        /// <summary>
        /// Each Container gives a minimum and a maximum length as unsigned attributes.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute("Container")]
        public SCP_SMP_StructureTypeContainer[] Container { get; set; }
    }

    [System.SerializableAttribute()]
    public class SCP_VarCfgType
    {
        public SCP_IDNListType IDNlistOfConfigurableDataAsProducer { get; set; }

        public SCP_IDNListType IDNlistOfConfigurableDataAsConsumer { get; set; }
    }

    [System.SerializableAttribute()]
    public class SCP_IDNListType
    {
        /// <summary>
        /// The whole IDN list is one attribute string; it is not split here.
        /// </summary>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string IDNList { get; set; }
    }

    [System.SerializableAttribute()]
    public class SCP_SMP_StructureTypeContainer
    {
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public uint MaxLengthOfContainer { get; set; }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public uint MinLengthOfContainer { get; set; }
    }

    /// <summary>
    /// A function specific profile (FSP) of a sub-device.
    /// </summary>
    [System.SerializableAttribute()]
    public class FSPType
    {
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string ProfileName { get; set; }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public uint SERCOSIIIProfileRevisionNumber { get; set; }
    }

    [System.SerializableAttribute()]
    public class SubDeviceTypeFSP : FSPType
    {
        /// <summary>
        /// IOModul, Connector and PluggableModuleTypeCode children go into one array in document
        /// order, typed by element name.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute("IOModul", typeof(FSPTypeIOModul))]
        [System.Xml.Serialization.XmlElementAttribute("Connector", typeof(FSPTypeConnector))]
        [System.Xml.Serialization.XmlElementAttribute("PluggableModuleTypeCode", typeof(FSPTypePluggableModuleTypeCode))]
        public object[] Items { get; set; }
    }

    [System.SerializableAttribute()]
    public class FSPTypePluggableModuleTypeCode
    {
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string PluggableModuleTypeCode { get; set; }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string ModuleRefId { get; set; }

        /// <summary>
        /// VendorCodeSpecified records whether VendorCode was present.
        /// </summary>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public int VendorCode { get; set; }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool VendorCodeSpecified { get; set; }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public bool IsSubBusSlave { get; set; }

        /// <summary>
        /// The slot lists are kept as raw attribute strings.
        /// </summary>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string AllowedInSlots { get; set; }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string FixedInSlots { get; set; }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string UsedInSlots { get; set; }
    }

    [System.SerializableAttribute()]
    public class FSPTypeConnector
    {
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string Direction { get; set; }

        /// <summary>
        /// Interface children are typed only as object.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute("Interface")]
        public object[] Interface { get; set; }
    }

    /// <summary>
    /// Generic device profile (GDP) of a sub-device.
    /// </summary>
    [System.SerializableAttribute()]
    public class SubDeviceTypeGDP
    {
        /// <summary>
        /// A generic profile with its name, repeated electronic labels and a Classes element
        /// holding the CIP safety description.
        /// </summary>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string ProfileName { get; set; }

        [System.Xml.Serialization.XmlElementAttribute("ElectronicLabel")]
        public ElectronicLabelType[] ElectronicLabel { get; set; }

        public GDPClassesType Classes { get; set; }
    }

    [System.SerializableAttribute()]
    public class GDPClassesType
    {
        public CSosType CIPSafetyDev { get; set; }
    }

    /// <summary>
    /// CIP safety device description of a generic device profile.
    /// </summary>
    [System.SerializableAttribute()]
    public class CSosType
    {
        /// <summary>
        /// Safety applications and profiles repeat; ConfigurationData is a single child.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute("SafetyApplication")]
        public CSosTypeSafetyApplication[] SafetyApplication { get; set; }

        [System.Xml.Serialization.XmlElementAttribute("Profile")]
        public CSosTypeProfile[] Profile { get; set; }

        public CSosTypeConfigurationData ConfigurationData { get; set; }
    }

    [System.SerializableAttribute()]
    public class CSosTypeSafetyApplication
    {
        /// <summary>
        /// ApplicationType repeats as integer elements inside each SafetyApplication.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute("ApplicationType")]
        public int[] ApplicationType { get; set; }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string Name { get; set; }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public int CIPAssemblyInstanceNumber { get; set; }
    }

    [System.SerializableAttribute()]
    public class CSosTypeProfile
    {
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string Name { get; set; }

        /// <summary>
        /// The assembly list is one attribute string named LIstOfCIPAssemblies, with that exact
        /// spelling.
        /// </summary>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string LIstOfCIPAssemblies { get; set; }
    }

    [System.SerializableAttribute()]
    public class CSosTypeConfigurationData
    {
        /// <summary>
        /// Reads as 0 when the attribute is absent.
        /// </summary>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public int ConfigurationDataSize { get; set; }
    }

    /// <summary>
    /// SubDeviceVariantType and ConnectionType have no members; an element of either type is kept
    /// only as an empty object.
    /// </summary>
    [System.SerializableAttribute()]
    public class SubDeviceVariantType
    {
    }

    [System.SerializableAttribute()]
    public class ConnectionType
    {
    }
}
