/*
 * Object model for a slave device entry in the same XML scheme. A slave holds an electronic label,
 * several flags, an address, blocks named cp2, cp3 and cp4, and generic parameters. Fields carry
 * the XmlSerializer mapping and XmlIgnore properties wrap them. Value setters raise the matching
 * Specified flag so that the element is written, and object getters create an empty child on first
 * read. MakeSchemaCompliant flows downward from slave to cp2 to mandatoryParameters, which
 * guarantees at least one SCPclassification entry. cp3 and cp4 are thin wrappers that expose their
 * parameter list through collection-style members.
 */
using System.ComponentModel;
using System.Xml.Serialization;

namespace PELTELOR.ElreVia.DeviceEditorSercos3.SCI
{
	#region declarations
	[System.Xml.Serialization.XmlTypeAttribute(TypeName="slave")]
	[System.SerializableAttribute()]
	public class slave
	{
		[XmlElement(Type=typeof(electronicLabel), ElementName="electronicLabel", IsNullable=false, Form=System.Xml.Schema.XmlSchemaForm.Qualified)]
		[EditorBrowsable(EditorBrowsableState.Advanced)]
		public electronicLabel __electronicLabel;

		[XmlElement(ElementName="optional", DataType="boolean", IsNullable=false, Form=System.Xml.Schema.XmlSchemaForm.Qualified)]
		[EditorBrowsable(EditorBrowsableState.Advanced)]
		public bool __optional;

		[XmlIgnoreAttribute()]
		[EditorBrowsable(EditorBrowsableState.Advanced)]
		public bool __optionalSpecified;

		/// <summary>
		/// XmlSerializer maps the integer datatype to string, so the address is held as text and is
		/// not checked as a number here.
		/// </summary>
		[XmlElement(ElementName="SERCOSaddress", DataType="integer", IsNullable=false, Form=System.Xml.Schema.XmlSchemaForm.Qualified)]
		[EditorBrowsable(EditorBrowsableState.Advanced)]
		public string __SERCOSaddress;

		/// <summary>
		/// The flag starts false, so hotPluggable is omitted until set through the property or read
		/// from XML.
		/// </summary>
		[XmlElement(ElementName="hotPluggable", DataType="boolean", IsNullable=false, Form=System.Xml.Schema.XmlSchemaForm.Qualified)]
		[EditorBrowsable(EditorBrowsableState.Advanced)]
		public bool __hotPluggable;

		[XmlIgnoreAttribute()]
		[EditorBrowsable(EditorBrowsableState.Advanced)]
		public bool __hotPluggableSpecified;

		[XmlElement(ElementName="S_IP_Support", DataType="boolean", IsNullable=false, Form=System.Xml.Schema.XmlSchemaForm.Qualified)]
		[EditorBrowsable(EditorBrowsableState.Advanced)]
		public bool __S_IP_Support;

		[XmlIgnoreAttribute()]
		[EditorBrowsable(EditorBrowsableState.Advanced)]
		public bool __S_IP_SupportSpecified;

		/// <summary>
		/// A null cp2, cp3 or cp4 field is omitted from output; reading the matching property
		/// creates an empty block that is then written.
		/// </summary>
		[XmlElement(Type=typeof(cp2), ElementName="cp2", IsNullable=false, Form=System.Xml.Schema.XmlSchemaForm.Qualified)]
		[EditorBrowsable(EditorBrowsableState.Advanced)]
		public cp2 __cp2;

		[XmlElement(Type=typeof(cp3), ElementName="cp3", IsNullable=false, Form=System.Xml.Schema.XmlSchemaForm.Qualified)]
		[EditorBrowsable(EditorBrowsableState.Advanced)]
		public cp3 __cp3;

		[XmlElement(Type=typeof(cp4), ElementName="cp4", IsNullable=false, Form=System.Xml.Schema.XmlSchemaForm.Qualified)]
		[EditorBrowsable(EditorBrowsableState.Advanced)]
		public cp4 __cp4;

