using System;
using System.Xml;
using System.ComponentModel;
using System.Xml.Serialization;
using System.Collections;


namespace PELTELOR.ElreVia.DeviceEditorSercos3.SCI {
    
    
    /// <summary>
	/// Klasse parameterType.
	/// </summary>
	[System.SerializableAttribute()]
	[System.Xml.Serialization.XmlTypeAttribute(TypeName="parameterType")]
    [EditorBrowsable(EditorBrowsableState.Advanced)]
	public class parameterType {
        
	    /// <summary>
		/// Feld für idn.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Advanced)]
		[System.Xml.Serialization.XmlElementAttribute(ElementName="idn", IsNullable=false, Form=System.Xml.Schema.XmlSchemaForm.Qualified, DataType="string")]
		public string __idn;

	    /// <summary>
		/// Feld für action.
		/// </summary>
		[System.Xml.Serialization.XmlElementAttribute(ElementName="action", IsNullable=false, Form=System.Xml.Schema.XmlSchemaForm.Qualified)]
        [EditorBrowsable(EditorBrowsableState.Advanced)]
		public actionType __action;

		/// <summary>
		/// Feld für actionSpecified.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Advanced)]
		[System.Xml.Serialization.XmlIgnoreAttribute()]
		public bool __actionSpecified;

	    /// <summary>
		/// Feld für dbElement.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Advanced)]
		[System.Xml.Serialization.XmlElementAttribute(ElementName="dbElement", IsNullable=false, Form=System.Xml.Schema.XmlSchemaForm.Qualified, DataType="unsignedInt")]
		public uint __dbElement;

		/// <summary>
		/// Feld für dbElementSpecified.
		/// </summary>
		[System.Xml.Serialization.XmlIgnoreAttribute()]
        [EditorBrowsable(EditorBrowsableState.Advanced)]
		public bool __dbElementSpecified;

	    /// <summary>
		/// Feld für comment.
		/// </summary>
		[System.Xml.Serialization.XmlElementAttribute(Type=typeof(stringLcId), ElementName="comment", IsNullable=false, Form=System.Xml.Schema.XmlSchemaForm.Qualified)]
		[EditorBrowsable(EditorBrowsableState.Advanced)]
		public stringLcId __comment;

	    /// <summary>
		/// Feld für byteSize.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Advanced)]
		[System.Xml.Serialization.XmlElementAttribute(ElementName="byteSize", IsNullable=false, Form=System.Xml.Schema.XmlSchemaForm.Qualified, DataType="unsignedInt")]
		public uint __byteSize;

		/// <summary>
		/// Feld für byteSizeSpecified.
		/// </summary>
		[System.Xml.Serialization.XmlIgnoreAttribute()]
		[EditorBrowsable(EditorBrowsableState.Advanced)]
		public bool __byteSizeSpecified;

	    /// <summary>
		/// Feld für abortIfError.
		/// </summary>
		[System.Xml.Serialization.XmlElementAttribute(ElementName="abortIfError", IsNullable=false, Form=System.Xml.Schema.XmlSchemaForm.Qualified, DataType="boolean")]
		[EditorBrowsable(EditorBrowsableState.Advanced)]
		public bool __abortIfError;

		/// <summary>
		/// Feld für abortIfErrorSpecified.
		/// </summary>
		[System.Xml.Serialization.XmlIgnoreAttribute()]
        [EditorBrowsable(EditorBrowsableState.Advanced)]
		public bool __abortIfErrorSpecified;

	    /// <summary>
		/// Feld für gotoIfError.
		/// </summary>
		[System.Xml.Serialization.XmlElementAttribute(ElementName="gotoIfError", IsNullable=false, Form=System.Xml.Schema.XmlSchemaForm.Qualified, DataType="int")]
		[EditorBrowsable(EditorBrowsableState.Advanced)]
		public int __gotoIfError;

		/// <summary>
		/// Feld für gotoIfErrorSpecified.
		/// </summary>
		[System.Xml.Serialization.XmlIgnoreAttribute()]
        [EditorBrowsable(EditorBrowsableState.Advanced)]
		public bool __gotoIfErrorSpecified;

	    /// <summary>
		/// Feld für dataMask.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Advanced)]
		[System.Xml.Serialization.XmlElementAttribute(ElementName="dataMask", IsNullable=false, Form=System.Xml.Schema.XmlSchemaForm.Qualified, DataType="hexBinary")]
		public byte[] __dataMask;

