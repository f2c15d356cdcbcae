using System.Xml.Serialization;

namespace PELTELOR.ElreVia.ProfinetIO.IM
{
/// <remarks/>
[System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.42")]
[System.SerializableAttribute()]
[System.Diagnostics.DebuggerStepThroughAttribute()]
[System.ComponentModel.DesignerCategoryAttribute("code")]
[System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.profibus.com/Document")]
[System.Xml.Serialization.XmlRootAttribute("ValueElement", Namespace="http://www.profibus.com/Document", IsNullable=false)]
public class ValueElementT {
}
}
