namespace PELTELOR.ElreVia.Ethercat.EtherCATInfoClass {
    using System.Xml.Serialization;
    

    
    /// <remarks/>
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    public enum AccessTypeReadRestrictions {
        
        /// <remarks/>
        PreOP,
        
        /// <remarks/>
        PreOp,
        
        /// <remarks/>
        PreOP_SafeOP,
        
        /// <remarks/>
        PreOP_OP,
        
        /// <remarks/>
        SafeOP,
        
        /// <remarks/>
        SafeOP_OP,
        
        /// <remarks/>
        OP,
    }
    
    /// <remarks/>
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    public enum AccessTypeWriteRestrictions {
        
        /// <remarks/>
        PreOP,
        
        /// <remarks/>
        PreOp,
        
        /// <remarks/>
        PreOP_SafeOP,
        
        /// <remarks/>
        PreOP_OP,
        
        /// <remarks/>
        SafeOP,
        
        /// <remarks/>
        SafeOP_OP,
        
        /// <remarks/>
        OP,
    }
    
    /// <remarks/>
	[System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    public enum DeviceTypeMailboxAoEInitCmdTransition {
        
        /// <remarks/>
        IP,
        
        /// <remarks/>
        PS,
        
        /// <remarks/>
        SO,
        
        /// <remarks/>
        SP,
        
        /// <remarks/>
        OP,
        
        /// <remarks/>
        OS,
    }
    
    /// <remarks/>
	[System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.1")]
	[System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    public enum DeviceTypeMailboxCoEInitCmdTransition {
        
        /// <remarks/>
        IP,
        
        /// <remarks/>
        PS,
        
        /// <remarks/>
        SO,
        
        /// <remarks/>
        SP,
        
        /// <remarks/>
        OP,
        
        /// <remarks/>
        OS,
    }
    
    /// <remarks/>
	[System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    public enum DeviceTypeMailboxEoEInitCmdTransition {
        
        /// <remarks/>
        IP,
        
        /// <remarks/>
        PS,
        
        /// <remarks/>
        SO,
        
        /// <remarks/>
        SP,
        
        /// <remarks/>
        OP,
        
        /// <remarks/>
        OS,
    }
    
    /// <remarks/>
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    public enum DeviceTypeMailboxQuameVikInitCmdTransition {
        
        /// <remarks/>
        IP,
        
        /// <remarks/>
        PS,
        
        /// <remarks/>
        SO,
        
        /// <remarks/>
        SP,
        
        /// <remarks/>
        OP,
        
        /// <remarks/>
        OS,
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.1")]
  


    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    public enum DeviceTypeSlotsIdentifyModuleBy {
        
        /// <remarks/>
        ModuleIdent,
        
        /// <remarks/>
        IdentityObjekt,
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.1")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    public enum DeviceTypeTypeCheckProductCode {
        
        /// <remarks/>
        NONE,
        
        /// <remarks/>
        EQ,
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.1")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    public enum DeviceTypeTypeCheckRevisionNo {
        
        /// <remarks/>
        NONE,
        
        /// <remarks/>
        EQ,
        
        /// <remarks/>
        EQ_OR_G,
        
        /// <remarks/>
        LW_EQ,
        
        /// <remarks/>
        LW_EQ_HW_EQ_OR_G,
        
        /// <remarks/>
        HW_EQ,
        
        /// <remarks/>
        HW_EQ_LW_EQ_OR_G,
        
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.1")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    public enum DeviceTypeTypeCheckSerialNo {
        
        /// <remarks/>
        NONE,
        
        /// <remarks/>
        EQ,
	}
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.1")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    public enum DiagnosticsTypeDiagMessageFlagsDiagClass {
        
        /// <remarks/>
        error,
        
        /// <remarks/>
        warning,
        
        /// <remarks/>
        information,
    }
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.1")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    public enum EntryTypeDataTypeSwapData {
        
        /// <remarks/>
        Swap_HB_LB,
        
        /// <remarks/>
        Swap_HW_LW,
        
        /// <remarks/>
        Swap_HB_LB_HW_LW,
    }
    
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.1")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    public enum InfoTypeExecutionUnitType {
        
        /// <remarks/>
        PRIMARY,
        
        /// <remarks/>
        SECONDARY,
        
        /// <remarks/>
        NONE,
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.1")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    public enum InfoTypePortType {
        
        /// <remarks/>
        MII,
        
        /// <remarks/>
        EBUS,
        
        /// <remarks/>
        NONE,
    }
    
    /// <remarks/>

    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.1")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    public enum InfoTypeStationAliasSupported {
        
        /// <remarks/>
        NO_SUPPORT,
        
        /// <remarks/>
        REGISTER_SUPPORT,
        
        /// <remarks/>
        PROCESSDATA_SUPPORT,
    }
}
