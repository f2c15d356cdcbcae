/*
 * Holds one mapping of a connection number plus a bit size and bit offset, and carries them to and
 * from XML through XmlSerializer. The serialized values sit in the public double-underscore
 * fields. Same-named properties are ignored by the serializer and only forward to those fields.
 * Each value has a bool companion with a Specified suffix, which tells the serializer whether to
 * write that element. The constructor and every setter set it true, so all three elements are
 * written unless a caller clears a flag.
 */
namespace PELTELOR.ElreVia.DeviceEditorSercos3.SCI {
    using System.Xml.Serialization;
    
    
    /// <summary>
    ///Informations for mapping input/output mapping of a telegram data set to/from connection variables.
    ///</summary>
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(TypeName="connectionMapping")]
    public class connectionMapping {

        /// <summary>
        /// Written as a namespace-qualified unsignedInt element, and uint covers that schema range
        /// of 0 to 4294967295.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute("connectionNumber", IsNullable=false, Form=System.Xml.Schema.XmlSchemaForm.Qualified, DataType="unsignedInt")]
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public uint __connectionNumber;

        /// <summary>
        /// Its name is the field name plus Specified, so the serializer leaves the connectionNumber
        /// element out on write whenever this is false. XmlIgnore keeps the flag itself out of the
        /// XML.
        /// </summary>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public bool __connectionNumberSpecified;

        [System.Xml.Serialization.XmlElementAttribute("bitSize", IsNullable=false, Form=System.Xml.Schema.XmlSchemaForm.Qualified, DataType="unsignedInt")]
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public uint __bitSize;

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public bool __bitSizeSpecified;

        [System.Xml.Serialization.XmlElementAttribute("bitOffset", IsNullable=false, Form=System.Xml.Schema.XmlSchemaForm.Qualified, DataType="unsignedInt")]
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public uint __bitOffset;

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public bool __bitOffsetSpecified;

        /// <summary>
        /// Starting every flag at true makes a fresh object write all three elements, even when
        /// their value is still the default 0.
        /// </summary>
        public connectionMapping() {
            this.__connectionNumberSpecified = true;
            this.__bitSizeSpecified = true;
            this.__bitOffsetSpecified = true;
        }

        /// <summary>
        /// XmlIgnore stops this property from writing a second copy of the element that the field
        /// already writes.
        /// </summary>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public uint connectionNumber {
            get {
                return this.__connectionNumber;
            }
            // Assigning through the property also marks the value as present, so any assignment
            // restores a flag that was cleared.
            set {
                this.__connectionNumber = value;
                this.__connectionNumberSpecified = true;
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public uint bitSize {
            get {
                return this.__bitSize;
            }
            set {
                this.__bitSize = value;
                this.__bitSizeSpecified = true;
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public uint bitOffset {
            get {
                return this.__bitOffset;
            }
            set {
                this.__bitOffset = value;
                this.__bitOffsetSpecified = true;
            }
        }

        public void MakeSchemaCompliant() {
        }

    }
}
