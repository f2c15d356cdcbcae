using System.Xml.Serialization;

namespace PELTELOR.ElreVia.ProfinetIO.IM
{
/// <remarks/>
[System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.42")]
[System.SerializableAttribute()]
[System.Diagnostics.DebuggerStepThroughAttribute()]
[System.ComponentModel.DesignerCategoryAttribute("code")]
[System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.profibus.com/Document")]
[System.Xml.Serialization.XmlRootAttribute("PathElement", Namespace="http://www.profibus.com/Document", IsNullable=false)]
public class PathElementT {
    
    private PathElementTPath_elem[] path_elemField;
    
    /// <remarks/>
    [System.Xml.Serialization.XmlElementAttribute("path_elem")]
    public PathElementTPath_elem[] path_elem {
        get {
            return this.path_elemField;
        }
        set {
            this.path_elemField = value;
        }
    }
}

/// <remarks/>
[System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.42")]
[System.SerializableAttribute()]
[System.Diagnostics.DebuggerStepThroughAttribute()]
[System.ComponentModel.DesignerCategoryAttribute("code")]
[System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="http://www.profibus.com/Document")]
public class PathElementTPath_elem {
    
    private string pathnameField;
    
    private object itemField;
    
    /// <remarks/>
    public string pathname {
        get {
            return this.pathnameField;
        }
        set {
            this.pathnameField = value;
        }
    }
    
    /// <remarks/>
    [System.Xml.Serialization.XmlElementAttribute("pathvalue", typeof(string))]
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