		[XmlElement(Type=typeof(genericParameters), ElementName="genericParameters", IsNullable=false, Form=System.Xml.Schema.XmlSchemaForm.Qualified)]
		[EditorBrowsable(EditorBrowsableState.Advanced)]
		public genericParameters __genericParameters;

	    [XmlIgnore]
		public electronicLabel electronicLabel
		{
			get
			{
				if (__electronicLabel == null)
				{
					__electronicLabel = new electronicLabel();
				}
				return __electronicLabel;
			}
			set 
			{
				__electronicLabel = value; 
			}
		}
	    [XmlIgnore]
		public bool optional
		{
			get { return __optional; }
			set
			{
				__optional = value; 
				__optionalSpecified = true;
			}
		}
	    [XmlIgnore]
		public string SERCOSaddress
		{
			get { return __SERCOSaddress; }
			set
			{
				__SERCOSaddress = value; 
			}
		}
	    [XmlIgnore]
		public bool hotPluggable
		{
			get { return __hotPluggable; }
			set
			{
				__hotPluggable = value; 
				__hotPluggableSpecified = true;
			}
		}
	    [XmlIgnore]
		public bool S_IP_Support
		{
			get { return __S_IP_Support; }
			set
			{
				__S_IP_Support = value; 
				__S_IP_SupportSpecified = true;
			}
		}
	    [XmlIgnore]
		public cp2 cp2
		{
			get
			{
				if (__cp2 == null)
				{
					__cp2 = new cp2();
				}
				return __cp2;
			}
			set 
			{
				__cp2 = value; 
			}
		}
	    [XmlIgnore]
		public cp3 cp3
		{
			get
			{
				if (__cp3 == null)
				{
					__cp3 = new cp3();
				}
				return __cp3;
			}
			set 
			{
				__cp3 = value; 
			}
		}
	    [XmlIgnore]
		public cp4 cp4
		{
			get
			{
				if (__cp4 == null)
				{
					__cp4 = new cp4();
				}
				return __cp4;
			}
			set 
			{
				__cp4 = value; 
			}
		}
	    [XmlIgnore]
		public genericParameters genericParameters
		{
			get
			{
				if (__genericParameters == null)
				{
					__genericParameters = new genericParameters();
				}
				return __genericParameters;
			}
			set 
			{
				__genericParameters = value; 
			}
		}

		/// <summary>
		/// Only SERCOSaddress gets a default. The three boolean flags keep their Specified fields
		/// false, so a new slave writes none of optional, hotPluggable or S_IP_Support until they
		/// are set.
		/// </summary>
		public slave()
		{
			SERCOSaddress = string.Empty;
		}

		/// <summary>
		/// Reading this.cp2 creates the block if it is absent. After this call the slave therefore
		/// has cp2, its mandatoryParameters and at least one SCPclassification; electronicLabel,
		/// cp3, cp4 and genericParameters are not touched.
		/// </summary>
		public void MakeSchemaCompliant()
		{
			this.cp2.MakeSchemaCompliant();
		}
	}

	[System.Xml.Serialization.XmlTypeAttribute(TypeName="electronicLabel")]
	[System.SerializableAttribute()]
	public class electronicLabel
	{
		/// <summary>
		/// Held as string because the integer datatype maps to text in XmlSerializer.
		/// </summary>
		[XmlElement(ElementName="vendorCode", DataType="integer", IsNullable=false, Form=System.Xml.Schema.XmlSchemaForm.Qualified)]
		[EditorBrowsable(EditorBrowsableState.Advanced)]
		public string __vendorCode;

		[XmlElement(ElementName="deviceID", DataType="string", IsNullable=false, Form=System.Xml.Schema.XmlSchemaForm.Qualified)]
		[EditorBrowsable(EditorBrowsableState.Advanced)]
		public string __deviceID;

