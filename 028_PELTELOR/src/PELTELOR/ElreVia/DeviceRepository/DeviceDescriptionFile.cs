using System;
using System.Collections.Generic;
using System.Xml;
using PELTELOR.ElreVia.DeviceObject;
using System.IO;
using PELTELOR.ElreVia.Utilities;
using System.Security.Cryptography;
using System.Security.Cryptography.Xml;

namespace PELTELOR.ElreVia.DeviceRepository {
	/// <summary>
	/// Helper class for loading the device description from a file or a stream.
	/// </summary>
	public class DeviceDescriptionFile : object {

		/// <summary>
		/// The returned reader is positioned on the DeviceDescription start tag, which
		/// ReadDeviceDescription expects.
		/// </summary>
		internal static DeviceDescription LoadDeviceDescription(Stream stream, IRepositorySource location) {
			return ReadDeviceDescription(GetXmlDeviceDescription(stream), location, false);
		}

		/// <summary>
		/// Returns null when the file does not exist; the stream is closed only after the
		/// description has been fully read.
		/// </summary>
		internal static DeviceDescription LoadDeviceDescription(string stPath, IRepositorySource location) {
			FileStream stream = null;
			try {
				if (LongPathFile.Exists(stPath)) {
					stream = FileSystemRepository.OpenRead(stPath);
					return LoadDeviceDescription(stream, location);
				}
				return null;

			} finally {
				if (stream != null) {
					stream.Close();
				}
			}
		}

		/// <summary>
		/// Return an xml reader for the 'DeviceDescription' node in the xml device description file
		/// encrypted or not encrypted.
		/// </summary>
		internal static XmlReader GetXmlDeviceDescription(Stream stream) {

			XmlTextReader reader = new XmlTextReader(stream);
			// Clearing the resolver stops external DTDs and entities from being fetched while
			// scanning.
			reader.XmlResolver = null;
			while (reader.Read()) {
				if (reader.NodeType == XmlNodeType.Element) {
					if (reader.Name.Equals("DeviceDescription")) {
						XmlReader devReader = reader.ReadSubtree();
						// must read one element to get in reader.ReadState == ReadState.Interactive
						devReader.Read();
						return devReader;

					} else if (reader.Name.Equals("EncryptedData")) {
						// create a new document, that contains only the encrypted data
						XmlDocument xdoc = new XmlDocument();
						xdoc.XmlResolver = null;

						// Only the key is set here, so the cipher mode, padding and IV come from
						// RijndaelManaged defaults or from what Decrypt sets.
						RijndaelManaged rm = new RijndaelManaged();
						rm.Key = FileSystemRepository.DEVICEKEY;

						//read from the original stream again and create the XmlDocument
						stream.Position = 0;
						xdoc.Load(stream);

						// Decrypt replaces the encrypted element in xdoc, so the DeviceDescription
						// node is searched for only afterwards.
						FileSystemRepository.Decrypt(xdoc, rm);

						XmlNodeList nodeList = xdoc.GetElementsByTagName("DeviceDescription");
						// look if there is a beginning node <DeviceDescription>
						if (nodeList != null && nodeList.Count > 0) {
							XmlNodeReader nodeReader = new XmlNodeReader(nodeList[0]);
							// must read one element to get in reader.ReadState == ReadState.Interactive
							nodeReader.Read();
							return nodeReader;
						} else {
							// has no begin node, try again with it
							XmlNode xmlNode = xdoc.FirstChild;
							if (xmlNode != null && xmlNode.Name.Equals("DeviceDescription")) {
								XmlNodeReader nodeReader = new XmlNodeReader(xmlNode);
								// must read one element to get in reader.ReadState == ReadState.Interactive
								nodeReader.Read();
								return nodeReader;
							} else {
								break;
							}
						}
					} else {
						// Skip jumps over the whole element, so only top-level elements are
						// checked for DeviceDescription or EncryptedData.
						reader.Skip();
					}
				}
			}

			throw new XmlException("Invalid device description: Node 'DeviceDescription' not found.");
		}

