/*
 * Defines two XML-serializable records, consumer and producer, which XmlSerializer maps to and
 * from elements of the same names. Each element value lives in a public double-underscore field
 * that carries the XML attributes, while a matching property without XML mapping wraps it for code
 * use. For value-typed elements, a companion ...Specified flag decides whether XmlSerializer
 * writes the element, and the property setters raise that flag. Data must therefore go through the
 * properties, not the raw fields, to reach the output. The idnList properties create their list on
 * first read, and both constructors start SERCOSaddress as an empty string.
 */
namespace PELTELOR.ElreVia.DeviceEditorSercos3.SCI
{

    using System;
    using System.ComponentModel;
    using System.Xml.Serialization;

    /// <summary>
    /// Consumer side of a connection; unlike producer, it also carries allowedDataLosses and uses
    /// consumeridnList as its IDN list type.
    /// </summary>
    [System.Xml.Serialization.XmlTypeAttribute(TypeName="consumer")]
    [System.Serializable()]
    public class consumer
    {
        /// <summary>
        /// Kept as a string because XmlSerializer maps the schema type integer to string; with
        /// IsNullable false, a null value leaves the element out, which the constructor avoids by
        /// starting it empty.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute(ElementName="SERCOSaddress", Form=System.Xml.Schema.XmlSchemaForm.Qualified, DataType="integer", IsNullable=false)]
        [EditorBrowsable(EditorBrowsableState.Advanced)]
        public string __SERCOSaddress;

        [System.Xml.Serialization.XmlElementAttribute(ElementName="setup", Form=System.Xml.Schema.XmlSchemaForm.Qualified, DataType="unsignedInt", IsNullable=false)]
        [EditorBrowsable(EditorBrowsableState.Advanced)]
        public uint __setup;

        /// <summary>
        /// XmlSerializer writes setup only while this is true, and sets it to true when the element
        /// is read; it is false after construction, so setup is absent until assigned.
        /// </summary>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        [EditorBrowsable(EditorBrowsableState.Advanced)]
        public bool __setupSpecified;

        [System.Xml.Serialization.XmlElementAttribute(ElementName="connectionInstance", Form=System.Xml.Schema.XmlSchemaForm.Qualified, DataType="unsignedByte", IsNullable=false)]
        [EditorBrowsable(EditorBrowsableState.Advanced)]
        public byte __connectionInstance;

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        [EditorBrowsable(EditorBrowsableState.Advanced)]
        public bool __connectionInstanceSpecified;

        /// <summary>
        /// Reference-typed element with no Specified flag: it is written whenever the field is
        /// non-null and omitted when it is null.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute(ElementName="idnList", Form=System.Xml.Schema.XmlSchemaForm.Qualified, IsNullable=false, Type=typeof(consumeridnList))]
        [EditorBrowsable(EditorBrowsableState.Advanced)]
        public consumeridnList __idnList;

        [System.Xml.Serialization.XmlElementAttribute(ElementName="allowedDataLosses", Form=System.Xml.Schema.XmlSchemaForm.Qualified, DataType="unsignedInt", IsNullable=false)]
        [EditorBrowsable(EditorBrowsableState.Advanced)]
        public uint __allowedDataLosses;

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        [EditorBrowsable(EditorBrowsableState.Advanced)]
        public bool __allowedDataLossesSpecified;

        [System.Xml.Serialization.XmlElementAttribute(ElementName="producerCycleTime", Form=System.Xml.Schema.XmlSchemaForm.Qualified, DataType="unsignedInt", IsNullable=false)]
        [EditorBrowsable(EditorBrowsableState.Advanced)]
        public uint __producerCycleTime;

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        [EditorBrowsable(EditorBrowsableState.Advanced)]
        public bool __producerCycleTimeSpecified;

        /// <summary>
        /// Both backing fields of this property carry XmlIgnore, so neither the value nor its flag
        /// is written to XML or filled when reading.
        /// </summary>
        [System.Xml.Serialization.XmlIgnore()]
        public uint assignedConnectionCapability
        {
            get
            {
                return this.__assignedConnectionCapability;
            }
            set
            {
                this.__assignedConnectionCapability = value;
                this.__assignedConnectionCapabilitySpecified = true;
            }
        }
        [System.Xml.Serialization.XmlIgnore()]
        public string SERCOSaddress
        {
            get
            {
                return this.__SERCOSaddress;
            }
            set
            {
                this.__SERCOSaddress = value;
            }
        }
        [System.Xml.Serialization.XmlIgnore()]
        public uint setup
        {
            get
            {
                return this.__setup;
            }
            // Assigning through the property marks the element present; for example, setting setup
            // to 0 still writes a setup element with 0, while leaving it unassigned omits it.
            set
            {
                this.__setup = value;
                this.__setupSpecified = true;
            }
        }
        [System.Xml.Serialization.XmlIgnore()]
        public byte connectionInstance
        {
            get
            {
                return this.__connectionInstance;
            }
            set
            {
                this.__connectionInstance = value;
                this.__connectionInstanceSpecified = true;
            }
        }
        [System.Xml.Serialization.XmlIgnore()]
        public consumeridnList idnList
        {
            get
            {
                // Lazy creation lets callers add entries without a null check, but any read makes
                // __idnList non-null, so the idnList element is written from then on, even when
                // empty.
                if ((this.__idnList == null))
                {
                    this.__idnList = new consumeridnList();
                }
                return this.__idnList;
            }
            // Assigning null clears the field, and the next read creates a fresh list.
            set
            {
                this.__idnList = value;
            }
        }
        [System.Xml.Serialization.XmlIgnore()]
        public uint allowedDataLosses
        {
            get
            {
                return this.__allowedDataLosses;
            }
            set
            {
                this.__allowedDataLosses = value;
                this.__allowedDataLossesSpecified = true;
            }
        }
        [System.Xml.Serialization.XmlIgnore()]
        public uint producerCycleTime
        {
            get
            {
                return this.__producerCycleTime;
            }
            set
            {
                this.__producerCycleTime = value;
                this.__producerCycleTimeSpecified = true;
            }
        }
        /// <summary>
        /// Backing store for assignedConnectionCapability; EditorBrowsable Advanced hides it and
        /// the other double-underscore fields from default IntelliSense listings.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Advanced)]
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public uint __assignedConnectionCapability;