		/// <summary>
		/// XmlElement on a collection writes each item as a sibling parameter element with no
		/// wrapping element, and reads repeated parameter elements back into the collection.
		/// </summary>
		[XmlElement(Type=typeof(parameterType), ElementName="parameter", IsNullable=false, Form=System.Xml.Schema.XmlSchemaForm.Qualified)]
		[EditorBrowsable(EditorBrowsableState.Advanced)]
		public parameterTypeCollection __parameterCollection;

	    [XmlIgnore]
		public string vendorCode
		{
			get { return __vendorCode; }
			set
			{
				__vendorCode = value; 
			}
		}
	    [XmlIgnore]
		public string deviceID
		{
			get { return __deviceID; }
			set
			{
				__deviceID = value; 
			}
		}
	    /// <summary>
	    /// Created on first read, but an empty collection writes no parameter elements, so unlike
	    /// the object children this read leaves the output unchanged.
	    /// </summary>
	    [XmlIgnore]
		public parameterTypeCollection parameterCollection
		{
			get
			{
				if (__parameterCollection == null)
				{
					__parameterCollection = new parameterTypeCollection();
				}
				return __parameterCollection; 
			}

			set 
			{
				__parameterCollection = value; 
			}
		}

		public void MakeSchemaCompliant()
		{
		}
	}

	[System.Xml.Serialization.XmlTypeAttribute(TypeName="cp2")]
	[System.SerializableAttribute()]
	public class cp2
	{
		[XmlElement(Type=typeof(mandatoryParameters), ElementName="mandatoryParameters", IsNullable=false, Form=System.Xml.Schema.XmlSchemaForm.Qualified)]
		[EditorBrowsable(EditorBrowsableState.Advanced)]
		public mandatoryParameters __mandatoryParameters;

		[XmlElement(Type=typeof(parameterType), ElementName="parameter", IsNullable=false, Form=System.Xml.Schema.XmlSchemaForm.Qualified)]
		[EditorBrowsable(EditorBrowsableState.Advanced)]
		public parameterTypeCollection __parameterCollection;

	    [XmlIgnore]
		public mandatoryParameters mandatoryParameters
		{
			get
			{
				if (__mandatoryParameters == null)
				{
					__mandatoryParameters = new mandatoryParameters();
				}
				return __mandatoryParameters;
			}
			set 
			{
				__mandatoryParameters = value; 
			}
		}
	    [XmlIgnore]
		public parameterTypeCollection parameterCollection
		{
			get
			{
				if (__parameterCollection == null)
				{
					__parameterCollection = new parameterTypeCollection();
				}
				return __parameterCollection; 
			}

			set 
			{
				__parameterCollection = value; 
			}
		}

		/// <summary>
		/// Reading mandatoryParameters creates it if it is null, so the element exists before the
		/// call is passed down.
		/// </summary>
		public void MakeSchemaCompliant()
		{
			this.mandatoryParameters.MakeSchemaCompliant();
		}
	}

	[System.Xml.Serialization.XmlTypeAttribute(TypeName="mandatoryParameters")]
	[System.SerializableAttribute()]
	public class mandatoryParameters
	{
		[XmlElement(ElementName="allowedMstLosses", DataType="unsignedInt", IsNullable=false, Form=System.Xml.Schema.XmlSchemaForm.Qualified)]
		[EditorBrowsable(EditorBrowsableState.Advanced)]
		public uint __allowedMstLosses;

		/// <summary>
		/// Starts true, so allowedMstLosses is always written, including as 0 when never set.
		/// </summary>
		[XmlIgnoreAttribute()]
		[EditorBrowsable(EditorBrowsableState.Advanced)]
		public bool __allowedMstLossesSpecified = true;

		[XmlElement(Type=typeof(FSPTypeVersion), ElementName="FSPTypeVersion", IsNullable=false, Form=System.Xml.Schema.XmlSchemaForm.Qualified)]
		[EditorBrowsable(EditorBrowsableState.Advanced)]
		public FSPTypeVersionCollection __FSPTypeVersionCollection;

