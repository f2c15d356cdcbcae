/*
 * Keeps custom XML as it is: the XmlAnyElement field receives an input element that no other
 * member maps, and writes it back out on serialization.
 */
namespace PELTELOR.ElreVia.DeviceEditorSercos3.SCI {
    using System.Xml.Serialization;
    
    
    /// <summary>
    ///This element is used to store custom data.
    ///</summary>
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(TypeName="variableTypecustom")]
    public class variableTypecustom {

        [System.Xml.Serialization.XmlAnyElementAttribute()]
        public System.Xml.XmlElement Any;

        public variableTypecustom() {
        }
        
        public void MakeSchemaCompliant() {
        }
    }
}
