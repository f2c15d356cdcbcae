using System.Xml.Serialization;

namespace PELTELOR.ElreVia.ProfinetIO.IM
{
/// <remarks/>
[System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.42")]
[System.SerializableAttribute()]
[System.Diagnostics.DebuggerStepThroughAttribute()]
[System.ComponentModel.DesignerCategoryAttribute("code")]
[System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.profibus.com/Document")]
[System.Xml.Serialization.XmlRootAttribute("QueryElement", Namespace="http://www.profibus.com/Document", IsNullable=false)]
public class QueryElementT {
    
    private QueryElementTQuery_elem[] query_elemField;
    
    /// <remarks/>
    [System.Xml.Serialization.XmlElementAttribute("query_elem")]
    public QueryElementTQuery_elem[] query_elem {
        get {
            return this.query_elemField;
        }
        set {
            this.query_elemField = value;
        }
    }
}

/// <remarks/>
[System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.42")]
[System.SerializableAttribute()]
[System.Diagnostics.DebuggerStepThroughAttribute()]
[System.ComponentModel.DesignerCategoryAttribute("code")]
[System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="http://www.profibus.com/Document")]
public class QueryElementTQuery_elem {
    
    private string paramnameField;
    
    private object itemField;
    
    /// <remarks/>
    public string paramname {
        get {
            return this.paramnameField;
        }
        set {
            this.paramnameField = value;
        }
    }
    
    /// <remarks/>
    [System.Xml.Serialization.XmlElementAttribute("paramvalue", typeof(string))]
    [System.Xml.Serialization.XmlAnyElementAttribute()]
    public object Item {
        get {
            return this.itemField;
        }
        set {
            this.itemField = value;
        }
    }
}
}