		[XmlElement(Type=typeof(stringListType), ElementName="moduleTypeCodes", IsNullable=false, Form=System.Xml.Schema.XmlSchemaForm.Qualified)]
		[EditorBrowsable(EditorBrowsableState.Advanced)]
		public stringListType __moduleTypeCodes;

		[XmlElement(Type=typeof(idnListType), ElementName="functionGroups", IsNullable=false, Form=System.Xml.Schema.XmlSchemaForm.Qualified)]
		[EditorBrowsable(EditorBrowsableState.Advanced)]
		public idnListType __functionGroups;

		[XmlElement(Type=typeof(SCPclassification), ElementName="SCPclassification", IsNullable=false, Form=System.Xml.Schema.XmlSchemaForm.Qualified)]
		[EditorBrowsable(EditorBrowsableState.Advanced)]
		public SCPclassificationCollection __SCPclassificationCollection;

	    [XmlIgnore]
		public uint allowedMstLosses
		{
			get { return __allowedMstLosses; }
			set
			{
				__allowedMstLosses = value; 
				__allowedMstLossesSpecified = true;
			}
		}
	    [XmlIgnore]
		public FSPTypeVersionCollection FSPTypeVersionCollection
		{
			get
			{
				if (__FSPTypeVersionCollection == null)
				{
					__FSPTypeVersionCollection = new FSPTypeVersionCollection();
				}
				return __FSPTypeVersionCollection; 
			}

			set 
			{
				__FSPTypeVersionCollection = value; 
			}
		}
	    [XmlIgnore]
		public stringListType moduleTypeCodes
		{
			get
			{
				if (__moduleTypeCodes == null)
				{
					__moduleTypeCodes = new stringListType();
				}
				return __moduleTypeCodes;
			}
			set 
			{
				__moduleTypeCodes = value; 
			}
		}
	    [XmlIgnore]
		public idnListType functionGroups
		{
			get
			{
				if (__functionGroups == null)
				{
					__functionGroups = new idnListType();
				}
				return __functionGroups;
			}
			set 
			{
				__functionGroups = value; 
			}
		}
	    [XmlIgnore]
		public SCPclassificationCollection SCPclassificationCollection
		{
			get
			{
				if (__SCPclassificationCollection == null)
				{
					__SCPclassificationCollection = new SCPclassificationCollection();
				}
				return __SCPclassificationCollection; 
			}

			set 
			{
				__SCPclassificationCollection = value; 
			}
		}

		/// <summary>
		/// Guarantees at least one SCPclassification. With an empty collection, one entry is added,
		/// made compliant and the method returns. With two entries, nothing is added and each of
		/// the two gets its own call. FSPTypeVersion, moduleTypeCodes and functionGroups are left
		/// as they are.
		/// </summary>
		public void MakeSchemaCompliant()
		{
			if (this.SCPclassificationCollection.Count == 0)
			{
				SCPclassification added = this.SCPclassificationCollection.Add();
				added.MakeSchemaCompliant();
				return;
			}
			foreach (SCPclassification classification in this.SCPclassificationCollection)
			{
				classification.MakeSchemaCompliant();
			}
		}
	}

	[System.Xml.Serialization.XmlTypeAttribute(TypeName="cp3")]
	[System.SerializableAttribute()]
	public class cp3
	{
		/// <summary>
		/// cp3 serializes as repeated parameter elements directly under the cp3 element.
		/// </summary>
		[XmlElement(Type=typeof(parameterType), ElementName="parameter", IsNullable=false, Form=System.Xml.Schema.XmlSchemaForm.Qualified)]
		[EditorBrowsable(EditorBrowsableState.Advanced)]
		public parameterTypeCollection __parameterCollection;

		/// <summary>
		/// DispId -4 is the COM enumerator id, so COM clients can iterate this object, and the
		/// public GetEnumerator also lets C# foreach run over cp3 directly. Every collection-style
		/// member goes through the lazy getter, so even reading Count creates the empty collection.
		/// </summary>
		[System.Runtime.InteropServices.DispIdAttribute(-4)]
		public System.Collections.IEnumerator GetEnumerator()
		{
			return this.parameterCollection.GetEnumerator();
		}