	    /// <summary>
		/// Feld für data.
		/// </summary>
		[System.Xml.Serialization.XmlElementAttribute(ElementName="data", IsNullable=false, Form=System.Xml.Schema.XmlSchemaForm.Qualified, DataType="hexBinary")]
		[EditorBrowsable(EditorBrowsableState.Advanced)]
		public byte[] __data;

		/// <summary>
		/// Das Objekt idn.
		/// </summary>
		[System.Xml.Serialization.XmlIgnoreAttribute()]
		public string idn {
			// Schema-mapped fields carry the XML data; these properties are ignored by the
			// serializer and only wrap them.
			get {
				return this.__idn;
			}
			set {
				this.__idn = value;
			}
		}
        
		/// <summary>
		/// Das Objekt action.
		/// </summary>
		[System.Xml.Serialization.XmlIgnoreAttribute()]
		public actionType action {
			get {
				return this.__action;
			}
			// Setting any value marks the element as specified, so it will be written out even
			// when the value is the default.
			set {
				this.__action = value;
				this.__actionSpecified = true;
			}
		}
        
		/// <summary>
		/// Das Objekt dbElement.
		/// </summary>
		[System.Xml.Serialization.XmlIgnoreAttribute()]
		public uint dbElement {
			get {
				return this.__dbElement;
			}
			// Setting the value also marks it specified; the __dbElementSpecified flag decides
			// whether the element is serialized at all.
			set {
				this.__dbElement = value;
				this.__dbElementSpecified = true;
			}
		}
        
		/// <summary>
		/// Das Objekt comment.
		/// </summary>
		[System.Xml.Serialization.XmlIgnoreAttribute()]
		public stringLcId comment {
			// Never returns null: a missing comment is created on first read, which also makes it
			// serialize afterwards.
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
        
		/// <summary>
		/// Das Objekt byteSize.
		/// </summary>
		[System.Xml.Serialization.XmlIgnoreAttribute()]
		public uint byteSize {
			get {
				return this.__byteSize;
			}
			// Setting the value also marks it specified so the element is serialized.
			set {
				this.__byteSize = value;
				this.__byteSizeSpecified = true;
			}
		}
        
		/// <summary>
		/// Das Objekt abortIfError.
		/// </summary>
		[System.Xml.Serialization.XmlIgnoreAttribute()]
		public bool abortIfError {
			get {
				return this.__abortIfError;
			}
			// Setting the value also marks it specified, so false is then written explicitly
			// instead of being omitted.
			set {
				this.__abortIfError = value;
				this.__abortIfErrorSpecified = true;
			}
		}
        
		/// <summary>
		/// Das Objekt gotoIfError.
		/// </summary>
		[System.Xml.Serialization.XmlIgnoreAttribute()]
		public int gotoIfError {
			get {
				return this.__gotoIfError;
			}
			// Setting the value also marks it specified, so 0 is then written explicitly instead
			// of being omitted.
			set {
				this.__gotoIfError = value;
				this.__gotoIfErrorSpecified = true;
			}
		}
        
		/// <summary>
		/// Das Objekt dataMask.
		/// </summary>
		[System.Xml.Serialization.XmlIgnoreAttribute()]
		public byte[] dataMask {
			get {
				return this.__dataMask;
			}
			set {
				this.__dataMask = value;
			}
		}
        
		/// <summary>
		/// Das Objekt data.
		/// </summary>
		[System.Xml.Serialization.XmlIgnoreAttribute()]
		public byte[] data {
			get {
				return this.__data;
			}
			set {
				this.__data = value;
			}
		}

		/// <summary>
		/// Konstruktor.
		/// </summary>
		public parameterType() {
			// idn starts empty rather than null so the non-nullable idn element is always present.
			this.idn = string.Empty;
			// action is marked specified from construction, so it is serialized even if never
			// assigned.
			this.__actionSpecified = true;
		}

		/// <summary>
		/// Nothing to adjust for this type; kept so callers can invoke it uniformly.
		/// </summary>
		public void MakeSchemaCompliant() {
		}
	}

	/// <summary>
	/// Klasse parameterTypeCollection.
	/// </summary>
	[System.SerializableAttribute()]
	[EditorBrowsable(EditorBrowsableState.Advanced)]
	public class parameterTypeCollection : System.Collections.ArrayList {
        
