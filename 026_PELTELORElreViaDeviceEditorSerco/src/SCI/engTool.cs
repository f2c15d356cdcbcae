/*
 * Describes a tool by name, version and an optional comment, and maps them to XML elements through
 * XmlSerializer. The serialized data sits in public double-underscore fields, and same-named
 * properties that the serializer ignores wrap them. The constructor starts name and version as
 * empty strings. The comment getter creates its value lazily.
 */
namespace PELTELOR.ElreVia.DeviceEditorSercos3.SCI {
    using System.Xml.Serialization;
    
    
    /// <summary>
    ///This element is used to describe the engineering tool that has created the XML file.
    ///</summary>
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(TypeName="engTool")]
    public class engTool {

        [System.Xml.Serialization.XmlElementAttribute("name", IsNullable=false, Form=System.Xml.Schema.XmlSchemaForm.Qualified, DataType="string")]
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public string __name;

        [System.Xml.Serialization.XmlElementAttribute("version", IsNullable=false, Form=System.Xml.Schema.XmlSchemaForm.Qualified, DataType="string")]
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public string __version;

        /// <summary>
        /// Written with the stringLcId element type. Because IsNullable is false, a null field is
        /// left out of the XML instead of being written as nil.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute("comment", typeof(stringLcId), IsNullable=false, Form=System.Xml.Schema.XmlSchemaForm.Qualified)]
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public stringLcId __comment;

        /// <summary>
        /// With IsNullable false, a null name or version would be omitted on write, so empty
        /// strings make both appear as empty elements.
        /// </summary>
        public engTool() {
            this.name = System.String.Empty;
            this.version = System.String.Empty;
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public string name {
            get {
                return this.__name;
            }
            set {
                this.__name = value;
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public string version {
            get {
                return this.__version;
            }
            set {
                this.__version = value;
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public stringLcId comment {
            // Reading comment creates a new stringLcId when none is set. After any read the field
            // is therefore non-null, and the comment element will be written.
            get {
                if ((this.__comment == null)) {
                    this.__comment = new stringLcId();
                }
                return this.__comment;
            }
            set {
                this.__comment = value;
            }
        }

        public void MakeSchemaCompliant() {
        }
    }
}
