using System;
using System.Xml.Serialization;
using PhaseType = PELTELOR.ElreVia.DeviceEditorSercos3.SPDML.PhaseType;


namespace PELTELOR.ElreVia.DeviceEditorSercos3.SDDML
{

    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true)]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.1")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class ParameterPropertiesTypeWritable
    {
        private PhaseType[] phaseField;
        private bool writeProtectedWhenControllerEnabledField;
        private bool writeProtectedWhenControllerEnabledFieldSpecified;

        [System.Xml.Serialization.XmlElementAttribute("Phase")]
        public PhaseType[] Phase
        {
            get { return this.phaseField; }
            set { this.phaseField = value; }
        }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public bool WriteProtectedWhenControllerEnabled
        {
            get { return this.writeProtectedWhenControllerEnabledField; }
            set { this.writeProtectedWhenControllerEnabledField = value; }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool WriteProtectedWhenControllerEnabledSpecified
        {
            get { return this.writeProtectedWhenControllerEnabledFieldSpecified; }
            set { this.writeProtectedWhenControllerEnabledFieldSpecified = value; }
        }
    }

    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.1")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true)]
    public class ParameterPropertiesTypeDependencies
    {
        private string iDNField;

        public string IDN
        {
            get { return this.iDNField; }
            set { this.iDNField = value; }
        }
    }

    [System.SerializableAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.1")]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    public class GDPClassType
    {
        private GDPClassTypeSercosIDN[] sercosIDNField;
        private byte[] classIDField;
        private string classNameField;

        [System.Xml.Serialization.XmlElementAttribute("sercosIDN")]
        public GDPClassTypeSercosIDN[] sercosIDN
        {
            get { return this.sercosIDNField; }
            set { this.sercosIDNField = value; }
        }

        [System.Xml.Serialization.XmlAttributeAttribute(DataType = "hexBinary")]
        public byte[] ClassID
        {
            get { return this.classIDField; }
            set { this.classIDField = value; }
        }

        [System.Xml.Serialization.XmlAttributeAttribute(DataType = "Name")]
        public string ClassName
        {
            get { return this.classNameField; }
            set { this.classNameField = value; }
        }
    }

    [System.SerializableAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.1")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true)]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class GDPClassTypeSercosIDN
    {
        private object itemField;
        private string nameField;
        private uint lengthOctetField;
        private string dataTypeField;
        private string unitField;
        private uint minValueField;
        private uint maxValueField;

        [System.Xml.Serialization.XmlElementAttribute("IDNList", typeof(string))]
        [System.Xml.Serialization.XmlElementAttribute("IDNValue", typeof(byte[]), DataType = "hexBinary")]
        public object Item
        {
            get { return this.itemField; }
            set { this.itemField = value; }
        }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string Name
        {
            get { return this.nameField; }
            set { this.nameField = value; }
        }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public uint LengthOctet
        {
            get { return this.lengthOctetField; }
            set { this.lengthOctetField = value; }
        }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string DataType
        {
            get { return this.dataTypeField; }
            set { this.dataTypeField = value; }
        }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string Unit
        {
            get { return this.unitField; }
            set { this.unitField = value; }
        }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public uint MinValue
        {
            get { return this.minValueField; }
            set { this.minValueField = value; }
        }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public uint MaxValue
        {
            get { return this.maxValueField; }
            set { this.maxValueField = value; }
        }
    }

    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.1")]
    public class ConnectionCapabilityType
    {
        private BitSectionType connectionSetupField;
        private IDNListType configurableIDNsField;
        private ushort assignedConnectionCapabilityField;
        private ushort capabilityIdField;
        private ushort configurationMaskField;
        private ushort maxNumberOfConnectionsField;
        private ushort maxConnLengthOfConnCapabilityField;
        private uint maxProcessingTimeField;
        private uint minProducerCycleTimeField;
        private string nameField;

        public ConnectionCapabilityType()
        {
            this.assignedConnectionCapabilityField = 65535;
            this.capabilityIdField = 0;
            this.configurationMaskField = 0;
            this.maxNumberOfConnectionsField = 1;
            this.maxConnLengthOfConnCapabilityField = 2;
            this.maxProcessingTimeField = 0;
            this.minProducerCycleTimeField = 31250;
        }

        public BitSectionType ConnectionSetup
        {
            get { return this.connectionSetupField; }
            set { this.connectionSetupField = value; }
        }

        public IDNListType ConfigurableIDNs
        {
            get { return this.configurableIDNsField; }
            set { this.configurableIDNsField = value; }
        }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(typeof(ushort), "65535")]
        public ushort AssignedConnectionCapability
        {
            get { return this.assignedConnectionCapabilityField; }
            set { this.assignedConnectionCapabilityField = value; }
        }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(typeof(ushort), "0")]
        public ushort CapabilityId
        {
            get { return this.capabilityIdField; }
            set { this.capabilityIdField = value; }
        }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(typeof(ushort), "0")]
        public ushort ConfigurationMask
        {
            get { return this.configurationMaskField; }
            set { this.configurationMaskField = value; }
        }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(typeof(ushort), "1")]
        public ushort MaxNumberOfConnections
        {
            get { return this.maxNumberOfConnectionsField; }
            set { this.maxNumberOfConnectionsField = value; }
        }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(typeof(ushort), "2")]
        public ushort MaxConnLengthOfConnCapability
        {
            get { return this.maxConnLengthOfConnCapabilityField; }
            set { this.maxConnLengthOfConnCapabilityField = value; }
        }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(typeof(uint), "0")]
        public uint MaxProcessingTime
        {
            get { return this.maxProcessingTimeField; }
            set { this.maxProcessingTimeField = value; }
        }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(typeof(uint), "31250")]
        public uint MinProducerCycleTime
        {
            get { return this.minProducerCycleTimeField; }
            set { this.minProducerCycleTimeField = value; }
        }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string Name
        {
            get { return this.nameField; }
            set { this.nameField = value; }
        }
    }

    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.1")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    public class MasterType
    {
        private uint maxNumberofSubdevicesField;
        private System.DateTime timeToCopyField;
        private MasterTypeNeededProfile[] neededProfileField;

        public uint MaxNumberofSubdevices
        {
            get { return this.maxNumberofSubdevicesField; }
            set { this.maxNumberofSubdevicesField = value; }
        }

        [System.Xml.Serialization.XmlElementAttribute(DataType = "time")]
        public System.DateTime TimeToCopy
        {
            get { return this.timeToCopyField; }
            set { this.timeToCopyField = value; }
        }

        [System.Xml.Serialization.XmlElementAttribute("NeededProfile")]
        public MasterTypeNeededProfile[] NeededProfile
        {
            get { return this.neededProfileField; }
            set { this.neededProfileField = value; }
        }
    }

    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.1")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true)]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class MasterTypeNeededProfile
    {
        private SCPType[] sCPField;
        private GDPType gDPField;
        private FSPType[] fSPField;
        private string slaveNumberField;

        [System.Xml.Serialization.XmlElementAttribute("SCP")]
        public SCPType[] SCP
        {
            get { return this.sCPField; }
            set { this.sCPField = value; }
        }

        public GDPType GDP
        {
            get { return this.gDPField; }
            set { this.gDPField = value; }
        }

        [System.Xml.Serialization.XmlElementAttribute("FSP")]
        public FSPType[] FSP
        {
            get { return this.fSPField; }
            set { this.fSPField = value; }
        }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string SlaveNumber
        {
            get { return this.slaveNumberField; }
            set { this.slaveNumberField = value; }
        }
    }

    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.1")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    public class DeviceStructureType
    {
        private DeviceStructureTypeSERCOSIII_Interface sERCOSIII_InterfaceField;

        public DeviceStructureTypeSERCOSIII_Interface SERCOSIII_Interface
        {
            get { return this.sERCOSIII_InterfaceField; }
            set { this.sERCOSIII_InterfaceField = value; }
        }
    }

    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.1")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true)]
    public class DeviceStructureTypeSERCOSIII_Interface
    {
        private DeviceStructureTypeSERCOSIII_InterfaceDeviceType deviceTypeField;
        private DeviceStructureTypeSERCOSIII_InterfaceSubDevice[] subDeviceField;
        private ElectronicLabelType electronicLabelField;

        public DeviceStructureTypeSERCOSIII_InterfaceDeviceType DeviceType
        {
            get { return this.deviceTypeField; }
            set { this.deviceTypeField = value; }
        }

        [System.Xml.Serialization.XmlElementAttribute("SubDevice")]
        public DeviceStructureTypeSERCOSIII_InterfaceSubDevice[] SubDevice
        {
            get { return this.subDeviceField; }
            set { this.subDeviceField = value; }
        }

        public ElectronicLabelType ElectronicLabel
        {
            get { return this.electronicLabelField; }
            set { this.electronicLabelField = value; }
        }
    }

    [System.SerializableAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.1")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true)]
    public class DeviceStructureTypeSERCOSIII_InterfaceDeviceType
    {
        private object itemField;

        [System.Xml.Serialization.XmlElementAttribute("Master", typeof(MasterType))]
        [System.Xml.Serialization.XmlElementAttribute("Slave", typeof(DeviceStructureTypeSERCOSIII_InterfaceDeviceTypeSlave))]
        [System.Xml.Serialization.XmlElementAttribute("Module", typeof(DeviceStructureTypeSERCOSIII_InterfaceDeviceTypeModule))]
        [System.Xml.Serialization.XmlElementAttribute("SubBusSlave", typeof(DeviceStructureTypeSERCOSIII_InterfaceDeviceTypeSubBusSlave))]
        public object Item
        {
            get { return this.itemField; }
            set { this.itemField = value; }
        }
    }

    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.1")]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true)]
    public class DeviceStructureTypeSERCOSIII_InterfaceDeviceTypeModule
    {
    }

    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.1")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true)]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class DeviceStructureTypeSERCOSIII_InterfaceDeviceTypeSlave
    {
    }

    [System.SerializableAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.1")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true)]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class DeviceStructureTypeSERCOSIII_InterfaceDeviceTypeSubBusSlave
    {
    }

    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true)]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.1")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    public class DeviceStructureTypeSERCOSIII_InterfaceSubDevice : SubDeviceType
    {
        private DeviceStructureTypeSERCOSIII_InterfaceSubDeviceSubDeviceVariant[] subDeviceVariantField;
        private DeviceStructureTypeSERCOSIII_InterfaceSubDeviceSubDeviceGroup[] subDeviceGroupField;

        [System.Xml.Serialization.XmlElementAttribute("SubDeviceVariant")]
        public DeviceStructureTypeSERCOSIII_InterfaceSubDeviceSubDeviceVariant[] SubDeviceVariant
        {
            get { return this.subDeviceVariantField; }
            set { this.subDeviceVariantField = value; }
        }

        [System.Xml.Serialization.XmlElementAttribute("SubDeviceGroup")]
        public DeviceStructureTypeSERCOSIII_InterfaceSubDeviceSubDeviceGroup[] SubDeviceGroup
        {
            get { return this.subDeviceGroupField; }
            set { this.subDeviceGroupField = value; }
        }
    }

    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true)]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.1")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class DeviceStructureTypeSERCOSIII_InterfaceSubDeviceSubDeviceVariant : SubDeviceVariantType
    {
    }

    [System.SerializableAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.1")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true)]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class DeviceStructureTypeSERCOSIII_InterfaceSubDeviceSubDeviceGroup
    {
        private object[] subDeviceVariantIDField;
        private ElectronicLabelType electronicLabelField;
        private string subDeviceGroupNameField;

        [System.Xml.Serialization.XmlElementAttribute("SubDeviceVariantID")]
        public object[] SubDeviceVariantID
        {
            get { return this.subDeviceVariantIDField; }
            set { this.subDeviceVariantIDField = value; }
        }

        public ElectronicLabelType ElectronicLabel
        {
            get { return this.electronicLabelField; }
            set { this.electronicLabelField = value; }
        }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string SubDeviceGroupName
        {
            get { return this.subDeviceGroupNameField; }
            set { this.subDeviceGroupNameField = value; }
        }
    }

    [System.SerializableAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.1")]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true)]
    public class DeviceFileInfo
    {
        private int majorRevisionField;
        private bool majorRevisionFieldSpecified;
        private int minorRevisionField;
        private bool minorRevisionFieldSpecified;
        private int workRevisionField;
        private bool workRevisionFieldSpecified;

        public int MajorRevision
        {
            get { return this.majorRevisionField; }
            set { this.majorRevisionField = value; }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool MajorRevisionSpecified
        {
            get { return this.majorRevisionFieldSpecified; }
            set { this.majorRevisionFieldSpecified = value; }
        }

        public int MinorRevision
        {
            get { return this.minorRevisionField; }
            set { this.minorRevisionField = value; }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool MinorRevisionSpecified
        {
            get { return this.minorRevisionFieldSpecified; }
            set { this.minorRevisionFieldSpecified = value; }
        }

        public int WorkRevision
        {
            get { return this.workRevisionField; }
            set { this.workRevisionField = value; }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool WorkRevisionSpecified
        {
            get { return this.workRevisionFieldSpecified; }
            set { this.workRevisionFieldSpecified = value; }
        }
    }
}