		/// <summary>
		/// Fügt parameterType in die Collection ein.
		/// </summary>
		/// <param name="obj">parameterType.</param>
		/// <returns>parameterType.</returns>
		public parameterType Add(parameterType obj) {
			// Adds the object and returns it so the call can be chained; null is accepted and
			// stored.
			base.Add(obj);
			return obj;
		}

		/// <summary>
		/// Fügt eine neue parameterTypeCollection in die Collection ein.
		/// </summary>
		/// <returns>Die hinzugefügte Collection.</returns>
		public parameterType Add() {
			// Creates and appends a default parameterType, returning it for filling in.
			return Add(new parameterType());
		}
        
		/// <summary>
		/// Fügt parameterType an einer bestimmten Stelle in der Collection ein.
		/// </summary>
		/// <param name="index">index.</param>
		/// <param name="obj">parameterType.</param>
		public void Insert(int index, parameterType obj) {
			base.Insert(index, obj);
		}
        
		/// <summary>
		/// Löscht parameterType von der Collection.
		/// </summary>
		/// <param name="obj">parameterType.</param>
		public void Remove(parameterType obj) {
			base.Remove(obj);
		}
        
		/// <summary>
		/// Zugriff auf parameterType via Index-Zugriff.
		/// </summary>
		/// <param name="index">Index.</param>
		public new parameterType this[int index] {
			// The cast throws InvalidCastException if a non-parameterType was stored through the
			// untyped ArrayList members.
			get {
				return ((parameterType)(base[index]));
			}
			set {
				base[index] = value;
			}
		}
	}

	/// <summary>
	/// Klasse variableTypeCollection.
	/// </summary>
	[System.SerializableAttribute()]
	[EditorBrowsable(EditorBrowsableState.Advanced)]
	public class variableTypeCollection : System.Collections.ArrayList {
        
		/// <summary>
		/// Fügt variableType in die Collection ein.
		/// </summary>
		/// <param name="obj">variableType.</param>
		/// <returns>variableType.</returns>
		public variableType Add(variableType obj) {
			base.Add(obj);
			return obj;
		}

		/// <summary>
		/// Fügt eine neue variableTypeCollection in die Collection ein.
		/// </summary>
		/// <returns>Die hinzugefügte Collection.</returns>
		public variableType Add() {
			return Add(new variableType());
		}
        
		/// <summary>
		/// Fügt variableType an einer bestimmten Stelle in der Collection ein.
		/// </summary>
		/// <param name="index">index.</param>
		/// <param name="obj">variableType.</param>
		public void Insert(int index, variableType obj) {
			base.Insert(index, obj);
		}
        
		/// <summary>
		/// Löscht variableType von der Collection.
		/// </summary>
		/// <param name="obj">variableType.</param>
		public void Remove(variableType obj) {
			base.Remove(obj);
		}
        
		/// <summary>
		/// Zugriff auf variableType via Index-Zugriff.
		/// </summary>
		/// <param name="index">Index.</param>
		public new variableType this[int index] {
			// The cast throws if the entry is not a variableType, which the untyped base Add
			// allows.
			get {
				return ((variableType)(base[index]));
			}
			set {
				base[index] = value;
			}
		}
	}

	/// <summary>
	/// Klasse idnCollection.
	/// </summary>
	[System.SerializableAttribute()]
	[EditorBrowsable(EditorBrowsableState.Advanced)]
	public class idnCollection : System.Collections.ArrayList {
        
		/// <summary>
		/// Fügt string in die Collection ein.
		/// </summary>
		/// <param name="obj">string.</param>
		/// <returns>string.</returns>
		public string Add(string obj) {
			base.Add(obj);
			return obj;
		}

		/// <summary>
		/// Fügt string an einer bestimmten Stelle in der Collection ein.
		/// </summary>
		/// <param name="index">index.</param>
		/// <param name="obj">string.</param>
		public void Insert(int index, string obj) {
			base.Insert(index, obj);
		}
        
		/// <summary>
		/// Löscht string von der Collection.
		/// </summary>
		/// <param name="obj">string.</param>
		public void Remove(string obj) {
			base.Remove(obj);
		}
        
		/// <summary>
		/// Zugriff auf string via Index-Zugriff.
		/// </summary>
		/// <param name="index">Index.</param>
		public new string this[int index] {
			// The cast throws if the entry is not a string or a null.
			get {
				return ((string)(base[index]));
			}
			set {
				base[index] = value;
			}
		}
	}

	/// <summary>
	/// Klasse slaveCollection.
	/// </summary>
	[System.SerializableAttribute()]
	[EditorBrowsable(EditorBrowsableState.Advanced)]
	public class slaveCollection : System.Collections.ArrayList {
        
