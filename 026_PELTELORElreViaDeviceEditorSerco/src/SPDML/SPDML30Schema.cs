namespace PELTELOR.ElreVia.DeviceEditorSercos3.SPDML {
    using System.Xml.Serialization;
    
    
    [System.SerializableAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.42")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlRootAttribute("SERCOSIIIProfile", Namespace="", IsNullable=false)]
    public class SERCOSIIIProfileType {
        
        private SPDML_VersionType sPDML_VersionField;
        
        private SERCOSIIIProfileTypeFileInfo fileInfoField;
        
        private SERCOSIIIProfileTypeProfileElement[] profileElementField;
        
        private byte[] sERCOSIIIProfileIDField;
        
        private uint sERCOSIIIProfileRevisionNumberField;
        
        private bool sERCOSIIIProfileRevisionNumberFieldSpecified;
        
        private string documentURLField;
        
        private string profileNameField;
        
        public SPDML_VersionType SPDML_Version {
            get {
                return this.sPDML_VersionField;
            }
            set {
                this.sPDML_VersionField = value;
            }
        }
        
        public SERCOSIIIProfileTypeFileInfo FileInfo {
            get {
                return this.fileInfoField;
            }
            set {
                this.fileInfoField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute("ProfileElement")]
        public SERCOSIIIProfileTypeProfileElement[] ProfileElement {
            get {
                return this.profileElementField;
            }
            set {
                this.profileElementField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute(DataType="base64Binary")]
        public byte[] SERCOSIIIProfileID {
            get {
                return this.sERCOSIIIProfileIDField;
            }
            set {
                this.sERCOSIIIProfileIDField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public uint SERCOSIIIProfileRevisionNumber {
            get {
                return this.sERCOSIIIProfileRevisionNumberField;
            }
            set {
                this.sERCOSIIIProfileRevisionNumberField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool SERCOSIIIProfileRevisionNumberSpecified {
            get {
                return this.sERCOSIIIProfileRevisionNumberFieldSpecified;
            }
            set {
                this.sERCOSIIIProfileRevisionNumberFieldSpecified = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute(DataType="anyURI")]
        public string DocumentURL {
            get {
                return this.documentURLField;
            }
            set {
                this.documentURLField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string ProfileName {
            get {
                return this.profileNameField;
            }
            set {
                this.profileNameField = value;
            }
        }
    }
    
    [System.SerializableAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.42")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class SPDML_VersionType {
        
        private string majorRevisionField;
        
        private string minorRevisionField;

        public SPDML_VersionType() {
            this.minorRevisionField = "0";
        }

        [System.Xml.Serialization.XmlElementAttribute(DataType="integer")]
        public string MajorRevision {
            get {
                return this.majorRevisionField;
            }
            set {
                this.majorRevisionField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(DataType="integer")]
        public string MinorRevision {
            get {
                return this.minorRevisionField;
            }
            set {
                this.minorRevisionField = value;
            }
        }
    }
    
    [System.SerializableAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.42")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class BitType {
        
        private PositionType positionField;
        
        private string nameField;
        
        public PositionType Position {
            get {
                return this.positionField;
            }
            set {
                this.positionField = value;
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
    }
    
    [System.SerializableAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.42")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class PositionType {
        
        private string telegramTypeField;
        
        private uint offsetField;
        
        private bool offsetFieldSpecified;
        
        private uint lengthField;
        
        private bool lengthFieldSpecified;
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string TelegramType {
            get {
                return this.telegramTypeField;
            }
            set {
                this.telegramTypeField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public uint Offset {
            get {
                return this.offsetField;
            }
            set {
                this.offsetField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool OffsetSpecified {
            get {
                return this.offsetFieldSpecified;
            }
            set {
                this.offsetFieldSpecified = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public uint Length {
            get {
                return this.lengthField;
            }
            set {
                this.lengthField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool LengthSpecified {
            get {
                return this.lengthFieldSpecified;
            }
            set {
                this.lengthFieldSpecified = value;
            }
        }
    }
    
    [System.SerializableAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.42")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class ParameterPropertiesType {
        
        private ParameterPropertiesTypeCylic cylicField;
        
        private ParameterPropertiesTypeWriteable writeableField;
        
        private ParameterPropertiesTypeDependencies[] dependenciesField;
        
        public ParameterPropertiesTypeCylic cylic {
            get {
                return this.cylicField;
            }
            set {
                this.cylicField = value;
            }
        }
        
        public ParameterPropertiesTypeWriteable writeable {
            get {
                return this.writeableField;
            }
            set {
                this.writeableField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute("Dependencies")]
        public ParameterPropertiesTypeDependencies[] Dependencies {
            get {
                return this.dependenciesField;
            }
            set {
                this.dependenciesField = value;
            }
        }
    }
    
    [System.SerializableAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.42")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    public class ParameterPropertiesTypeCylic {
        
        private bool realtimebitField;
        
        private bool realtimebitFieldSpecified;
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public bool realtimebit {
            get {
                return this.realtimebitField;
            }
            set {
                this.realtimebitField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool realtimebitSpecified {
            get {
                return this.realtimebitFieldSpecified;
            }
            set {
                this.realtimebitFieldSpecified = value;
            }
        }
    }
    
    [System.SerializableAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.42")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    public class ParameterPropertiesTypeWriteable {
        
        private PhaseType[] phaseField;
        
        private bool writeProtectedWhenControllerEnabledField;
        
        private bool writeProtectedWhenControllerEnabledFieldSpecified;
        
        [System.Xml.Serialization.XmlElementAttribute("Phase")]
        public PhaseType[] Phase {
            get {
                return this.phaseField;
            }
            set {
                this.phaseField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public bool WriteProtectedWhenControllerEnabled {
            get {
                return this.writeProtectedWhenControllerEnabledField;
            }
            set {
                this.writeProtectedWhenControllerEnabledField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool WriteProtectedWhenControllerEnabledSpecified {
            get {
                return this.writeProtectedWhenControllerEnabledFieldSpecified;
            }
            set {
                this.writeProtectedWhenControllerEnabledFieldSpecified = value;
            }
        }
    }
    
    [System.SerializableAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.42")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class PhaseType {
        
        private ErrorCodeType[] errorCodeField;
        
        private string phaseIdentifierField;
        
        [System.Xml.Serialization.XmlElementAttribute("ErrorCode")]
        public ErrorCodeType[] ErrorCode {
            get {
                return this.errorCodeField;
            }
            set {
                this.errorCodeField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute(DataType="integer")]
        public string PhaseIdentifier {
            get {
                return this.phaseIdentifierField;
            }
            set {
                this.phaseIdentifierField = value;
            }
        }
    }
    
    [System.SerializableAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.42")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class ErrorCodeType {
        
        private string i18nTableField;
        
        private byte[] errorNumberField;
        
        [System.Xml.Serialization.XmlElementAttribute(DataType="anyURI")]
        public string i18nTable {
            get {
                return this.i18nTableField;
            }
            set {
                this.i18nTableField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute(DataType="hexBinary")]
        public byte[] ErrorNumber {
            get {
                return this.errorNumberField;
            }
            set {
                this.errorNumberField = value;
            }
        }
    }
    
    [System.SerializableAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.42")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    public class ParameterPropertiesTypeDependencies {
        
        private string iDNField;
        
        public string IDN {
            get {
                return this.iDNField;
            }
            set {
                this.iDNField = value;
            }
        }
    }
    
    [System.SerializableAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.42")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class ParameterDataType {
        
        private string iDNField;
        
        private string nameField;
        
        private object minimumField;
        
        private object maximumField;
        
        private object defaultField;
        
        private string scalingField;
        
        private object dataTypeField;
        
        private string lengthField;
        
        private bool isListField;
        
        private ParameterDataTypeBitDescription[] bitDescriptionField;
        
        private object[] allowedBitCombinationField;
        
        public ParameterDataType() {
            this.isListField = false;
        }
        
        public string IDN {
            get {
                return this.iDNField;
            }
            set {
                this.iDNField = value;
            }
        }
        
        public string Name {
            get {
                return this.nameField;
            }
            set {
                this.nameField = value;
            }
        }
        
        public object Minimum {
            get {
                return this.minimumField;
            }
            set {
                this.minimumField = value;
            }
        }
        
        public object Maximum {
            get {
                return this.maximumField;
            }
            set {
                this.maximumField = value;
            }
        }
        
        public object Default {
            get {
                return this.defaultField;
            }
            set {
                this.defaultField = value;
            }
        }
        
        public string Scaling {
            get {
                return this.scalingField;
            }
            set {
                this.scalingField = value;
            }
        }
        
        public object DataType {
            get {
                return this.dataTypeField;
            }
            set {
                this.dataTypeField = value;
            }
        }
        
        public string Length {
            get {
                return this.lengthField;
            }
            set {
                this.lengthField = value;
            }
        }
        
        [System.ComponentModel.DefaultValueAttribute(false)]
        public bool IsList {
            get {
                return this.isListField;
            }
            set {
                this.isListField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute("BitDescription")]
        public ParameterDataTypeBitDescription[] BitDescription {
            get {
                return this.bitDescriptionField;
            }
            set {
                this.bitDescriptionField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute("AllowedBitCombination")]
        public object[] AllowedBitCombination {
            get {
                return this.allowedBitCombinationField;
            }
            set {
                this.allowedBitCombinationField = value;
            }
        }
    }
    
    [System.SerializableAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.42")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    public class ParameterDataTypeBitDescription {
        
        private ParameterDataTypeBitDescriptionPossibleValue[] possibleValueField;
        
        private int offsetField;
        
        private bool offsetFieldSpecified;
        
        private int lengthField;
        
        private bool lengthFieldSpecified;
        
        private string nameField;
        
        [System.Xml.Serialization.XmlElementAttribute("PossibleValue")]
        public ParameterDataTypeBitDescriptionPossibleValue[] PossibleValue {
            get {
                return this.possibleValueField;
            }
            set {
                this.possibleValueField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public int Offset {
            get {
                return this.offsetField;
            }
            set {
                this.offsetField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool OffsetSpecified {
            get {
                return this.offsetFieldSpecified;
            }
            set {
                this.offsetFieldSpecified = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public int Length {
            get {
                return this.lengthField;
            }
            set {
                this.lengthField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool LengthSpecified {
            get {
                return this.lengthFieldSpecified;
            }
            set {
                this.lengthFieldSpecified = value;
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
    }
    
    [System.SerializableAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.42")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    public class ParameterDataTypeBitDescriptionPossibleValue {
        
        private int valueField;
        
        private bool valueFieldSpecified;
        
        private string descriptionField;
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public int Value {
            get {
                return this.valueField;
            }
            set {
                this.valueField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool ValueSpecified {
            get {
                return this.valueFieldSpecified;
            }
            set {
                this.valueFieldSpecified = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string Description {
            get {
                return this.descriptionField;
            }
            set {
                this.descriptionField = value;
            }
        }
    }
    
    [System.SerializableAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.42")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class ParameterType {
        
        private ParameterDataType dataField;
        
        private ParameterPropertiesType propertiesField;
        
        public ParameterDataType Data {
            get {
                return this.dataField;
            }
            set {
                this.dataField = value;
            }
        }
        
        public ParameterPropertiesType Properties {
            get {
                return this.propertiesField;
            }
            set {
                this.propertiesField = value;
            }
        }
    }
    
    [System.SerializableAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.42")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class ProfileElement {
        
        private object[] itemsField;
        
        private bool mandatoryField;
        
        private string pathToDescriptionField;
        
        private string nameField;
        
        public ProfileElement() {
            this.mandatoryField = true;
        }
        
        [System.Xml.Serialization.XmlElementAttribute("BitSequence", typeof(BitType))]
        [System.Xml.Serialization.XmlElementAttribute("Parameter", typeof(ProfileElementParameter))]
        [System.Xml.Serialization.XmlElementAttribute("SERCOSIIIProfile", typeof(SERCOSIIIProfileType))]
        public object[] Items {
            get {
                return this.itemsField;
            }
            set {
                this.itemsField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(true)]
        public bool mandatory {
            get {
                return this.mandatoryField;
            }
            set {
                this.mandatoryField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute(DataType="anyURI")]
        public string PathToDescription {
            get {
                return this.pathToDescriptionField;
            }
            set {
                this.pathToDescriptionField = value;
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
    }
    
    [System.SerializableAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.42")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    public class ProfileElementParameter : ParameterType {
    }
    
    [System.SerializableAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.42")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    public class SERCOSIIIProfileTypeFileInfo {
        
        private string majorRevisionField;
        
        private string minorRevisionField;
        
        [System.Xml.Serialization.XmlElementAttribute(DataType="integer")]
        public string MajorRevision {
            get {
                return this.majorRevisionField;
            }
            set {
                this.majorRevisionField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(DataType="integer")]
        public string MinorRevision {
            get {
                return this.minorRevisionField;
            }
            set {
                this.minorRevisionField = value;
            }
        }
    }
    
    [System.SerializableAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.42")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    public class SERCOSIIIProfileTypeProfileElement : ProfileElement {
    }
}