		/// <summary>
		/// Add new element to the collection
		/// </summary>
		public parameterType Add(parameterType obj)
		{
			return this.parameterCollection.Add(obj);
		}

		/// <summary>
		/// Retrieve object with specified index
		/// </summary>
		[XmlIgnore]
		public parameterType this[int index]
		{
			get
			{
				return this.parameterCollection[index];
			}
		}

		/// <summary>
		/// Number of items in the collection
		/// </summary>
		[XmlIgnore]
		public int Count
		{
			get
			{
				return this.parameterCollection.Count;
			}
		}

		/// <summary>
		/// Clear the collection
		/// </summary>
		public void Clear()
		{
			this.parameterCollection.Clear();
		}

		/// <summary>
		/// Remove the object with specified index
		/// </summary>
		public parameterType Remove(int index)
		{
			// Looks the item up by index, then removes that reference and returns it so the caller
			// can keep the removed item.
			parameterType obj = this.parameterCollection[index];
			this.parameterCollection.Remove(obj);
			return obj;
		}
		/// <summary>
		/// Remove the element from the collection
		/// </summary>
		public void Remove(object obj)
		{
			((System.Collections.ArrayList)this.parameterCollection).Remove(obj);
		}
	    [XmlIgnore]
		public parameterTypeCollection parameterCollection
		{
			get
			{
				if (__parameterCollection == null)
				{
					__parameterCollection = new parameterTypeCollection();
				}
				return __parameterCollection; 
			}

			set 
			{
				__parameterCollection = value; 
			}
		}

		public void MakeSchemaCompliant()
		{
		}
	}

	/// <summary>
	/// Same delegation as cp3, applied to its own parameter collection under the cp4 element.
	/// </summary>
	[System.Xml.Serialization.XmlTypeAttribute(TypeName="cp4")]
	[System.SerializableAttribute()]
	public class cp4
	{
		[XmlElement(Type=typeof(parameterType), ElementName="parameter", IsNullable=false, Form=System.Xml.Schema.XmlSchemaForm.Qualified)]
		[EditorBrowsable(EditorBrowsableState.Advanced)]
		public parameterTypeCollection __parameterCollection;

		[System.Runtime.InteropServices.DispIdAttribute(-4)]
		public System.Collections.IEnumerator GetEnumerator()
		{
			return this.parameterCollection.GetEnumerator();
		}

		/// <summary>
		/// Add new element to the collection
		/// </summary>
		public parameterType Add(parameterType obj)
		{
			return this.parameterCollection.Add(obj);
		}

		/// <summary>
		/// Retrieve object with specified index
		/// </summary>
		[XmlIgnore]
		public parameterType this[int index]
		{
			get
			{
				return this.parameterCollection[index];
			}
		}

		/// <summary>
		/// Number of items in the collection
		/// </summary>
		[XmlIgnore]
		public int Count
		{
			get
			{
				return this.parameterCollection.Count;
			}
		}

		/// <summary>
		/// Clear the collection
		/// </summary>
		public void Clear()
		{
			this.parameterCollection.Clear();
		}

		/// <summary>
		/// Remove the object with specified index
		/// </summary>
		public parameterType Remove(int index)
		{
			// Fetches by index first, then removes that reference, and returns it to the caller.
			parameterType obj = this.parameterCollection[index];
			this.parameterCollection.Remove(obj);
			return obj;
		}
		/// <summary>
		/// Remove the element from the collection
		/// </summary>
		public void Remove(object obj)
		{
			((System.Collections.ArrayList)this.parameterCollection).Remove(obj);
		}
	    [XmlIgnore]
		public parameterTypeCollection parameterCollection
		{
			get
			{
				if (__parameterCollection == null)
				{
					__parameterCollection = new parameterTypeCollection();
				}
				return __parameterCollection; 
			}

			set 
			{
				__parameterCollection = value; 
			}
		}

		public void MakeSchemaCompliant()
		{
		}
	}
	#endregion
}