		internal static XmlDocument GetXmlDeviceDescriptionDoc(string stFile) {

			XmlDocument xmlDoc = new XmlDocument();
			xmlDoc.XmlResolver = null;

			using (Stream stream = FileSystemRepository.OpenRead(stFile)) {
				xmlDoc.Load(stream);
			}

			XmlNodeList encryptedNodeList = xmlDoc.GetElementsByTagName("EncryptedData");

			if (encryptedNodeList != null && encryptedNodeList.Count > 0) {
				RijndaelManaged rm = new RijndaelManaged();
				rm.Key = FileSystemRepository.DEVICEKEY;

				FileSystemRepository.Decrypt(xmlDoc, rm);
			}

			return xmlDoc;
		}

		/// <summary>
		/// Return an xml reader for the 'DeviceDescription' node in the xml device description file
		/// </summary>
		internal static XmlReader GetXmlDeviceDescription(string stPath) {
			// The file is copied into memory so the file handle closes at once while the returned
			// reader stays usable; this variant has no decryption branch.
			ChunkedMemoryStream st = new ChunkedMemoryStream();
			using (FileStream stream = FileSystemRepository.OpenRead(stPath)) {
				stream.CopyTo(st);
			}
			st.Seek(0, SeekOrigin.Begin);
			XmlTextReader reader = new XmlTextReader(st);
			reader.XmlResolver = null;
			while (reader.Read()) {
				if (reader.NodeType == XmlNodeType.Element) {
					if (reader.Name.Equals("DeviceDescription")) {
						XmlReader devReader = reader.ReadSubtree();
						// must read one element to get in reader.ReadState == ReadState.Interactive
						devReader.Read();
						return devReader;
					} else {
						reader.Skip();
					}
				}
			}

			throw new XmlException("Invalid device description: Node 'DeviceDescription' not found.");
		}

