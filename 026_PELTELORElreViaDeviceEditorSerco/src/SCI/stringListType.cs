/*
 * Wraps a dataCollection of strings that XmlSerializer writes as one repeated data element per
 * entry. Every member goes through the dataCollection property. Its getter creates the collection
 * on first use, so the list works before anything is added and after null is assigned.
 * MakeSchemaCompliant adds one empty string to an empty list, so at least one data element is
 * written.
 */
namespace PELTELOR.ElreVia.DeviceEditorSercos3.SCI {
    using System;
    using System.Collections;
    using System.Xml.Serialization;
    
    
    /// <summary>
    ///Use this complex type to group a list of strings under a single element name.
    ///</summary>
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(TypeName="stringListType")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    public class stringListType {

        /// <summary>
        /// Placing XmlElement on the collection writes each entry as its own qualified data element
        /// directly under this type's element, with no wrapper element.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute("data", typeof(string), IsNullable=false, Form=System.Xml.Schema.XmlSchemaForm.Qualified, DataType="string")]
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public dataCollection __dataCollection;

        /// <summary>
        /// DispId -4 marks this as the enumerator for COM clients. It hands back the collection's
        /// own enumerator.
        /// </summary>
        [System.Runtime.InteropServices.DispId(-4)]
        public IEnumerator GetEnumerator() {
            return this.dataCollection.GetEnumerator();
        }

        public string Add(string obj) {
            return this.dataCollection.Add(obj);
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public string this[int index] {
            get {
                return this.dataCollection[index];
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public int Count {
            get {
                return this.dataCollection.Count;
            }
        }

        public void Clear() {
            this.dataCollection.Clear();
        }

        /// <summary>
        /// The entry is found by index and then removed by value, not by position.
        /// </summary>
        public string Remove(int index) {
            string obj = this.dataCollection[index];
            this.dataCollection.Remove(obj);
            return obj;
        }

        /// <summary>
        /// Removes by value through the ArrayList view of the collection, so the argument can be
        /// any object.
        /// </summary>
        public void Remove(object obj) {
            ((System.Collections.ArrayList)(this.dataCollection)).Remove(obj);
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public dataCollection dataCollection {
            get {
                if ((this.__dataCollection == null)) {
                    this.__dataCollection = new dataCollection();
                }
                return this.__dataCollection;
            }
            set {
                this.__dataCollection = value;
            }
        }

        public void MakeSchemaCompliant() {
            // A count of 0 becomes 1 with an empty entry. A list that already has entries is left
            // unchanged.
            if ((this.dataCollection.Count == 0)) {
                this.dataCollection.Add("");
            }
        }
    }
}