		/// <summary>
		/// Fügt slave in die Collection ein.
		/// </summary>
		/// <param name="obj">slave.</param>
		/// <returns>slave.</returns>
		public slave Add(slave obj) {
			base.Add(obj);
			return obj;
		}

		/// <summary>
		/// Fügt eine neue slaveCollection in die Collection ein.
		/// </summary>
		/// <returns>Die hinzugefügte Collection.</returns>
		public slave Add() {
			return Add(new slave());
		}
        
		/// <summary>
		/// Fügt slave an einer bestimmten Stelle in der Collection ein.
		/// </summary>
		/// <param name="index">index.</param>
		/// <param name="obj">slave.</param>
		public void Insert(int index, slave obj) {
			base.Insert(index, obj);
		}
        
		/// <summary>
		/// Löscht slave von der Collection.
		/// </summary>
		/// <param name="obj">slave.</param>
		public void Remove(slave obj) {
			base.Remove(obj);
		}
        
		/// <summary>
		/// Zugriff auf slave via Index-Zugriff.
		/// </summary>
		/// <param name="index">Index.</param>
		public new slave this[int index] {
			// The cast throws if the entry is not a slave.
			get {
				return ((slave)(base[index]));
			}
			set {
				base[index] = value;
			}
		}
	}

	/// <summary>
	/// Klasse dataCollection.
	/// </summary>
	[System.SerializableAttribute()]
	[EditorBrowsable(EditorBrowsableState.Advanced)]
	public class dataCollection : System.Collections.ArrayList {
        
		/// <summary>
		/// Fügt string in die Collection ein.
		/// </summary>
		/// <param name="obj">string.</param>
		/// <returns>string.</returns>
		public string Add(string obj) {
			base.Add(obj);
			return obj;
		}

		/// <summary>
		/// Fügt string an einer bestimmten Stelle in der Collection ein.
		/// </summary>
		/// <param name="index">index.</param>
		/// <param name="obj">string.</param>
		public void Insert(int index, string obj) {
			base.Insert(index, obj);
		}
        
		/// <summary>
		/// Löscht string von der Collection.
		/// </summary>
		/// <param name="obj">string.</param>
		public void Remove(string obj) {
			base.Remove(obj);
		}
        
		/// <summary>
		/// Zugriff auf string via Index-Zugriff.
		/// </summary>
		/// <param name="index">Index.</param>
		public new string this[int index] {
			// The cast throws if the entry is not a string or a null.
			get {
				return ((string)(base[index]));
			}
			set {
				base[index] = value;
			}
		}
	}

	/// <summary>
	/// Klasse connectionCollection.
	/// </summary>
	[System.SerializableAttribute()]
	[EditorBrowsable(EditorBrowsableState.Advanced)]
	public class connectionCollection : System.Collections.ArrayList {
        
		/// <summary>
		/// Fügt connection in die Collection ein.
		/// </summary>
		/// <param name="obj">connection.</param>
		/// <returns>connection.</returns>
		public connection Add(connection obj) {
			base.Add(obj);
			return obj;
		}

		/// <summary>
		/// Fügt eine neue connectionCollection in die Collection ein.
		/// </summary>
		/// <returns>Die hinzugefügte Collection.</returns>
		public connection Add() {
			return Add(new connection());
		}
        
		/// <summary>
		/// Fügt connection an einer bestimmten Stelle in der Collection ein.
		/// </summary>
		/// <param name="index">index.</param>
		/// <param name="obj">connection.</param>
		public void Insert(int index, connection obj) {
			base.Insert(index, obj);
		}
        
		/// <summary>
		/// Löscht connection von der Collection.
		/// </summary>
		/// <param name="obj">connection.</param>
		public void Remove(connection obj) {
			base.Remove(obj);
		}
        
		/// <summary>
		/// Zugriff auf connection via Index-Zugriff.
		/// </summary>
		/// <param name="index">Index.</param>
		public new connection this[int index] {
			// The cast throws if the entry is not a connection.
			get {
				return ((connection)(base[index]));
			}
			set {
				base[index] = value;
			}
		}
	}

	/// <summary>
	/// Klasse masterType.
	/// </summary>
	[System.SerializableAttribute()]
	[System.Xml.Serialization.XmlTypeAttribute(TypeName="masterType")]
	[EditorBrowsable(EditorBrowsableState.Advanced)]
	public class masterType {
        
