namespace PELTELOR.ElreVia.DeviceEditorSercos3.SDDML {
    using System.Xml.Serialization;

    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.1")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    public class IOFGTypeSupportedQualifier {
        
        private bool configurableOutsideContainerFieldSpecified;
        
        private bool configurableOutsideContainerField;
        
        private string iDN_OUTField;
        
        private string iDN_INField;

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool ConfigurableOutsideContainerSpecified {
            get {
                return this.configurableOutsideContainerFieldSpecified;
            }
            set {
                this.configurableOutsideContainerFieldSpecified = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(true)]
        public bool ConfigurableOutsideContainer {
            get {
                return this.configurableOutsideContainerField;
            }
            set {
                this.configurableOutsideContainerField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string IDN_OUT {
            get {
                return this.iDN_OUTField;
            }
            set {
                this.iDN_OUTField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string IDN_IN {
            get {
                return this.iDN_INField;
            }
            set {
                this.iDN_INField = value;
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.1")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class DataObject {
        
        private bool configurableOutsideContainerFieldSpecified;
        
        private bool configurableOutsideContainerField;
        
        private DataObjectQuantity[] quantityFieldCompatibility;
        
        private DataObjectWidth[] widthFieldCompatibility;
        
        private DataObjectQuantity quantityField;
        
        private DataObjectWidth widthField;
        
        private string[] channelNameField;
        
        private DataObjectUniqueName uniqueNameField;
        
        private DataObjectMultiplicity[] multiplicityField;
        
        private string iDNField;

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool ConfigurableOutsideContainerSpecified {
            get {
                return this.configurableOutsideContainerFieldSpecified;
            }
            set {
                this.configurableOutsideContainerFieldSpecified = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(true)]
        public bool ConfigurableOutsideContainer {
            get {
                return this.configurableOutsideContainerField;
            }
            set {
                this.configurableOutsideContainerField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute("Quantity")]
        public DataObjectQuantity[] QuantityCompatibility {
            get {
                return this.quantityFieldCompatibility;
            }
            set {
                this.quantityFieldCompatibility = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute("Width")]
        public DataObjectWidth[] WidthCompatibility {
            get {
                return this.widthFieldCompatibility;
            }
            set {
                this.widthFieldCompatibility = value;
            }
        }
        
        public DataObjectQuantity Quantity {
            get {
                return this.quantityField;
            }
            set {
                this.quantityField = value;
            }
        }
        
        public DataObjectWidth Width {
            get {
                return this.widthField;
            }
            set {
                this.widthField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute("ChannelName")]
        public string[] ChannelName {
            get {
                return this.channelNameField;
            }
            set {
                this.channelNameField = value;
            }
        }
        
        public DataObjectUniqueName UniqueName {
            get {
                return this.uniqueNameField;
            }
            set {
                this.uniqueNameField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute("Multiplicity")]
        public DataObjectMultiplicity[] Multiplicity {
            get {
                return this.multiplicityField;
            }
            set {
                this.multiplicityField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string IDN {
            get {
                return this.iDNField;
            }
            set {
                this.iDNField = value;
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.1")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class ElectronicLabelType {
        
        private string componentNameField;
        
        private string vendorNameField;
        
        private ushort vendorCodeField;
        
        private bool VendorCodeFieldSpecified;
        
        private string deviceNameField;
        
        private string deviceIDField;
        
        private ushort revisionField;
        
        private bool revisionFieldSpecified;
        
        private string hardwareRevisionField;
        
        private string softwareRevisionField;
        
        private string firmwareLoaderRevisionField;
        
        private string orderNumberField;
        
        private int instanceField;
        
        private bool instanceFieldSpecified;

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool VendorCodeSpecified {
            get {
                return this.VendorCodeFieldSpecified;
            }
            set {
                this.VendorCodeFieldSpecified = value;
            }
        }
        
        public string ComponentName {
            get {
                return this.componentNameField;
            }
            set {
                this.componentNameField = value;
            }
        }
        
        public string VendorName {
            get {
                return this.vendorNameField;
            }
            set {
                this.vendorNameField = value;
            }
        }
        
        public ushort VendorCode {
            get {
                return this.vendorCodeField;
            }
            set {
                this.vendorCodeField = value;
            }
        }
        
        public string DeviceName {
            get {
                return this.deviceNameField;
            }
            set {
                this.deviceNameField = value;
            }
        }
        
        public string DeviceID {
            get {
                return this.deviceIDField;
            }
            set {
                this.deviceIDField = value;
            }
        }
        
        public ushort Revision {
            get {
                return this.revisionField;
            }
            set {
                this.revisionField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool RevisionSpecified {
            get {
                return this.revisionFieldSpecified;
            }
            set {
                this.revisionFieldSpecified = value;
            }
        }
        
        public string HardwareRevision {
            get {
                return this.hardwareRevisionField;
            }
            set {
                this.hardwareRevisionField = value;
            }
        }
        
        public string SoftwareRevision {
            get {
                return this.softwareRevisionField;
            }
            set {
                this.softwareRevisionField = value;
            }
        }
        
        public string FirmwareLoaderRevision {
            get {
                return this.firmwareLoaderRevisionField;
            }
            set {
                this.firmwareLoaderRevisionField = value;
            }
        }
        
        public string OrderNumber {
            get {
                return this.orderNumberField;
            }
            set {
                this.orderNumberField = value;
            }
        }
        
        public int Instance {
            get {
                return this.instanceField;
            }
            set {
                this.instanceField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool InstanceSpecified {
            get {
                return this.instanceFieldSpecified;
            }
            set {
                this.instanceFieldSpecified = value;
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.1")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class IOFGType {
        
        private string iO_typeField_string;
        
        private IOFGTypePDOUT pDOUTField;
        
        private DataObject pDINField;
        
        private DataObject dIAGOUTField;
        
        private DataObject dIAGINField;
        
        private IOFGTypeSupportedQualifier supportedQualifierField;
        
        private int minimumDelaytimeField;
        
        private bool minimumDelaytimeFieldSpecified;
        
        private int maximumDelaytimeField;
        
        private bool maximumDelaytimeFieldSpecified;
        
        private IOFGTypeIO_type iO_typeField;
        
        private string fG_NameField;
        
        private bool removableField;

        private bool replaceField;
        
        public IOFGType() {
            this.removableField = true;
            this.replaceField = false;
        }

        [System.Xml.Serialization.XmlAttributeAttribute("IO_type")]
        public string IO_type_String {
            get {
                return this.iO_typeField_string;
            }
            set {
                this.iO_typeField_string = value;
            }
        }
        
        public IOFGTypePDOUT PDOUT {
            get {
                return this.pDOUTField;
            }
            set {
                this.pDOUTField = value;
            }
        }
        
        public DataObject PDIN {
            get {
                return this.pDINField;
            }
            set {
                this.pDINField = value;
            }
        }
        
        public DataObject DIAGOUT {
            get {
                return this.dIAGOUTField;
            }
            set {
                this.dIAGOUTField = value;
            }
        }
        
        public DataObject DIAGIN {
            get {
                return this.dIAGINField;
            }
            set {
                this.dIAGINField = value;
            }
        }
        
        public IOFGTypeSupportedQualifier SupportedQualifier {
            get {
                return this.supportedQualifierField;
            }
            set {
                this.supportedQualifierField = value;
            }
        }
        
        public int minimumDelaytime {
            get {
                return this.minimumDelaytimeField;
            }
            set {
                this.minimumDelaytimeField = value;
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool minimumDelaytimeSpecified {
            get {
                return this.minimumDelaytimeFieldSpecified;
            }
            set {
                this.minimumDelaytimeFieldSpecified = value;
            }
        }
        
        public int maximumDelaytime {
            get {
                return this.maximumDelaytimeField;
            }
            set {
                this.maximumDelaytimeField = value;
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool maximumDelaytimeSpecified {
            get {
                return this.maximumDelaytimeFieldSpecified;
            }
            set {
                this.maximumDelaytimeFieldSpecified = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public IOFGTypeIO_type IO_type {
            get {
                return this.iO_typeField;
            }
            set {
                this.iO_typeField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string FG_Name {
            get {
                return this.fG_NameField;
            }
            set {
                this.fG_NameField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(true)]
        public bool Removable {
            get {
                return this.removableField;
            }
            set {
                this.removableField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(false)]
        public bool Replace {
            get {
                return this.replaceField;
            }
            set {
                this.replaceField = value;
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.1")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class SubDeviceType {
        
        private VendorRecommendationType[] vendorRecommandationField;
        
        private SubDeviceTypeSCP[] sCPFieldCompatibilty;
        
        private DeviceInfoType deviceInfoField;
        
        private SubDeviceTypeSCP sCPField;
        
        private SubDeviceTypeGDP gDPField;
        
        private SubDeviceTypeFSP[] fSPField;
        
        private ConnectionType connectionField;
        
        private object[] itemsField;
        
        private string subDeviceParametersFileField;
        
        [System.Xml.Serialization.XmlElementAttribute("VendorRecommandation")]
        public VendorRecommendationType[] VendorRecommandation {
            get {
                return this.vendorRecommandationField;
            }
            set {
                this.vendorRecommandationField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute("SCP")]
        public SubDeviceTypeSCP[] SCPCompatibilty {
            get {
                return this.sCPFieldCompatibilty;
            }
            set {
                this.sCPFieldCompatibilty = value;
            }
        }
        
        public DeviceInfoType DeviceInfo {
            get {
                return this.deviceInfoField;
            }
            set {
                this.deviceInfoField = value;
            }
        }
        
        public SubDeviceTypeSCP SCP {
            get {
                return this.sCPField;
            }
            set {
                this.sCPField = value;
            }
        }
        
        public SubDeviceTypeGDP GDP {
            get {
                return this.gDPField;
            }
            set {
                this.gDPField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute("FSP")]
        public SubDeviceTypeFSP[] FSP {
            get {
                return this.fSPField;
            }
            set {
                this.fSPField = value;
            }
        }
        
        public ConnectionType Connection {
            get {
                return this.connectionField;
            }
            set {
                this.connectionField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute("VendorRecSimple", typeof(VendorRecommendationTypeSimple))]
        [System.Xml.Serialization.XmlElementAttribute("VendorRecommendation", typeof(VendorRecommendationType))]
        public object[] Items {
            get {
                return this.itemsField;
            }
            set {
                this.itemsField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string SubDeviceParametersFile {
            get {
                return this.subDeviceParametersFileField;
            }
            set {
                this.subDeviceParametersFileField = value;
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.1")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class BitDescriptionType {
        
        private BitdescriptionDataType dataTypeField;
        
        private bool dataTypeFieldSpecified;
        
        private BitDescriptionTypePossibleValue[] possibleValueField;
        
        private int byteOffsetField;
        
        private int bitOffsetField;
        
        private int lengthField;
        
        private string nameField;
        
        private bool editableField;
        
        private bool visibleField;
        
        private BitdescriptionDataType datatypeField;
        
        private bool datatypeFieldSpecified;
        
        private string minimumField;
        
        private string maximumField;
        
        private string defaultField;
        
        private SERCOSDataLength sERCOSDataLengthField;
        
        private bool sERCOSDataLengthFieldSpecified;
        
        private bool isBigEndianField;
        
        private bool isBigEndianFieldSpecified;
        
        public BitDescriptionType() {
            this.byteOffsetField = 0;
            this.bitOffsetField = 0;
            this.lengthField = 1;
            this.editableField = true;
            this.visibleField = true;
        }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public BitdescriptionDataType DataType
        {
            get
            {
                return this.dataTypeField;
            }
            set
            {
                this.dataTypeField = value;
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool DataTypeSpecified
        {
            get
            {
                return this.dataTypeFieldSpecified;
            }
            set
            {
                this.dataTypeFieldSpecified = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute("PossibleValue")]
        public BitDescriptionTypePossibleValue[] PossibleValue
        {
            get
            {
                return this.possibleValueField;
            }
            set
            {
                this.possibleValueField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(0)]
        public int ByteOffset {
            get {
                return this.byteOffsetField;
            }
            set {
                this.byteOffsetField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(0)]
        public int BitOffset {
            get {
                return this.bitOffsetField;
            }
            set {
                this.bitOffsetField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(1)]
        public int Length {
            get {
                return this.lengthField;
            }
            set {
                this.lengthField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string Name {
            get {
                return this.nameField;
            }
            set {
                this.nameField = value;
            }
        }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(true)]
        public bool Editable {
            get {
                return this.editableField;
            }
            set {
                this.editableField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(true)]
        public bool Visible {
            get {
                return this.visibleField;
            }
            set {
                this.visibleField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public BitdescriptionDataType Datatype {
            get {
                return this.datatypeField;
            }
            set {
                this.datatypeField = value;
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool DatatypeSpecified {
            get {
                return this.datatypeFieldSpecified;
            }
            set {
                this.datatypeFieldSpecified = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string Minimum {
            get {
                return this.minimumField;
            }
            set {
                this.minimumField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string Maximum {
            get {
                return this.maximumField;
            }
            set {
                this.maximumField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string Default {
            get {
                return this.defaultField;
            }
            set {
                this.defaultField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public SERCOSDataLength SERCOSDataLength {
            get {
                return this.sERCOSDataLengthField;
            }
            set {
                this.sERCOSDataLengthField = value;
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool SERCOSDataLengthSpecified {
            get {
                return this.sERCOSDataLengthFieldSpecified;
            }
            set {
                this.sERCOSDataLengthFieldSpecified = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public bool IsBigEndian {
            get {
                return this.isBigEndianField;
            }
            set {
                this.isBigEndianField = value;
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool IsBigEndianSpecified {
            get {
                return this.isBigEndianFieldSpecified;
            }
            set {
                this.isBigEndianFieldSpecified = value;
            }
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.1")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    public class FSPTypeIOModul {
        
        private bool pluggableFieldSpecified;
        
        private FSPTypeIOModulIOFG[] iOFGField;
        
        private byte slotField;
        
        private bool slotFieldSpecified;
        
        private string nameField;
        
        private string moduleTypeCodeField;
        
        private bool pluggableField;
        
        private string iconField;
        
        private string graphicField;
        
        private string moduleRefIdField;

        public FSPTypeIOModul()
        {
            this.pluggableField = true;
        }
 
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool PluggableSpecified {
            get {
                return this.pluggableFieldSpecified;
            }
            set {
                this.pluggableFieldSpecified = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute("IOFG")]
        public FSPTypeIOModulIOFG[] IOFG {
            get {
                return this.iOFGField;
            }
            set {
                this.iOFGField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public byte Slot {
            get {
                return this.slotField;
            }
            set {
                this.slotField = value;
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool SlotSpecified {
            get {
                return this.slotFieldSpecified;
            }
            set {
                this.slotFieldSpecified = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string Name {
            get {
                return this.nameField;
            }
            set {
                this.nameField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string ModuleTypeCode {
            get {
                return this.moduleTypeCodeField;
            }
            set {
                this.moduleTypeCodeField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(true)]
        public bool Pluggable {
            get {
                return this.pluggableField;
            }
            set {
                this.pluggableField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute(DataType="anyURI")]
        public string Icon {
            get {
                return this.iconField;
            }
            set {
                this.iconField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute(DataType="anyURI")]
        public string Graphic {
            get {
                return this.graphicField;
            }
            set {
                this.graphicField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string ModuleRefId {
            get {
                return this.moduleRefIdField;
            }
            set {
                this.moduleRefIdField = value;
            }
        }
    }
}