        [EditorBrowsable(EditorBrowsableState.Advanced)]
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool __assignedConnectionCapabilitySpecified;

        public void MakeSchemaCompliant() { }

        /// <summary>
        /// Only SERCOSaddress gets an initial value; numeric fields start at 0 with their Specified
        /// flags false, and __idnList stays null until first read.
        /// </summary>
        public consumer()
        {
            this.__SERCOSaddress = "";
        }

    }

    /// <summary>
    /// Producer side of a connection; same layout as consumer minus allowedDataLosses, and it uses
    /// idnList rather than consumeridnList as its IDN list type.
    /// </summary>
    [System.Xml.Serialization.XmlTypeAttribute(TypeName="producer")]
    [System.Serializable()]
    public class producer
    {
        [EditorBrowsable(EditorBrowsableState.Advanced)]
        [System.Xml.Serialization.XmlElementAttribute(ElementName="SERCOSaddress", Form=System.Xml.Schema.XmlSchemaForm.Qualified, DataType="integer", IsNullable=false)]
        public string __SERCOSaddress;

        [System.Xml.Serialization.XmlElementAttribute(ElementName="setup", Form=System.Xml.Schema.XmlSchemaForm.Qualified, DataType="unsignedInt", IsNullable=false)]
        [EditorBrowsable(EditorBrowsableState.Advanced)]
        public uint __setup;

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        [EditorBrowsable(EditorBrowsableState.Advanced)]
        public bool __setupSpecified;

        [System.Xml.Serialization.XmlElementAttribute(ElementName="producerCycleTime", Form=System.Xml.Schema.XmlSchemaForm.Qualified, DataType="unsignedInt", IsNullable=false)]
        [EditorBrowsable(EditorBrowsableState.Advanced)]
        public uint __producerCycleTime;

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        [EditorBrowsable(EditorBrowsableState.Advanced)]
        public bool __producerCycleTimeSpecified;

        [System.Xml.Serialization.XmlElementAttribute(ElementName="connectionInstance", Form=System.Xml.Schema.XmlSchemaForm.Qualified, DataType="unsignedByte", IsNullable=false)]
        [EditorBrowsable(EditorBrowsableState.Advanced)]
        public byte __connectionInstance;

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        [EditorBrowsable(EditorBrowsableState.Advanced)]
        public bool __connectionInstanceSpecified;

        /// <summary>
        /// Same serialization rule as consumer's list: written when non-null, and the getter below
        /// creates it on first read.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute(ElementName="idnList", Form=System.Xml.Schema.XmlSchemaForm.Qualified, IsNullable=false, Type=typeof(idnList))]
        [EditorBrowsable(EditorBrowsableState.Advanced)]
        public idnList __idnList;

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public uint assignedConnectionCapability
        {
            get
            {
                return this.__assignedConnectionCapability;
            }
            set
            {
                this.__assignedConnectionCapability = value;
                this.__assignedConnectionCapabilitySpecified = true;
            }
        }
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public string SERCOSaddress
        {
            get
            {
                return this.__SERCOSaddress;
            }
            set
            {
                this.__SERCOSaddress = value;
            }
        }
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public uint setup
        {
            get
            {
                return this.__setup;
            }
            set
            {
                this.__setup = value;
                this.__setupSpecified = true;
            }
        }
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public uint producerCycleTime
        {
            get
            {
                return this.__producerCycleTime;
            }
            set
            {
                this.__producerCycleTime = value;
                this.__producerCycleTimeSpecified = true;
            }
        }
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public byte connectionInstance
        {
            get
            {
                return this.__connectionInstance;
            }
            set
            {
                this.__connectionInstance = value;
                this.__connectionInstanceSpecified = true;
            }
        }
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public idnList idnList
        {
            get
            {
                if ((this.__idnList == null))
                {
                    this.__idnList = new idnList();
                }
                return this.__idnList;
            }
            set
            {
                this.__idnList = value;
            }
        }
        /// <summary>
        /// As in consumer, XmlIgnore keeps this value and its flag out of the XML in both
        /// directions.
        /// </summary>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        [EditorBrowsable(EditorBrowsableState.Advanced)]
        public uint __assignedConnectionCapability;

        [EditorBrowsable(EditorBrowsableState.Advanced)]
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool __assignedConnectionCapabilitySpecified;

        public void MakeSchemaCompliant() { }

        /// <summary>
        /// Same start state as consumer: an empty SERCOSaddress, so that element is written, with
        /// every other value unset.
        /// </summary>
        public producer()
        {
            this.__SERCOSaddress = "";
        }
    }
}
