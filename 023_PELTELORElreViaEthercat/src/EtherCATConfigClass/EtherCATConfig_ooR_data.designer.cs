namespace PELTELOR.ElreVia.Ethercat.EtherCATConfigClass {
    using System.Xml.Serialization;


    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.1")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    public enum ECatCmdTypeRequires {
        
        /// <remarks/>
        frame,
        
        /// <remarks/>
        cycle,
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.1")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    public enum ECatCmdTypeValidateType {
        
        /// <remarks/>
        EQ,
        
        /// <remarks/>
        NOT_EQ,
        
        /// <remarks/>
        EQ_OR_G,
        
        /// <remarks/>
        EQ_OR_L,
        
        /// <remarks/>
        G,
        
        /// <remarks/>
        L,
        
        /// <remarks/>
        NONE,
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.1")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    public enum EntryTypeDataTypeDScale {
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("+/-10")]
        Item10,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("0-10")]
        Item010,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("0-20")]
        Item020,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("4-20")]
        Item420,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("0.1°")]
        Item01,
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCode("xsd", "4.0.30319.1")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    public enum EtherCATConfigConfigCyclicFrameCmdState {   
        /// <remarks/>
        INIT,
        
        /// <remarks/>
        PREOP,
        
        /// <remarks/>
        SAFEOP,
        
        /// <remarks/>
        OP,
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCode("xsd", "4.0.30319.1")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    public enum EtherCATConfigConfigSlaveMailboxProtocol {
        
        /// <remarks/>
        AoE,
        
        /// <remarks/>
        EoE,
        
        /// <remarks/>
        CoE,
        
        /// <remarks/>
        QuameVik,

        /// <remarks/>
        FoE,

        /// <remarks/>
        VoE,
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCode("xsd", "4.0.30319.1")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    public enum EtherCATConfigConfigSlaveMailboxQuameVikInitCmdTransition {
        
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
    [System.CodeDom.Compiler.GeneratedCode("xsd", "4.0.30319.1")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    public enum EtherCATConfigConfigSlavePreviousPortPort {
        
        /// <remarks/>
        B,
        
        /// <remarks/>
        C,
        
        /// <remarks/>
        D,
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCode("xsd", "4.0.30319.1")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(IncludeInSchema=false)]
    public enum ItemsChoiceType {
        
        /// <remarks/>
        Addr,
        
        /// <remarks/>
        Ado,
        
        /// <remarks/>
        Adp,
    }
    
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCode("xsd", "4.0.30319.1")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(IncludeInSchema=false)]
    public enum ItemsChoiceType1 {
        
        /// <remarks/>
        RxPdo,
        
        /// <remarks/>
        TxPdo,
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCode("xsd", "4.0.30319.1")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(IncludeInSchema=false)]
    public enum ItemsChoiceType2 {
        
        /// <remarks/>
        Addr,
        
        /// <remarks/>
        Ado,
        
        /// <remarks/>
        Adp,
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCode("xsd", "4.0.30319.1")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    public enum SyncManagerSettingsType {
        
        /// <remarks/>
        MBoxOut,
        
        /// <remarks/>
        MBoxIn,
        
        /// <remarks/>
        Outputs,
        
        /// <remarks/>
        Inputs,
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCode("xsd", "4.0.30319.1")]
    [System.SerializableAttribute()]
    public enum TransitionType {
        
        /// <remarks/>
        II,
        
        /// <remarks/>
        IP,
        
        /// <remarks/>
        PP,
        
        /// <remarks/>
        PO,
        
        /// <remarks/>
        PS,
        
        /// <remarks/>
        PI,
        
        /// <remarks/>
        SS,
        
        /// <remarks/>
        SP,
        
        /// <remarks/>
        SO,
        
        /// <remarks/>
        SI,
        
        /// <remarks/>
        OS,
        
        /// <remarks/>
        OP,
        
        /// <remarks/>
        OI,
        
        /// <remarks/>
        IB,
        
        /// <remarks/>
        BI,
    }
}