		/// <summary>
		/// Reads a device from a device description.
		/// </summary>
		/// <param name="reader">an xml reader, next element to read is the device description</param>
		/// <returns>the device description or null</returns>
		internal static DeviceDescription ReadDeviceDescription(XmlReader reader, IRepositorySource location, bool bReadCache) {

			DeviceDescription device = null;

			LocalizedStringTable stringTable = new LocalizedStringTable();
			LocalizedFileTable fileTable = new LocalizedFileTable(location);
			// AdditionalFiles is static, so each read replaces the list from the previous file and
			// concurrent reads share it.
			_dictAdditionalFiles.Clear();

			// Each case below must leave the reader on the next sibling or on the closing tag, or
			// this loop never ends.
			reader.Read(); // skip the begin DeviceDescription node
			while (reader.NodeType != XmlNodeType.EndElement && reader.NodeType != XmlNodeType.None) {

				// Unresolvable entity references are ignored, and the content is processed in
				// place as if it were inline.
				if (reader.NodeType == XmlNodeType.EntityReference) // traversieren von Resource/Device
				{
					try {
						reader.ResolveEntity();
						reader.Read();
					} catch { 
					}
				}


				if (reader.NodeType == XmlNodeType.Element) {
					XmlReader attrReader;

					switch (reader.Name) {
						case "Files":
							attrReader = reader.ReadSubtree();
							attrReader.Read(); // skip root node
							fileTable.AddFileTable(attrReader);
							reader.Skip();
							break;

						case "Strings":
							attrReader = reader.ReadSubtree();
							attrReader.Read(); // skip root node
							stringTable.AddStringTable(attrReader, true);
							reader.Skip();
							break;

						case "Device":
							attrReader = reader.ReadSubtree();
							attrReader.Read(); // skip root node
							// Strings and Files must come before Device in the file, because the
							// tables are passed in as they stand at this point.
							device = new DeviceDescription(stringTable, fileTable, attrReader, location);
							if (reader.NodeType == XmlNodeType.EndElement) {
								reader.Skip();
							}
							break;

						case "Modules":
							attrReader = reader.ReadSubtree();
							attrReader.Read(); // skip root node
							// Modules needs a Device read earlier, because ReadModules adds each
							// module to it.
							ReadModules(device, stringTable, fileTable, reader, location, bReadCache);
							if (reader.NodeType == XmlNodeType.EndElement) {
								reader.Skip();
							}
							break;

						case "ImportPluginVersion":
							attrReader = reader.ReadSubtree();

							attrReader.Read(); // skip root node
							string devDescInvalid = attrReader.GetAttribute("DevDescInvalid");
							attrReader.Read(); // go to text

							if (!attrReader.IsEmptyElement) {
								while (attrReader.NodeType != XmlNodeType.EndElement && attrReader.NodeType != XmlNodeType.None) {
									if (attrReader.NodeType == XmlNodeType.Text) {
										string stImportPluginVersion = attrReader.Value;
										try {
											// Device must already be set; a version that fails to
											// parse leaves the value unchanged, and the attribute
											// is applied only together with a valid version.
											device.ImportPluginVersion = new Version(stImportPluginVersion);
											if (!String.IsNullOrEmpty(devDescInvalid)) {
												bool bInvalid;
												bool.TryParse(devDescInvalid, out bInvalid);
												device.DevDescInvalid = bInvalid;
											}

										} catch { }
										attrReader.Read();
									} else {
										attrReader.Skip();
									}
								}
							}
							if (reader.NodeType == XmlNodeType.EndElement || reader.IsEmptyElement) {
								reader.Skip();
							}
							break;

						case "ExternalConverterPluginVersion":
							attrReader = reader.ReadSubtree();
							attrReader.Read(); // skip root node
							string devDescConvInvalid = attrReader.GetAttribute("DevDescInvalid");
							attrReader.Read(); // go to text

							if (reader.IsEmptyElement) {
								reader.Read();
								device.ExternalConverterInvalid = true;
								device.ExternalConverterPluginVersion = new Version(0, 0, 0, 0);

							}
							device.ExternalConverterPluginVersionSpecified = true;

							if (!attrReader.IsEmptyElement) {
								while (attrReader.NodeType != XmlNodeType.EndElement && attrReader.NodeType != XmlNodeType.None) {
									if (attrReader.NodeType == XmlNodeType.Text) {
										string stImportPluginVersion = attrReader.Value;
										try {
											device.ExternalConverterPluginVersion = new Version(stImportPluginVersion);
											if (!String.IsNullOrEmpty(devDescConvInvalid)) {
												bool bInvalid;
												bool.TryParse(devDescConvInvalid, out bInvalid);
												device.ExternalConverterInvalid = bInvalid;
											}

										} catch { }
										attrReader.Read(); // go to text
									} else {
										attrReader.Skip();
									}
								}
							}

							if (reader.NodeType == XmlNodeType.EndElement) {
								reader.Skip();
							}
							break;

						case "AdditionalFileToImport":
							string sGuid = reader.GetAttribute("converterFactoryGuid");
							// This moves the reader past the element; a duplicate resource name
							// throws from Add.
							string sResourceName = reader.ReadElementContentAsString();
							Guid converterFactoryGuid = Guid.Empty;
							if (!String.IsNullOrEmpty(sGuid)) {
								try {
									converterFactoryGuid = new Guid(sGuid);
								} catch { };
							}
							_dictAdditionalFiles.Add(sResourceName, converterFactoryGuid);
							break;

						default:
							reader.Skip(); // currently ignored
							break;
					}

				} else {
					reader.Skip();
				}
			}

			// A file without a Device element is rejected even if it has modules or strings.
			if (device == null) {
				throw new XmlException("Missing node <Device>");
			}

			fileTable.DeviceIdentification = device.DeviceIdentification;

			return device;
		}

		private static void ReadModules(DeviceDescription device, LocalizedStringTable stringTable, LocalizedFileTable fileTable, XmlReader reader, IRepositorySource location, bool bReadCache)
		{
			// For an empty Modules element the only read is the final one, which moves past the
			// self-closing tag.
			if (!reader.IsEmptyElement)
			{
				reader.Read();  // skip the begin Modules node
				while (reader.NodeType != XmlNodeType.EndElement && reader.NodeType != XmlNodeType.None)
				{
					if (reader.NodeType == XmlNodeType.Element && reader.Name == "Module")
					{
						// The module constructor has to consume its own Module element; otherwise
						// this loop never advances.
						ModuleDescription module = new ModuleDescription(device, stringTable, fileTable, reader, location);
						device.AddModule(module, bReadCache);
					}
					else
					{
						reader.Skip();
					}
				}
			}
			reader.Read(); // skip the end element
		}

		/// <summary>
		/// item1:	file-resource name
		/// item2:	shall converter factory be used to convert or just copy
		/// </summary>
		public static LDictionary<string, Guid> AdditionalFiles { get { return _dictAdditionalFiles; } }
		private static LDictionary<string, Guid> _dictAdditionalFiles = new LDictionary<string, Guid>();
	}
}