	    /// <summary>
		/// Feld für info.
		/// </summary>
		[System.Xml.Serialization.XmlElementAttribute(Type=typeof(info), ElementName="info", IsNullable=false, Form=System.Xml.Schema.XmlSchemaForm.Qualified)]
		[EditorBrowsable(EditorBrowsableState.Advanced)]
		public info __info;

	    /// <summary>
		/// Feld für config.
		/// </summary>
		[System.Xml.Serialization.XmlElementAttribute(Type=typeof(config), ElementName="config", IsNullable=false, Form=System.Xml.Schema.XmlSchemaForm.Qualified)]
		[EditorBrowsable(EditorBrowsableState.Advanced)]
		public config __config;

	    /// <summary>
		/// Feld für mandatoryRingParameters.
		/// </summary>
		[System.Xml.Serialization.XmlElementAttribute(Type=typeof(mandatoryRingParameters), ElementName="mandatoryRingParameters", IsNullable=false, Form=System.Xml.Schema.XmlSchemaForm.Qualified)]
		[EditorBrowsable(EditorBrowsableState.Advanced)]
		public mandatoryRingParameters __mandatoryRingParameters;

	    /// <summary>
		/// Feld für ringParameter.
		/// </summary>
		[System.Xml.Serialization.XmlElementAttribute(Type=typeof(parameterType), ElementName="ringParameter", IsNullable=false, Form=System.Xml.Schema.XmlSchemaForm.Qualified)]
		[EditorBrowsable(EditorBrowsableState.Advanced)]
		public parameterTypeCollection __ringParameterCollection;

	    /// <summary>
		/// Feld für slave.
		/// </summary>
		[System.Xml.Serialization.XmlElementAttribute(Type=typeof(slave), ElementName="slave", IsNullable=false, Form=System.Xml.Schema.XmlSchemaForm.Qualified)]
		[EditorBrowsable(EditorBrowsableState.Advanced)]
		public slaveCollection __slaveCollection;

	    /// <summary>
		/// Feld für connection.
		/// </summary>
		[System.Xml.Serialization.XmlElementAttribute(Type=typeof(connection), ElementName="connection", IsNullable=false, Form=System.Xml.Schema.XmlSchemaForm.Qualified)]
		[EditorBrowsable(EditorBrowsableState.Advanced)]
		public connectionCollection __connectionCollection;

	    /// <summary>
		/// Feld für processMapping.
		/// </summary>
		[System.Xml.Serialization.XmlElementAttribute(Type=typeof(processMapping), ElementName="processMapping", IsNullable=false, Form=System.Xml.Schema.XmlSchemaForm.Qualified)]
		[EditorBrowsable(EditorBrowsableState.Advanced)]
		public processMapping __processMapping;

		/// <summary>
		/// Das Objekt info.
		/// </summary>
		[System.Xml.Serialization.XmlIgnoreAttribute()]
		public info info {
			// Every child getter in this type creates its object on first read, so reading a
			// property also makes it serialize.
			get {
				if ((this.__info == null)) {
					this.__info = new info();
				}
				return this.__info;
			}
			set {
				this.__info = value;
			}
		}
        
		/// <summary>
		/// Das Objekt config.
		/// </summary>
		[System.Xml.Serialization.XmlIgnoreAttribute()]
		public config config {
			get {
				if ((this.__config == null)) {
					this.__config = new config();
				}
				return this.__config;
			}
			set {
				this.__config = value;
			}
		}
        
		/// <summary>
		/// Das Objekt mandatoryRingParameters.
		/// </summary>
		[System.Xml.Serialization.XmlIgnoreAttribute()]
		public mandatoryRingParameters mandatoryRingParameters {
			get {
				if ((this.__mandatoryRingParameters == null)) {
					this.__mandatoryRingParameters = new mandatoryRingParameters();
				}
				return this.__mandatoryRingParameters;
			}
			set {
				this.__mandatoryRingParameters = value;
			}
		}
        
		/// <summary>
		/// Das Objekt ringParameterCollection.
		/// </summary>
		[System.Xml.Serialization.XmlIgnoreAttribute()]
		public parameterTypeCollection ringParameterCollection {
			// Created on first read, so an unread collection stays null and no ringParameter
			// elements are written.
			get {
				if ((this.__ringParameterCollection == null)) {
					this.__ringParameterCollection = new parameterTypeCollection();
				}
				return this.__ringParameterCollection;
			}
			set {
				this.__ringParameterCollection = value;
			}
		}
        
