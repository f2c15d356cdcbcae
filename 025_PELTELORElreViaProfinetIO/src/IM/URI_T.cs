using System.Xml.Serialization;

namespace PELTELOR.ElreVia.ProfinetIO.IM
{
/// <remarks/>
[System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.42")]
[System.SerializableAttribute()]
[System.Diagnostics.DebuggerStepThroughAttribute()]
[System.ComponentModel.DesignerCategoryAttribute("code")]
[System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.profibus.com/Document")]
[System.Xml.Serialization.XmlRootAttribute("URI", Namespace="http://www.profibus.com/Document", IsNullable=false)]
public class URI_T {
    
    private string baseURIField;
    
    private object[] itemsField;
    
    private ItemsChoiceType3[] itemsElementNameField;
    
    private string typeField;
    
    /// <remarks/>
    [System.Xml.Serialization.XmlElementAttribute(DataType="anyURI")]
    public string BaseURI {
        get {
            return this.baseURIField;
        }
        set {
            this.baseURIField = value;
        }
    }
    
    /// <remarks/>
    [System.Xml.Serialization.XmlElementAttribute("PathElement", typeof(PathElementT))]
    [System.Xml.Serialization.XmlElementAttribute("QueryElement", typeof(QueryElementT))]
    [System.Xml.Serialization.XmlElementAttribute("urlseparator", typeof(string))]
    [System.Xml.Serialization.XmlElementAttribute("PathSeparator", typeof(string))]
    [System.Xml.Serialization.XmlElementAttribute("paramseparator", typeof(string))]
    [System.Xml.Serialization.XmlElementAttribute("allocator", typeof(string))]
    [System.Xml.Serialization.XmlChoiceIdentifierAttribute("ItemsElementName")]
    public object[] Items {
        get {
            return this.itemsField;
        }
        set {
            this.itemsField = value;
        }
    }
    
    /// <remarks/>
    [System.Xml.Serialization.XmlElementAttribute("ItemsElementName")]
    [System.Xml.Serialization.XmlIgnoreAttribute()]
    public ItemsChoiceType3[] ItemsElementName {
        get {
            return this.itemsElementNameField;
        }
        set {
            this.itemsElementNameField = value;
        }
    }
    
    /// <remarks/>
    [System.Xml.Serialization.XmlAttributeAttribute()]
    public string type {
        get {
            return this.typeField;
        }
        set {
            this.typeField = value;
        }
    }
}
}
