/*
 * Holds the parsed data of one device or module description and serves it through the device
 * description interfaces. LoadFromXml walks an XmlReader positioned on a description element. It
 * fills connectors, logical devices, functional attributes, child objects, compatible versions and
 * dependent devices, and hands any other top-level element to the subclass through
 * ReadUnhandledToplevelNode. The full XML node is loaded lazily: DeviceNode reads the description
 * file from the repository location and checks its signature. ReadDeviceDescription then fills the
 * string tables and assigns device nodes to this description and its modules. The device object is
 * likewise created on first access through an object factory.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using System.Xml.Schema;
using System.Xml.XPath;
using System.Security.Cryptography;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Security;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.DeviceObject;

namespace PELTELOR.ElreVia.DeviceRepository
{	
	internal abstract class DeviceDescriptionBase : IDeviceDescription11, IDisposable
	{	
		// true once the device node was found to have no <ExtendedSettings> child
		private bool _bHasNoExtendedSettings;	
		
		#region Fields
			
		/// <summary>
		/// Set by the subclass constructors before LoadFromXml runs, and extended later with
		/// Strings tables by ReadDeviceDescription.
		/// </summary>
		protected LocalizedStringTable _strings;
		
		public DeviceIdentification _identification;
		private DeviceInfo _info;
		/// <summary>
		/// Filled lazily by ReadDeviceDescription; for a module, the owning device assigns it while
		/// reading its Modules section. Dispose clears it.
		/// </summary>
		public XmlElement _deviceNode;
		public IRepositorySource _location;
		private ConnectorList _connectors = new ConnectorList();
		private LogicalDeviceList _logicalDevices = new LogicalDeviceList();
		private RepositoryFileReferenceCollection _fileRefs = new RepositoryFileReferenceCollection();
		private LDictionary<string, string> _htAttributes = new LDictionary<string, string>();

		private LList<string> _liCompatibleVersions = new LList<string>();
		private bool _bHideInCatalogue;

		private System.Version _importPlugVersion = new System.Version(3, 4, 3, 0);

		private bool _bExternalConverterPluginVersionSpecified;
		private System.Version _externalConverterPlugVersion = new System.Version(3, 5, 2, 0);
		private bool _bExternalConverterInvalid;

		private bool _bDevDescInvalid;

		private LList<DeviceIdentification> _alDependentDevices = new LList<DeviceIdentification>();
		private IDeviceObject _deviceObject;

		/// <summary>
		/// Child objects from the Functional section, keyed by object GUID; when a GUID repeats,
		/// the first entry wins.
		/// </summary>
		private LDictionary<Guid, string> _htChildObjects = new LDictionary<Guid,string>();
		
		// <ChildObjects>(<ChildObject>(<ObjectGuid>xxxx</ObjectGuid>,<ObjectName>xxxx</ObjectName>)*)?
		private bool _bAutoInsertDependentDevices;

		#endregion Fields

		#region Construction / Destruction
		
		internal DeviceDescriptionBase()
			
		{
		}
		
		protected abstract void ReadUnhandledToplevelNode(XmlReader reader);
		
		/// <summary>
		/// Expects the reader on the description element and leaves it after that element. Each
		/// branch must consume its whole element, otherwise the loop would read the same node
		/// again; non-element nodes such as whitespace are skipped. The owner is passed to each
		/// Connector so that connectors refer to the concrete description being loaded.
		/// </summary>
		internal void LoadFromXml(LocalizedStringTable stringTable, LocalizedFileTable fileTable, XmlReader reader, PELTELOR.ElreVia.DeviceObject.IRepositorySource location, DeviceDescriptionBase owner)
		{
			string stHideInCatalogue = reader.GetAttribute("hideInCatalogue");
			_location = location;
			if (stHideInCatalogue != null)
			{
				// Any value other than "1" or a case-insensitive "true" clears the flag; if the
				// attribute is absent, the flag stays false.
				if (stHideInCatalogue == "1" || stHideInCatalogue.ToUpperInvariant() == "TRUE")
				{
					_bHideInCatalogue = true;
				}
				else
				{
					_bHideInCatalogue = false;
				}
			}
			
			if (!reader.IsEmptyElement) //<DeviceDescription>
			{
				reader.Read(); //<DeviceInfo> or <DeviceIdentification> or <Connectors> or <Buses> or <LogicalDevice> or <Functional> or <CompatibleVersions>
				while(reader.NodeType != XmlNodeType.EndElement && reader.NodeType != XmlNodeType.None )
				{
					if (reader.NodeType == XmlNodeType.Element)
					{
						switch (reader.Name)
						{
							case "DeviceInfo":
								// The device type is only known if DeviceIdentification came
								// earlier in the document. If DeviceInfo comes first, or the
								// identification is a module one, DeviceInfo receives -1.
								int nDevType = -1;
								if ( _identification != null && !(_identification is IModuleIdentification))
								{
									nDevType = _identification.Type;
								}
								_info = new DeviceInfo(stringTable, fileTable, reader, location, nDevType);
								break;
							// Connectors may appear inside a group or directly under the
							// description; both are collected into the same list.
							case "ConnectorGroup":
								if (!reader.IsEmptyElement)
								{
									reader.Read(); //<Connector>
									while (reader.NodeType != XmlNodeType.EndElement && reader.NodeType != XmlNodeType.None)
									{
										if (reader.NodeType == XmlNodeType.Element)
										{
											switch (reader.Name)
											{
												case "Connector":
													this._connectors.Add(new Connector(stringTable, reader, owner));
													break;
												default:
													reader.Skip();
													break;
											}
										}
										else
										{
											reader.Skip();
										}
									}
								}
								// For a non-empty group this consumes the closing tag; for an
								// empty one it steps past the element itself. Both cases leave the
								// reader on the next sibling.
								reader.Read(); // </ConnectorGroup>
								break;
							case "Connector":
								this._connectors.Add(new Connector(stringTable, reader, owner));
								break;
							case "LogicalDevice":
								this._logicalDevices.Add(new LogicalDevice(reader));
								break;
							case "Functional":
								if (!reader.IsEmptyElement)
								{
									reader.Read(); //<Attribute> or <ChildObject>
									while(reader.NodeType != XmlNodeType.EndElement && reader.NodeType != XmlNodeType.None )
									{
										if (reader.NodeType == XmlNodeType.Element)
										{
											switch (reader.Name)
											{
												case "Attribute":
													string name = reader.GetAttribute("name");
													_htAttributes.Add(name, reader.ReadElementString());
													break;
												case "ChildObject":
													Guid guid = Guid.Empty;
													string objectname = null;
													if (!reader.IsEmptyElement)
													{
														reader.Read(); //<ObjectGuid> or <ObjectName>
														while (reader.NodeType != XmlNodeType.EndElement && reader.NodeType != XmlNodeType.None)
														{
															if (reader.NodeType == XmlNodeType.Element)
															{
																switch(reader.Name)
																{
																	case "ObjectGuid":
																		// A malformed GUID string makes the Guid constructor
																		// throw a FormatException, which aborts the whole
																		// load.
																		guid = new Guid(reader.ReadElementString());
																		break;
																	case "ObjectName":
																		objectname = reader.ReadElementString();
																		break;
																	default:
																		reader.Skip();
																		break;
																}
															}
															else
															{
																reader.Skip();
															}
														}
													}
													reader.Read(); //</ChildObject>
													// A child object is kept only if it has a non-empty
													// name and a non-empty GUID. For a repeated GUID the
													// first name stays: two entries with the same GUID
													// named A and then B keep A.
													if (!String.IsNullOrEmpty(objectname) && guid != Guid.Empty && !_htChildObjects.ContainsKey(guid))
													{
														_htChildObjects.Add(guid, objectname);
													}
													break;
												default:
													reader.Skip();
													break;
											}
										}
										else
										{
											reader.Skip();
										}
									}
								}
								reader.Read(); // </Functional>
								break;								
							case "CompatibleVersions" :
								
								if (!reader.IsEmptyElement)
								{
									reader.Read(); //<Version>
								
									while(reader.NodeType != XmlNodeType.EndElement && reader.NodeType != XmlNodeType.None )
									{
										if (reader.NodeType == XmlNodeType.Element)
										{
											switch (reader.Name)
											{
												case "Version":
													
													_liCompatibleVersions.Add(reader.ReadElementString());
													break;
												default:
													reader.Skip();
													break;
											}
										}
										else
										{
											reader.Skip();
										}
									}
								}
								reader.Read(); //</CompatibleVersions>
								break;
							case "DependentDevice":
								if (!reader.IsEmptyElement)
								{
									// bool.TryParse accepts "true" or "false" in any case, and an
									// unparsable value yields false. For an empty DependentDevice
									// element the flag is left unchanged.
									string stAutoInsert = reader.GetAttribute("AutoInsertDependentDevices");
									_bAutoInsertDependentDevices = false;
									if (!string.IsNullOrEmpty(stAutoInsert))
										bool.TryParse(stAutoInsert, out _bAutoInsertDependentDevices);

									reader.Read(); //<DeviceIdentification> or <ModuleIdentification>
									while(reader.NodeType != XmlNodeType.EndElement && reader.NodeType != XmlNodeType.None )
									{
										// Only DeviceIdentification children are collected;
										// ModuleIdentification and any other element are skipped.
										if (reader.NodeType == XmlNodeType.Element && reader.Name == "DeviceIdentification")
										{
											DeviceIdentification devId = new DeviceIdentification(reader);
											if (devId != null)
												_alDependentDevices.Add(devId);
										}
										else
										{
											reader.Skip();
										}
									}
								}
								reader.Read(); // </DependentDevice>
								break;
							
							default:
								// Any element not handled here, including the identification
								// element, goes to the subclass, which must also consume it.
								ReadUnhandledToplevelNode(reader);
								break;
						}
					}
					else
					{
						reader.Skip();
					}
				}
				
				// These checks run only for a non-empty element, so an empty description element
				// passes without an identification or info.
				if (this._identification == null)
					throw new XmlException("Missing element <DeviceIdentification>");
				if (this._info == null)
					throw new XmlException("Missing element <DeviceInfo>");
			} // !reader.IsEmptyElement

			// Moves past the closing tag, or past the element itself when it was empty.
			reader.Read();
		}
		
		#endregion Construction / Destruction
		
		#region IDeviceDescription Members

		
		/// <summary>
		/// Two descriptions are equal when their identifications are equal, which matches
		/// GetHashCode.
		/// </summary>
		public override bool Equals(object obj)
		{
			IDeviceDescription dd = obj as IDeviceDescription;
			if (dd == null)
				throw new ArgumentException("'obj' is null or not of type IDeviceDescription");
			
			return this.DeviceIdentification.Equals(dd.DeviceIdentification);
		}
	
		public override int GetHashCode()
		{
			return this.DeviceIdentification.GetHashCode();
		}
		
		
		/// <summary>
		/// A null argument keeps the current collection.
		/// </summary>
		public void SetFileReferences(RepositoryFileReferenceCollection fileRefs)
		{
			if (fileRefs != null)
				this._fileRefs = fileRefs;
		}
		
		#endregion
		
		#region IDeviceDescription Members

		public PELTELOR.ElreVia.Core.Device.IDeviceIdentification DeviceIdentification
		{
			get 
			{
				return this._identification;
			}
		}

		public PELTELOR.ElreVia.DeviceObject.IDeviceInfo DeviceInfo
		{
			get 
			{
				return this._info;
			}
		}

		public PELTELOR.ElreVia.DeviceObject.IRepositoryFileReferenceCollection FileReferences
		{
			get 
			{
				return this._fileRefs;
			}
		}

		public PELTELOR.ElreVia.DeviceObject.IConnectorCollection Connectors
		{
			get 
			{
				return this._connectors;
			}
		}

		/// <summary>
		/// The parameter set, attributes, custom items and both string tables return null whenever
		/// the device object could not be created.
		/// </summary>
		public PELTELOR.ElreVia.DeviceObject.IParameterSet DeviceParameterSet
		{
			get 
			{
				if(this.DeviceObject != null)
					return this.DeviceObject.DeviceParameterSet;
				return null;
			}
		}
		
		public PELTELOR.ElreVia.DeviceObject.IDeviceAttributesCollection Attributes
		{
			get
			{
				if (this.DeviceObject != null)
					return this.DeviceObject.Attributes;
				return null;
			}
		}

		public bool HideInCatalogue
		{
			get
			{
				return this._bHideInCatalogue;
			}
		}

		/// <summary>
		/// A device may be placed at top level only if none of its connectors uses the logical IO
		/// or logical exchange interface (compared case-insensitively) and none has the child role.
		/// A device with no connectors is allowed.
		/// </summary>
		public bool AllowTopLevel
		{
			get 
			{
				if (Connectors != null)
				{
					foreach (IConnector conn in Connectors)
					{
						if (conn.Interface.ToLowerInvariant().Equals("common.logicalio"))
						{
							return false;
						}
						if (conn.Interface.ToLowerInvariant().Equals("common.logicalexchange"))
						{
							return false;
						}
						if ((ConnectorRole)conn.ConnectorRole == ConnectorRole.Child)
						{
							return false;
						}
					}
				}
				return true;
			}
		}
		
		public ICustomItemList CustomItems
		{
			get 
			{
				if(DeviceObject != null)
					return DeviceObject.CustomItems;
				return null;
			}
		}

		/// <summary>
		/// Returns the first child with the given name and namespace under the ExtendedSettings
		/// element of the device's XML node. If the node has no ExtendedSettings element at all,
		/// the flag is set and later calls return null without fetching the node again. A missing
		/// named child does not set the flag.
		/// </summary>
		public XPathNavigator GetExtendedSettings(String name, String namespaceUri)
		{
			if (!this._bHasNoExtendedSettings)
			{
				XmlNode xnDescription = APEnvironment.DeviceRepository.GetXmlDeviceNode(this._identification);
				if (xnDescription != null)
				{
					XPathNavigator nav = xnDescription.CreateNavigator();
					XPathNodeIterator itExtendedSettings = nav.SelectChildren("ExtendedSettings", nav.NamespaceURI);
					if( itExtendedSettings.MoveNext())
					{
						XPathNodeIterator itNode = itExtendedSettings.Current.SelectChildren(name, namespaceUri);
						if( itNode.MoveNext())
						{
							return itNode.Current;				
						}
					}
					else
					{
						this._bHasNoExtendedSettings = true;
					}
				}
			}

			return null;
		}

		/// <summary>
		/// Returns the string table only if a device object can be created for this description.
		/// </summary>
		public IStringTable2 StringTable
		{
			get 
			{
				if (DeviceObject != null)
				{
					return this._strings;
				}
				return null;
			}
		}
		
		public IStringTable3 StringTable3
		{
			get 
			{
				if(DeviceObject != null)
				{
					return this._strings;
				}
				return null;
			}
		}
		
		#endregion
		
		#region Internal Properties

		internal LocalizedStringTable localStringTable
		{
			get 
			{
				return this._strings;
			}
		}

		/// <summary>
		/// Created on first access from the identification's type, id and version, plus the module
		/// id for a module identification. Any exception from the factory is swallowed and the
		/// field stays null, so creation is tried again on the next access.
		/// </summary>
		internal IDeviceObject DeviceObject
		{
			get 
			{
				if (_deviceObject == null)
				{
					try
					{
						IObjectFactory factory = APEnvironment.CreateDeviceObjectFactory();
						if (_identification is PELTELOR.ElreVia.Core.Device.IModuleIdentification)
						{
							string stModIdent = ((PELTELOR.ElreVia.Core.Device.IModuleIdentification)_identification).ModuleId;
							_deviceObject = factory.Create(new string[]{_identification.Type.ToString(), _identification.Id, _identification.Version, stModIdent})
								as IDeviceObject;
						}
						else
						{
							_deviceObject = factory.Create(new string[] {_identification.Type.ToString(), _identification.Id, _identification.Version})
								as IDeviceObject;
						}
					}
					catch
					{
					}
				}
				
				return this._deviceObject;
			}
		}
		
		/// <summary>
		/// Scans the children of a DeviceDescription element. Strings tables are added to the
		/// localized string table, and the Device element becomes this description's node. Each
		/// Module with a ModuleId is matched through a ModuleIdentification built from this
		/// device's identification and given its node. Modules with no matching description in the
		/// shared collection are ignored. Afterwards, an ExternalStrings file listed in
		/// DeviceInfo's additional files is loaded the same way.
		/// </summary>
		internal void ReadDeviceDescription(XmlNode xnDescription, PELTELOR.ElreVia.DeviceObject.IRepositorySource location)
		{
			// read the string tables		
			foreach (XmlNode xn in xnDescription)
			{
				if (xn.NodeType == XmlNodeType.Element)
				{
					switch (xn.Name)
					{
						case "Strings":
							XmlNodeReader xnr = new XmlNodeReader(xn);
							// Moves the reader onto the Strings element before AddStringTable
							// reads it.
							xnr.Read();
							if (_strings != null)
								_strings.AddStringTable(xnr, false);
							
							break;
						case "Device":
							this._deviceNode = (XmlElement) xn;
							break;
						case "Modules":
							DeviceCollection deviceColl = this.DevicesInSameContext;
							foreach (XmlNode xnModule in xn.ChildNodes)
							{
								if (xnModule.NodeType == XmlNodeType.Element && xnModule.Name == "Module")
								{
									if (xnModule["ModuleId"] != null)
									{
										string stModId = xnModule["ModuleId"].InnerText;
										ModuleIdentification moduleId = new ModuleIdentification(_identification, stModId); 
										IDeviceDescription iDevMod = deviceColl.GetDevice(moduleId);
										if (iDevMod != null)	
											((ModuleDescription)iDevMod)._deviceNode = (XmlElement) xnModule;

									}
								}
							}
							break;
					}
				}
			}
			
			// read the external strings file
			if ((this._info != null) && (this._info.AdditionalFiles != null))
			{
				IRepositoryFileReference fileref = this._info.AdditionalFiles["ExternalStrings"];
				if (fileref != null)
				{
					Stream stream = fileref.OpenFileStream();
					try
					{
						XmlDocument stringfile = new XmlDocument();
						// With no resolver, external DTDs and entities referenced by the strings
						// file are not fetched.
						stringfile.XmlResolver = null;

						stringfile.Load(stream);
						XmlElement elementExternalStrings = stringfile.DocumentElement;
						if (elementExternalStrings != null && String.Equals(elementExternalStrings.Name, "ExternalStrings"))
						{
							foreach (XmlNode xn in elementExternalStrings.ChildNodes)
							{
								if (xn.NodeType == XmlNodeType.Element)
								{
									switch (xn.Name)
									{
										case "Strings":
											XmlNodeReader xnr = new XmlNodeReader(xn);
											xnr.Read();
											if (_strings != null)
												_strings.AddStringTable(xnr, false);
							
											break;
									}
								}
							}
						}
					}
					finally
					{
						if (stream != null)
							stream.Close();
					}
				}
			}
		}
		
		/// <summary>
		/// Returns the cached node, or loads it from the description file under the repository
		/// location. When the security manager enforces signing for device descriptions, the raw
		/// text is verified as X509-signed XML before parsing. Otherwise, a document with a
		/// Signature element is verified with the RSA key in the named key container, and a failed
		/// check throws CryptographicException. A missing file, a file without a Device element, or
		/// no location all give null; a file without a DeviceDescription element throws
		/// XmlException.
		/// </summary>
		internal XmlNode DeviceNode
		{
			get
			{
				if (this._deviceNode != null)
					return this._deviceNode;
				else if (this._location != null)
				{
					string fileName = FileSystemRepository.GetPath(this._location, _identification);

					if (LongPathFile.Exists(fileName))
					{
						XmlDocument xdDeviceDescription;
						if (APEnvironment.SecurityMgr != null && ((ISecurityManager2)APEnvironment.SecurityMgr).X509CertificateProvider.IsUseCaseEnforced(X509UseCase.DeviceDescription))
						{
							string stFileContent = AuthFile.ReadAllText(fileName);
							FileSystemRepository.VerifyX509SignedXml(null, stFileContent);
							xdDeviceDescription = new XmlDocument();
							xdDeviceDescription.XmlResolver = null;
							xdDeviceDescription.LoadXml(stFileContent);
						}
						else
						{
							xdDeviceDescription = DeviceDescriptionFile.GetXmlDeviceDescriptionDoc(fileName);
						
							// check device description signature
							XmlNodeList digitalSignature = xdDeviceDescription.GetElementsByTagName("Signature");
							if (digitalSignature != null && digitalSignature.Count > 0)
							{
								CspParameters signatureParams = new CspParameters();
								signatureParams.KeyContainerName = FileSystemRepository.SIGNATURE;
								RSACryptoServiceProvider devicesigning = new RSACryptoServiceProvider(signatureParams);
								if (!FileSystemRepository.VerifyXml(xdDeviceDescription, devicesigning))
								{
									throw new CryptographicException("Verification failed: Document is not valid");
								}
							}
						}

						XmlNodeList devdesc = xdDeviceDescription.GetElementsByTagName("DeviceDescription");
						if (devdesc.Count > 0)
						{
							ReadDeviceDescription(devdesc[0], _location);
						}
						else
						{
							throw new XmlException("Invalid device description: Node 'DeviceDescription' not found.");
						}
					}
					
					return this._deviceNode;
				}
				
				return null;
			}
		}
		
		#endregion
		
		#region Helper Methods

		/// <summary>
		/// Returns the file text, or an empty string when the location or identification is
		/// missing, the file does not exist or reading fails.
		/// </summary>
		public string ReadRawXml()
		{
			string returnval = string.Empty;
			if (this._location != null && this._identification != null)
			{
				try
				{
					string fileName = FileSystemRepository.GetPath(this._location, this._identification);
					if (LongPathFile.Exists(fileName))
					{
						returnval = AuthFile.ReadAllText(fileName);
					}
				}
				catch
				{
				}
			}
			
			return returnval;
		}
		
		protected void SetIdentification(DeviceIdentification id)
		{
			this._identification = id;
		}

		internal string GetAttribute(string stKey)
		{
			string ret;
			_htAttributes.TryGetValue(stKey, out ret);
			return ret;
		}

		#endregion

		#region DeviceDescription Internals

		internal LDictionary<string, string> FuncAttributes
		{
			get
			{
				return _htAttributes;
			}
		}
		
		/// <summary>
		/// Exposes the live dictionary, so callers see, and can change, the stored child objects.
		/// </summary>
		public IDictionary<Guid, string> FuncChildObjects
		{
			get
			{
				return this._htChildObjects;
			}
		}

		internal LogicalDeviceList LogicalDeviceList
		{
			get
			{
				return _logicalDevices;
			}
		}
		
		/// <summary>
		/// Flattens the matching devices of all logical devices into one array, in list order;
		/// duplicates across logical devices are kept.
		/// </summary>
		public PELTELOR.ElreVia.Core.Device.IDeviceIdentification[] MatchingLogicalDevices
		{
			get 
			{
				LList<IDeviceIdentification> matchingDevs = new LList<IDeviceIdentification>();
				foreach (LogicalDevice logical in _logicalDevices)
				{
					foreach (IDeviceIdentification matching in logical.MatchingDevices)
						matchingDevs.Add(matching);
				}
				IDeviceIdentification[] ret = new IDeviceIdentification[matchingDevs.Count];
				matchingDevs.CopyTo(ret);
				return ret;
			}
		}

        /// <summary>
        /// Returns a new list on each call, so changes made by the caller do not reach the stored
        /// versions.
        /// </summary>
        public List<string> CompatibleVersions
		{
			get
			{
                System.Collections.Generic.List<string> result = new System.Collections.Generic.List<string>();
				result.AddRange(this._liCompatibleVersions);
				return result;
			}
		}
		public Version ImportPluginVersion
		{
			get
			{
				return this._importPlugVersion;
			}
			set
			{
				this._importPlugVersion = value;
			}
		}

		public Boolean DevDescInvalid
		{
			get
			{
				return this._bDevDescInvalid;
			}
			set
			{
				this._bDevDescInvalid = value;
			}
		}

		public Boolean IsDevDescInvalid
		{
			get
			{
				return DevDescInvalid;
			}
		}

		public bool ExternalConverterPluginVersionSpecified
		{
			get
			{
				return this._bExternalConverterPluginVersionSpecified;
			}
			set
			{ 
				this._bExternalConverterPluginVersionSpecified = value;
			}
		}

		public Version ExternalConverterPluginVersion
		{
			get
			{
				return this._externalConverterPlugVersion;
			}
			set
			{
				this._externalConverterPlugVersion =value;
			}
		}

		public Boolean ExternalConverterInvalid
		{
			get
			{
				return this._bExternalConverterInvalid;
			}
			set
			{
				this._bExternalConverterInvalid = value;
			}
		}

		public string GetFunctionalAttribute(string stKey)
		{
			return GetAttribute(stKey);
		}
		
		internal abstract DeviceCollection DevicesInSameContext	{ get; }
		
		/// <summary>
		/// The live list: ModuleDescription appends its own dependent devices to its master's list
		/// through this property.
		/// </summary>
		public LList<DeviceIdentification> DependentDeviceList
		{
			get
			{
				return _alDependentDevices;
			}
		}
			
		/// <summary>
		/// A snapshot array that later additions to the list do not change.
		/// </summary>
		public PELTELOR.ElreVia.Core.Device.IDeviceIdentification[] DependentDevices
		{
			get
			{
				return _alDependentDevices.ToArray();
			}
		}

		public bool AutoInsertDependentDevices
		{
			get
			{
				return _bAutoInsertDependentDevices;
			}
		}

		#endregion
		
		#region IDisposable Members

		/// <summary>
		/// Drops only the cached node and device object; both are rebuilt on the next access to
		/// DeviceNode or DeviceObject.
		/// </summary>
		public void Dispose()
		{
			this._deviceNode = null;
			this._deviceObject = null;
		}

		#endregion
	}
}