		/// <summary>
		/// Das Objekt slaveCollection.
		/// </summary>
		[System.Xml.Serialization.XmlIgnoreAttribute()]
		public slaveCollection slaveCollection {
			get {
				if ((this.__slaveCollection == null)) {
					this.__slaveCollection = new slaveCollection();
				}
				return this.__slaveCollection;
			}
			set {
				this.__slaveCollection = value;
			}
		}
        
		/// <summary>
		/// Das Objekt connectionCollection.
		/// </summary>
		[System.Xml.Serialization.XmlIgnoreAttribute()]
		public connectionCollection connectionCollection {
			get {
				if ((this.__connectionCollection == null)) {
					this.__connectionCollection = new connectionCollection();
				}
				return this.__connectionCollection;
			}
			set {
				this.__connectionCollection = value;
			}
		}
        
		/// <summary>
		/// Das Objekt processMapping.
		/// </summary>
		[System.Xml.Serialization.XmlIgnoreAttribute()]
		public processMapping processMapping {
			get {
				if ((this.__processMapping == null)) {
					this.__processMapping = new processMapping();
				}
				return this.__processMapping;
			}
			set {
				this.__processMapping = value;
			}
		}

		/// <summary>
		/// Konstruktor.
		/// </summary>
		public masterType() {
		}

		/// <summary>
		/// Reading config and mandatoryRingParameters here creates them if absent, so both elements
		/// are always present after this call.
		/// </summary>
		public void MakeSchemaCompliant() {
			this.config.MakeSchemaCompliant();
			this.mandatoryRingParameters.MakeSchemaCompliant();
		}
	}

	/// <summary>
	/// Klasse info.
	/// </summary>
	[System.SerializableAttribute()]
	[System.Xml.Serialization.XmlTypeAttribute(TypeName="info")]
	public class info {
        
	    /// <summary>
		/// Feld für name.
		/// </summary>
		[System.Xml.Serialization.XmlElementAttribute(ElementName="name", IsNullable=false, Form=System.Xml.Schema.XmlSchemaForm.Qualified, DataType="string")]
		[EditorBrowsable(EditorBrowsableState.Advanced)]
		public string __name;

	    /// <summary>
		/// Feld für vendorCode.
		/// </summary>
		[System.Xml.Serialization.XmlElementAttribute(ElementName="vendorCode", IsNullable=false, Form=System.Xml.Schema.XmlSchemaForm.Qualified, DataType="integer")]
		[EditorBrowsable(EditorBrowsableState.Advanced)]
		public string __vendorCode;

	    /// <summary>
		/// Feld für deviceID.
		/// </summary>
		[System.Xml.Serialization.XmlElementAttribute(ElementName="deviceID", IsNullable=false, Form=System.Xml.Schema.XmlSchemaForm.Qualified, DataType="string")]
		[EditorBrowsable(EditorBrowsableState.Advanced)]
		public string __deviceID;

	    /// <summary>
		/// Feld für firmwareVersion.
		/// </summary>
		[System.Xml.Serialization.XmlElementAttribute(ElementName="firmwareVersion", IsNullable=false, Form=System.Xml.Schema.XmlSchemaForm.Qualified, DataType="string")]
		[EditorBrowsable(EditorBrowsableState.Advanced)]
		public string __firmwareVersion;

		/// <summary>
		/// Das Objekt name.
		/// </summary>
		[System.Xml.Serialization.XmlIgnoreAttribute()]
		public string name {
			get {
				return this.__name;
			}
			set {
				this.__name = value;
			}
		}
        
		/// <summary>
		/// Das Objekt vendorCode.
		/// </summary>
		[System.Xml.Serialization.XmlIgnoreAttribute()]
		public string vendorCode {
			get {
				return this.__vendorCode;
			}
			set {
				this.__vendorCode = value;
			}
		}
        
		/// <summary>
		/// Das Objekt deviceID.
		/// </summary>
		[System.Xml.Serialization.XmlIgnoreAttribute()]
		public string deviceID {
			get {
				return this.__deviceID;
			}
			set {
				this.__deviceID = value;
			}
		}
        
		/// <summary>
		/// Das Objekt firmwareVersion.
		/// </summary>
		[System.Xml.Serialization.XmlIgnoreAttribute()]
		public string firmwareVersion {
			get {
				return this.__firmwareVersion;
			}
			set {
				this.__firmwareVersion = value;
			}
		}

