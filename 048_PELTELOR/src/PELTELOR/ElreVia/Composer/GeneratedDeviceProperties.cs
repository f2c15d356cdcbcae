/*
 * Manages generated device properties: for each device identity, a map from attribute ID to a list
 * of property strings. These maps sit in one static cache keyed by the DGH.BuildDevIdString form
 * and shared by all instances. Each map is read from and written to an attributing XML file in the
 * device's folder of the device repository. Instance members use the identity of the wrapped
 * device object, loading the file on first access or adding an empty map when none exists. Saving
 * also patches the device's device.xml to declare the attributing file. When that patch is needed,
 * the device folder is copied to a temporary folder, the files are written there, and the device
 * is reimported into its repository source.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.VarDeclObject;
using PELTELOR.ElreVia.DeviceObject;
using System.Linq;
using PELTELOR.ElreVia.POUObject;

namespace PELTELOR.ElreVia.Composer
{
	public class GeneratedDeviceProperties : IGeneratedDeviceProperties
	{
		/// <summary>
		/// Static cache shared across instances: the key is the device identification string, and
		/// the value maps each attribute ID to its property values.
		/// </summary>
		private	static IDictionary<string, IDictionary<string, IList<string>>> s_Properties	=
			new Dictionary<string, IDictionary<string, IList<string>>>();
		private IGenDevDeviceObj m_DevObj;
		/// <summary>
		/// Refreshed from the device object each time LocalProperties is read, so it follows any
		/// change of the device's identification.
		/// </summary>
		private string m_stDevId;

		public static readonly string DEV_ATTR_FILENAME = "device.attributing";
		public static readonly string DEV_DESC_FILENAME = "device.xml";
		public static readonly string DEV_ATTR_FILETYPE = ".xml";
		public static readonly string DEV_DESC_LOCAL_KEY = "Common.File.XML.DeviceAttributing";
		public static readonly string DEV_DESC_LOCAL_NAME = "local";

		public GeneratedDeviceProperties(IGenDevDeviceObj devObj)
		{
			m_DevObj = devObj;
		}

		private IDictionary<string, IList<string>> LocalProperties
		{
			get
			{
				// With no identification this returns null, so AllProperties and SortedProperties
				// give an empty list and null respectively.
				if (m_DevObj.DeviceIdentification == null)
				{
					return null;
				}
				m_stDevId = DGH.BuildDevIdString(m_DevObj.DeviceIdentification);
				IDictionary<string, IList<string>> props;
				// On a cache miss the file is loaded. If no file exists, Load adds nothing, so an
				// empty map is cached and later reads do not check the disk again.
				if (! s_Properties.TryGetValue(m_stDevId, out props))
				{
					LoadAtDeviceDescription();
					if (!s_Properties.TryGetValue(m_stDevId, out props))
					{
						props = new Dictionary<string, IList<string>>();
						s_Properties[m_stDevId] = props;
					}
				}
				return props;
			}
		}

		public void LoadAtDeviceDescription()
		{
			if (m_DevObj.DeviceIdentification != null)
			{
				LoadAtDeviceDescriptionOfDevId(m_DevObj.DeviceIdentification);
			}
		}

		public void SaveAtDeviceDescription()
		{
			if (m_DevObj.DeviceIdentification != null)
			{
				SaveAtDeviceDescriptionOfDevId(m_DevObj.DeviceIdentification);
			}
		}

		public static void SaveAtDeviceDescriptionOfDevId(IDeviceIdentification devId)
		{
			Save(DeviceAttributingFilePath(devId, null), devId);
		}

		public static void LoadAtDeviceDescriptionOfDevId(IDeviceIdentification devId)
		{
			Load(DeviceAttributingFilePath(devId, null), devId);
		}

		private static void Load(string stFile, IDeviceIdentification devId)
		{
			if (!File.Exists(stFile))
			{
				return;
			}
			string stDevId = DGH.BuildDevIdString(devId);
			IDictionary<string, IList<string>> props;
			if (! s_Properties.TryGetValue(stDevId, out props))
			{
				props = new Dictionary<string, IList<string>>();
				s_Properties[stDevId] = props;
			}
			// An existing cached map is cleared and refilled in place, so anyone holding this
			// dictionary sees the reloaded contents.
			props.Clear();
			using (XmlReader reader = XmlReader.Create(stFile))
			{
				IList<string> lstValues = new List<string>();
				string stProp = string.Empty;
				while (reader.Read())
				{
					// IsStartElement positions the reader on content. Each Attribute element
					// starts a new list that later Property elements fill, and a repeated ID
					// replaces the earlier list.
					if (reader.IsStartElement("Attribute"))
					{
						stProp = reader.GetAttribute("ID");
						lstValues = new List<string>();
						props[stProp] = lstValues;
					}
					switch (reader.NodeType)
					{
						case XmlNodeType.Element:
							// ReadString returns the Property element's text. Property elements
							// before the first Attribute go into the initial list, which is not
							// stored in props.
							if (reader.Name.Equals("Property"))
							{
								lstValues.Add(reader.ReadString());
							}
							break;
					}
				}
			}
		}

		private static void Save(string stFile, IDeviceIdentification devId)
		{
            XmlDocument doc = new XmlDocument();  
			string stAttrFile = DeviceAttributingLocalFileName(devId);
			string stReImportFolder;
			string stReImportDevDesc;
			// Loads device.xml into doc and returns true only when it had to add a declaration of
			// the attributing file, in which case it also supplies a temporary folder and the
			// target path of the patched description.
			bool bReimportDevDesc = UpdateDeviceDescriptionFile(devId, doc, stAttrFile, out stReImportFolder, out stReImportDevDesc);
			try
			{
				if (bReimportDevDesc)
				{
					// copy all files form device directory to patch to temporary folder	
					Directory.CreateDirectory(stReImportFolder);
					// Copies each file directly in the device folder into the temporary folder,
					// skipping any path that contains "device.xml", because the patched
					// description is saved there under its own name.
					foreach (string stFileToCopy in Directory.GetFiles(DeviceFilePath(devId)))
					{
						string stPathWithoutFileName = stFileToCopy.Replace(DeviceFilePath(devId), "");
						string stNewFile = stReImportFolder + "\\" + stPathWithoutFileName;
						if (File.Exists(stNewFile))
						{
							// An existing copy is deleted first because File.Copy is called with
							// overwrite false.
							File.Delete(stNewFile);
						}
						if (!stFileToCopy.Contains(DEV_DESC_FILENAME))
						{
                            File.Copy(stFileToCopy, stNewFile, false);
						}
					}
					// save new device description to temporary folder
                    doc.Save(stReImportDevDesc);
					// The attributing file is redirected into the temporary folder so it is
					// imported together with the patched description.
					stFile = stReImportFolder + "\\" + stAttrFile;
				}

                IDictionary<string, IList<string>> props;
                if (!s_Properties.TryGetValue(DGH.BuildDevIdString(devId), out props))
                {
                    // With no cached map for this device nothing is written; the finally block
                    // still removes any temporary folder, and no reimport happens.
                    return;
                }
                XmlWriterSettings configSet = new XmlWriterSettings();
                configSet.Indent = true;
                configSet.CloseOutput = true;

                using (XmlWriter writer = XmlWriter.Create(stFile, configSet))
                {
                    writer.WriteStartDocument();
                    writer.WriteStartElement("Attributes");
                    foreach (string stProp in props.Keys)
                    {
                        writer.WriteStartElement("Attribute");
                        writer.WriteAttributeString("ID", stProp);
                        foreach (string stValue in props[stProp])
                        {
                            writer.WriteElementString("Property", stValue);
                        }
                        writer.WriteEndElement();
                    }
                    writer.WriteEndElement();
                    writer.WriteEndDocument();
                }
            // reimport new device description to target device location in repository
            if (bReimportDevDesc)
            {
                IRepositorySource source;
                // Looks up the repository source holding the device so the patched copy is
                // imported back into that same source.
                DGH.DeviceRepository.GetDevice(devId, out source);
                DGH.DeviceRepository.ImportDevice(stReImportDevDesc, source);
            }
        }
			finally
			{
				// Runs after success, an early return or an exception, so the temporary copy never
				// stays behind when a reimport was prepared.
				if (bReimportDevDesc && Directory.Exists(stReImportFolder))
				{
					// delete temporary folder
					Directory.Delete(stReImportFolder, true);
				}
			}
		}


		/// <summary>
		/// Adds the entries that declare the attributing file to the device description in doc, and
		/// reports whether a reimport is needed. It returns false, with empty out paths, when the
		/// DeviceDescription, Device or DeviceInfo structure is missing, or when the key is already
		/// declared. Otherwise it adds or reuses Files, an English Language section and
		/// AdditionalFiles, appends the two File entries, and picks a free temporary folder.
		/// </summary>
		private static bool UpdateDeviceDescriptionFile(IDeviceIdentification devId, XmlDocument doc, string stAttrFile, out string stReImportFolder, out string stReImportDevDesc)
		{
			stReImportFolder = string.Empty;
			stReImportDevDesc = string.Empty;
			string stFile = DeviceFilePath(devId) + DEV_DESC_FILENAME;
			// For a plain device this gives
			// "Common.File.XML.DeviceAttributing.device.attributing.xml", the key that marks the
			// file as already declared.
			string stLocalKey = DEV_DESC_LOCAL_KEY + "." + stAttrFile;
			// With no resolver, external resources such as DTDs are not fetched while loading.
			doc.XmlResolver = null;
			doc.Load(stFile);
			XmlNodeList devDesc = doc.GetElementsByTagName("DeviceDescription");
			XmlNode devDefinition = null;
			XmlNode fileSection = null;
			XmlNode devDescNode = null;
			if (devDesc.Count > 0)
			{
				devDescNode = devDesc[0];
				// Only direct children of the first DeviceDescription element are searched, and
				// the loop stops once both DeviceInfo and Files are found.
				foreach (XmlNode node in devDescNode)
				{
					if (node.LocalName == "Device")
					{
						foreach (XmlNode nodeDev in node)
						{
							if (nodeDev.LocalName == "DeviceInfo")
							{
								devDefinition = nodeDev;
								break;
							}
						}
					}
					if (node.LocalName == "Files")
					{
						fileSection = node;
					}
					if (devDefinition != null && fileSection != null)
					{
						break;
					}
				}
			}
			if (devDescNode == null || devDefinition == null)
			{
				return false;
			}

			XmlNode addFiles = null;
			// check, whether additional file declaration already exists in device description
			foreach (XmlNode child in devDefinition)
			{
				if (child.LocalName == "AdditionalFiles")
				{
					addFiles = child;
					foreach (XmlNode node in child)
					{
						if (node.LocalName == "File")
						{
							foreach (XmlAttribute attr in node.Attributes)
							{
								if (attr.LocalName == "key" && attr.Value == stLocalKey)
								{
									// The declaration is already there, so repeated saves add no
									// duplicate entries and write the attributing file in place.
									return false;
								}
							}
						}
					}
				}
			}

			XmlNode langsection = null;
			if (fileSection == null)
			{
				// create new node "Files" for device description
				fileSection = doc.CreateElement("Files", doc.DocumentElement.NamespaceURI);
				devDescNode.AppendChild(fileSection);
			}
			else
			{
				foreach (XmlNode node in fileSection)
				{
					if (node.LocalName == "Language")
					{
						foreach (XmlAttribute attr in node.Attributes)
						{
							// Only a Language section with lang "en" is reused; otherwise a new
							// one is created below.
							if (attr.LocalName == "lang" && attr.Value == "en")
							{
								langsection = node;
								break;
							}
						}
					}
					if (langsection != null)
					{
						break;
					}
				}
			}

			if (langsection == null)
			{
				// create new node "Language"
				langsection = doc.CreateElement("Language", doc.DocumentElement.NamespaceURI);
				XmlAttribute langId = doc.CreateAttribute("lang");
				langId.Value = "en";
				langsection.Attributes.Append(langId);
				fileSection.AppendChild(langsection);
			}

			if (addFiles == null)
			{
				// create new node "AdditionalFiles"
				addFiles = doc.CreateElement("AdditionalFiles", doc.DocumentElement.NamespaceURI);
				devDefinition.AppendChild(addFiles);
			}

			// create nodes "File" and "LocalFile" with file information
			XmlNode file1 = doc.CreateElement("File", doc.DocumentElement.NamespaceURI);

			XmlAttribute fileAttr1 = doc.CreateAttribute("identifier");
			fileAttr1.Value = stAttrFile;
			file1.Attributes.Append(fileAttr1);

			XmlAttribute fileAttr2 = doc.CreateAttribute("fileref");
			fileAttr2.Value = DEV_DESC_LOCAL_NAME;
			file1.Attributes.Append(fileAttr2);

			XmlNode fileNode = doc.CreateElement("LocalFile", doc.DocumentElement.NamespaceURI);
			fileNode.InnerText = (stAttrFile);
			file1.AppendChild(fileNode);

			// The first entry, with identifier, fileref "local" and a LocalFile child, goes under
			// the English Language section.
			langsection.AppendChild(file1);

			// create node "File" with key for reimport
			XmlNode file2 = doc.CreateElement("File", doc.DocumentElement.NamespaceURI);

			XmlAttribute fileAttr3 = doc.CreateAttribute("name");
			// For a plain device the name is "local:device.attributing.xml".
			fileAttr3.Value = DEV_DESC_LOCAL_NAME + ":" + stAttrFile;
			XmlAttribute fileAttr4 = doc.CreateAttribute("key");
			fileAttr4.Value = stLocalKey;

			file2.Attributes.Append(fileAttr3);
			file2.Attributes.Append(fileAttr4);
			file2.InnerText = (stAttrFile);

			addFiles.AppendChild(file2);

			// name of the new device description, which will be reimport later on
			stReImportFolder = CreateTempFolderName();
			// The patched description goes into the temporary folder as "device.devdesc.xml", a
			// name the copy loop never writes.
			stReImportDevDesc = stReImportFolder + "\\" + DEV_DESC_FILENAME.Replace(".xml", ".devdesc.xml");
			return true;
		}


		/// <summary>
		/// Copies the device folder except the description into a temporary folder, saves doc
		/// there, imports it into the device's repository source, and deletes the folder in every
		/// case. Unlike Save, it writes no attributing file.
		/// </summary>
		private static void ReimportDevDesc(IDeviceIdentification devId, string stAttrFile, XmlDocument doc, string stReImportFolder, string stReImportDevDesc)
		{
			try
			{
				// copy all files form device directory to patch to temporary folder	
				Directory.CreateDirectory(stReImportFolder);
				foreach (string stFileToCopy in Directory.GetFiles(DeviceFilePath(devId)))
				{
					string stPathWithoutFileName = stFileToCopy.Replace(DeviceFilePath(devId), "");
					string stNewFile = stReImportFolder + "\\" + stPathWithoutFileName;
					if (File.Exists(stNewFile))
					{
						File.Delete(stNewFile);
					}
					if (!stFileToCopy.Contains(DEV_DESC_FILENAME))
					{
						File.Copy(stFileToCopy, stNewFile, false);
					}
				}
				// save new device description to temporary folder
				doc.Save(stReImportDevDesc);

				// reimport new device description to target device location in repository
				IRepositorySource source;
				DGH.DeviceRepository.GetDevice(devId, out source);
				DGH.DeviceRepository.ImportDevice(stReImportDevDesc, source);
			}
			finally
			{
				if (Directory.Exists(stReImportFolder))
				{
					// delete temporary folder
					Directory.Delete(stReImportFolder, true);
				}
			}
		}

		private static string CreateTempFolderName()
		{
			string sTempFolder = string.Empty;
			bool bFolderExist = false;
			while (! bFolderExist)
			{
				sTempFolder = System.IO.Path.GetTempPath() + "DeviceImport" + System.Guid.NewGuid().ToString();
				// The loop repeats while a candidate folder of the form <temp>DeviceImport<guid>
				// already exists.
				bFolderExist = !Directory.Exists(sTempFolder);
			}
			return sTempFolder;
		}

		public static void SaveAll()
		{
			foreach (string stDevId in s_Properties.Keys)
			{
				// Each cache key is parsed back into an identification and saved, so every device
				// that was read or loaded is written.
				IDeviceIdentification devId = DGH.ParseDevIdString(stDevId);
				SaveAtDeviceDescriptionOfDevId(devId);
			}
		}

		private static string DeviceAttributingFilePath(IDeviceIdentification devId, string subFolder)
		{
			// Every shown caller passes a null subFolder, which gives the device folder plus the
			// local file name; DeviceFilePath ends with a backslash, so the two join directly.
			return DeviceFilePath(devId) + (subFolder != null ? "\\" + subFolder + "\\" : "") + DeviceAttributingLocalFileName(devId);
		}

		/// <summary>
		/// A plain device gives "device.attributing.xml"; a module identification with ModuleId
		/// "M1" gives "device.attributing.module_M1.xml".
		/// </summary>
		private static string DeviceAttributingLocalFileName(IDeviceIdentification devId)
		{
			return DEV_ATTR_FILENAME
				+ (devId is IModuleIdentification ? ".module_" + (devId as IModuleIdentification).ModuleId : string.Empty)
				+ DEV_ATTR_FILETYPE;
		}

		private static string DeviceFilePath(IDeviceIdentification devId)
		{
			IRepositorySource source;
			DGH.DeviceRepository.GetDevice(devId, out source);

			System.Uri uri = new System.Uri(source.LocationUrl);
			// Builds <local path of the source URL>\\<Type>\\<escaped Id>\\<escaped Version>\\
			// with a trailing backslash that the callers rely on when appending file names.
			return Path.Combine(uri.LocalPath, devId.Type.ToString() + "\\" + DGH.EscapeString(devId.Id) + "\\" + DGH.EscapeString(devId.Version) + "\\");
		}

		public IList<string> AllProperties
		{
			get
			{
				if (LocalProperties == null)
				{
					return new List<string>().AsReadOnly();
				}
				// The dictionary acts as a set, so a value listed under several attributes appears
				// only once in the read-only result.
				IDictionary<string, bool> props = new Dictionary<string, bool>();
				foreach (string stProp in LocalProperties.Keys)
				{
					foreach (string s in LocalProperties[stProp])
					{
						props[s] = true;
					}
				}
				return new List<string>(props.Keys).AsReadOnly();
			}
		}

		public IDictionary<string, IList<string>> SortedProperties
		{
			get
			{
				return LocalProperties;
			}
		}

		/// <summary>
		/// Same cache-then-load-then-empty logic as LocalProperties, but for any identification.
		/// </summary>
		public static IDictionary<string, IList<string>> SortedPropertiesOfDevId(IDeviceIdentification devId)
		{
			IDictionary<string, IList<string>> props;
			string stDevId = DGH.BuildDevIdString(devId);
			if (!s_Properties.TryGetValue(stDevId, out props))
			{
				LoadAtDeviceDescriptionOfDevId(devId);
				if (!s_Properties.TryGetValue(stDevId, out props))
				{
					props = new Dictionary<string, IList<string>>();
					s_Properties[stDevId] = props;
				}
			}
			return props;
		}

		public static IList<string> AllPropertiesOfDevIds(params IDeviceIdentification[] devIds)
		{
			// A null argument gives an empty list. Otherwise every listed device is loaded into
			// the cache if needed, and the distinct values of all of them are returned as a
			// read-only list.
			if (devIds == null || devIds.Length < 0)
			{
				return new List<string>();
			}
			IDictionary<string, bool> props = new Dictionary<string, bool>();
			foreach (IDeviceIdentification devId in devIds)
			{
                IDictionary<string, IList<string>> sortedProps = SortedPropertiesOfDevId(devId);
				foreach (string stProp in sortedProps.Keys)
				{
					foreach (string s in sortedProps[stProp])
					{
						props[s] = true;
					}
				}
			}
			return new List<string>(props.Keys).AsReadOnly();
		}

		/// <summary>
		/// Does not load anything: a device counts as known if it is already cached or its
		/// attributing file exists in the device folder.
		/// </summary>
		public static bool IsDevIdKnown(IDeviceIdentification devId)
		{
			if (s_Properties.ContainsKey(DGH.BuildDevIdString(devId)))
			{
				return true;
			}
			if (File.Exists(DeviceAttributingFilePath(devId, null)))
			{
				return true;
			}
			return false;
		}
	}
}