		/// <summary>
		/// Konstruktor.
		/// </summary>
		public info() {
			// name and firmwareVersion start empty so their elements are always emitted;
			// vendorCode and deviceID stay null and are omitted until set.
			this.name = string.Empty;
			this.firmwareVersion = string.Empty;
		}

		/// <summary>
		/// Nothing to adjust for this type; kept so callers can invoke it uniformly.
		/// </summary>
		public void MakeSchemaCompliant() {
		}
	}

	/// <summary>
	/// Klasse SCPclassificationCollection.
	/// </summary>
	[System.SerializableAttribute()]
	[EditorBrowsable(EditorBrowsableState.Advanced)]
	public class SCPclassificationCollection : System.Collections.ArrayList {
        
		/// <summary>
		/// Fügt SCPclassification in die Collection ein.
		/// </summary>
		/// <param name="obj">SCPclassification.</param>
		/// <returns>SCPclassification.</returns>
		public SCPclassification Add(SCPclassification obj) {
			base.Add(obj);
			return obj;
		}

		/// <summary>
		/// Fügt eine neue SCPclassificationCollection in die Collection ein.
		/// </summary>
		/// <returns>Die hinzugefügte Collection.</returns>
		public SCPclassification Add() {
			return Add(new SCPclassification());
		}
        
		/// <summary>
		/// Fügt SCPclassification an einer bestimmten Stelle in der Collection ein.
		/// </summary>
		/// <param name="index">index.</param>
		/// <param name="obj">SCPclassification.</param>
		public void Insert(int index, SCPclassification obj) {
			base.Insert(index, obj);
		}
        
		/// <summary>
		/// Löscht SCPclassification von der Collection.
		/// </summary>
		/// <param name="obj">SCPclassification.</param>
		public void Remove(SCPclassification obj) {
			base.Remove(obj);
		}
        
		/// <summary>
		/// Zugriff auf SCPclassification via Index-Zugriff.
		/// </summary>
		/// <param name="index">Index.</param>
		public new SCPclassification this[int index] {
			get {
				return ((SCPclassification)(base[index]));
			}
			set {
				base[index] = value;
			}
		}
	}

	/// <summary>
	/// Klasse offsetInsideIDNCollection.
	/// </summary>
	[System.SerializableAttribute()]
	[EditorBrowsable(EditorBrowsableState.Advanced)]
	public class offsetInsideIDNCollection : System.Collections.ArrayList {
        
		/// <summary>
		/// Fügt uint in die Collection ein.
		/// </summary>
		/// <param name="obj">uint.</param>
		/// <returns>uint.</returns>
		public uint Add(uint obj) {
			// The uint is boxed into the ArrayList; Remove compares by value, so it drops the
			// first equal entry.
			base.Add(obj);
			return obj;
		}

		/// <summary>
		/// Fügt eine neue offsetInsideIDNCollection in die Collection ein.
		/// </summary>
		/// <returns>Die hinzugefügte Collection.</returns>
		public uint Add() {
			// Appends a 0 and returns it.
			return Add(default(uint));
		}
        
		/// <summary>
		/// Fügt uint an einer bestimmten Stelle in der Collection ein.
		/// </summary>
		/// <param name="index">index.</param>
		/// <param name="obj">uint.</param>
		public void Insert(int index, uint obj) {
			base.Insert(index, obj);
		}
        
		/// <summary>
		/// Löscht uint von der Collection.
		/// </summary>
		/// <param name="obj">uint.</param>
		public void Remove(uint obj) {
			base.Remove(obj);
		}
        
		/// <summary>
		/// Zugriff auf uint via Index-Zugriff.
		/// </summary>
		/// <param name="index">Index.</param>
		public new uint this[int index] {
			// Unboxing throws if the stored item is not exactly a uint, for example an int added
			// through the base class.
			get {
				return ((uint)(base[index]));
			}
			set {
				base[index] = value;
			}
		}
	}

	/// <summary>
	/// Klasse FSPTypeVersionCollection.
	/// </summary>
	[System.SerializableAttribute()]
	[EditorBrowsable(EditorBrowsableState.Advanced)]
	public class FSPTypeVersionCollection : System.Collections.ArrayList {
        
		/// <summary>
		/// Fügt FSPTypeVersion in die Collection ein.
		/// </summary>
		/// <param name="obj">FSPTypeVersion.</param>
		/// <returns>FSPTypeVersion.</returns>
		public FSPTypeVersion Add(FSPTypeVersion obj) {
			base.Add(obj);
			return obj;
		}

		/// <summary>
		/// Fügt eine neue FSPTypeVersionCollection in die Collection ein.
		/// </summary>
		/// <returns>Die hinzugefügte Collection.</returns>
		public FSPTypeVersion Add() {
			return Add(new FSPTypeVersion());
		}
        
		/// <summary>
		/// Fügt FSPTypeVersion an einer bestimmten Stelle in der Collection ein.
		/// </summary>
		/// <param name="index">index.</param>
		/// <param name="obj">FSPTypeVersion.</param>
		public void Insert(int index, FSPTypeVersion obj) {
			base.Insert(index, obj);
		}
        
		/// <summary>
		/// Löscht FSPTypeVersion von der Collection.
		/// </summary>
		/// <param name="obj">FSPTypeVersion.</param>
		public void Remove(FSPTypeVersion obj) {
			base.Remove(obj);
		}
        
		/// <summary>
		/// Zugriff auf FSPTypeVersion via Index-Zugriff.
		/// </summary>
		/// <param name="index">Index.</param>
		public new FSPTypeVersion this[int index] {
			// The cast throws if the entry is not an FSPTypeVersion.
			get {
				return ((FSPTypeVersion)(base[index]));
			}
			set {
				base[index] = value;
			}
		}
	}

	/// <summary>
	/// Klasse lengthCollection.
	/// </summary>
	[System.SerializableAttribute()]
	[EditorBrowsable(EditorBrowsableState.Advanced)]
	public class lengthCollection : System.Collections.ArrayList {
        
		/// <summary>
		/// Fügt uint in die Collection ein.
		/// </summary>
		/// <param name="obj">uint.</param>
		/// <returns>uint.</returns>
		public uint Add(uint obj) {
			base.Add(obj);
			return obj;
		}

		/// <summary>
		/// Fügt eine neue lengthCollection in die Collection ein.
		/// </summary>
		/// <returns>Die hinzugefügte Collection.</returns>
		public uint Add() {
			// Appends a 0 and returns it.
			return Add(default(uint));
		}
        
		/// <summary>
		/// Fügt uint an einer bestimmten Stelle in der Collection ein.
		/// </summary>
		/// <param name="index">index.</param>
		/// <param name="obj">uint.</param>
		public void Insert(int index, uint obj) {
			base.Insert(index, obj);
		}
        
		/// <summary>
		/// Löscht uint von der Collection.
		/// </summary>
		/// <param name="obj">uint.</param>
		public void Remove(uint obj) {
			base.Remove(obj);
		}
        
		/// <summary>
		/// Zugriff auf uint via Index-Zugriff.
		/// </summary>
		/// <param name="index">Index.</param>
		public new uint this[int index] {
			// Unboxing throws if the stored item is not exactly a uint.
			get {
				return ((uint)(base[index]));
			}
			set {
				base[index] = value;
			}
		}
	}

	/// <summary>
	/// Klasse consumerCollection.
	/// </summary>
	[System.SerializableAttribute()]
	[EditorBrowsable(EditorBrowsableState.Advanced)]
	public class consumerCollection : System.Collections.ArrayList {
        
		/// <summary>
		/// Fügt consumer in die Collection ein.
		/// </summary>
		/// <param name="obj">consumer.</param>
		/// <returns>consumer.</returns>
		public consumer Add(consumer obj) {
			base.Add(obj);
			return obj;
		}

		/// <summary>
		/// Fügt eine neue consumerCollection in die Collection ein.
		/// </summary>
		/// <returns>Die hinzugefügte Collection.</returns>
		public consumer Add() {
			return Add(new consumer());
		}
        
		/// <summary>
		/// Fügt consumer an einer bestimmten Stelle in der Collection ein.
		/// </summary>
		/// <param name="index">index.</param>
		/// <param name="obj">consumer.</param>
		public void Insert(int index, consumer obj) {
			base.Insert(index, obj);
		}
        
		/// <summary>
		/// Löscht consumer von der Collection.
		/// </summary>
		/// <param name="obj">consumer.</param>
		public void Remove(consumer obj) {
			base.Remove(obj);
		}
        
		/// <summary>
		/// Zugriff auf consumer via Index-Zugriff.
		/// </summary>
		/// <param name="index">Index.</param>
		public new consumer this[int index] {
			// The cast throws if the entry is not a consumer.
			get {
				return ((consumer)(base[index]));
			}
			set {
				base[index] = value;
			}
		}
	}
}
