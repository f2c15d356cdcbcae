/*
 * Builds a per-device table that maps namespaced file identifiers to one file handler per
 * language, read with a forward-only XmlReader. AddFileTable walks a table element's Language
 * children and their File children and creates a RepositoryFileHandler for each File; a handler
 * wraps a LocalFile when its fileref is "local". AddFile stores handlers under
 * "namespace:identifier" and turns bare language codes such as "de" into "de-de". GetFile and
 * GetFileName apply the same doubling on lookup. A LocalFile resolves its stream or path through
 * the table's repository source and device identification, so those must be set before files are
 * opened.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using System.IO;
using System.Diagnostics;
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.DeviceRepository
{
	/// <summary>
	/// Meta data about files (device descriptions, compiled libraries) belonging to a device.
	/// </summary>
	/// <remarks>
	/// A local file table is a connector between a device (device identification) and actual 
	/// files. 
	/// </remarks>
	internal class LocalizedFileTable
	{
		private IDeviceIdentification _device;
		private IRepositorySource _source;
		private int _nVendorId;
		/// <summary>
		/// The outer key is the namespace plus a colon plus the file identifier. The inner key is
		/// the language code in the form AddFile normalises it to.
		/// </summary>
		private LDictionary<string, LDictionary<string, RepositoryFileHandler>> _htFilesById = new LDictionary<string, LDictionary<string, RepositoryFileHandler>>(); // Key: Namespace + ":" + Identifier
        /// <summary>
        /// Holds each normalised language seen by AddFile, with key and value equal; GetLanguages
        /// reads the values.
        /// </summary>
        private LDictionary<string, string> _htLanguages = new LDictionary<string, string>();

		public LocalizedFileTable(IRepositorySource source)
		{
			_source = source;
		}

		public IDeviceIdentification DeviceIdentification 
		{
			get { return _device; }
			set { _device = value; }
		}

		public int VendorID 
		{
			get { return _nVendorId; }
			set { _nVendorId = value; }
		}

		public IRepositorySource RepositorySource 
		{
			get { return _source; }
		}



		/// <summary>
		/// Expects the reader on a file-table element. A missing or empty namespace attribute
		/// returns without moving the reader. Otherwise the reader ends one node past the element's
		/// end tag, or past the element itself when it is empty.
		/// </summary>
		public void AddFileTable(XmlReader reader) 
		{
			string stNamespace = reader.GetAttribute("namespace");
			if (stNamespace == null || stNamespace == "")
				return;

			if (!reader.IsEmptyElement)
			{
                reader.Read();
               

				// parse all localization tables
				while (reader.NodeType != XmlNodeType.EndElement && reader.NodeType != XmlNodeType.None)
				{
					if (reader.NodeType == XmlNodeType.Element && reader.Name == "Language")
					{
						// A missing lang attribute gives null here, and AddFile then throws; the
						// inner catch logs that and drops the file.
						string language = reader.GetAttribute("lang");
                       
                        reader.Read();
						// parse file table for the language
						while (reader.NodeType != XmlNodeType.EndElement && reader.NodeType != XmlNodeType.None)
						{
							// The handler constructor leaves the reader after the File element, so
							// this loop does no extra Read.
							if (reader.NodeType == XmlNodeType.Element && reader.Name == "File")
							{
								// parse file handler node
								try
								{
									// A handler that throws during parsing is written to debug
									// output and dropped, and the rest of the table is still read.
									AddFile(stNamespace, language, new RepositoryFileHandler(reader, this));
								}
								catch(Exception ex)
								{
									Debug.WriteLine(ex);
								}
							}
							else 
                            {
								reader.Skip();
                            }
						}
                        // Moves past the Language end tag so that the outer loop sees the next
                        // sibling.
                        reader.Read();
					}
					else 
					{
						// Unknown elements, text and other nodes are skipped whole.
						reader.Skip();
					}
				}
			}
            reader.Read();
		}

		/// <summary>
		/// Get the file handler with the given identifier localized in the current GUI language.
		/// </summary>
		public RepositoryFileHandler GetFile(string stName)
		{
			LDictionary<string,RepositoryFileHandler> htLocales = null;
			_htFilesById.TryGetValue(stName, out htLocales);
			if (htLocales == null)
				return null;
			// Uses the UI culture of the calling thread, so the result depends on which thread
			// calls.
			System.Globalization.CultureInfo currentCulture = System.Threading.Thread.CurrentThread.CurrentUICulture;
            String stCurrentLanguage = string.Empty;

            // A neutral culture such as "de" is doubled to "de-de" to match the form AddFile
            // stores. A specific culture such as "de-AT" is kept as it is.
            if (currentCulture.IsNeutralCulture && !currentCulture.Name.Contains("-"))
            {
                stCurrentLanguage = currentCulture.Name+"-"+currentCulture.Name;
            }
       
            else
            {

                stCurrentLanguage = currentCulture.Name;
            }

            // Lowercased, so a culture of "de-AT" looks up "de-at".
            stCurrentLanguage = stCurrentLanguage.ToLowerInvariant();

            RepositoryFileHandler fileHandler = null;
            htLocales.TryGetValue(stCurrentLanguage, out fileHandler);

            //try to use english version

            if (fileHandler == null)
            {
                // Fallback when the current language has no entry; if "en-en" is also missing,
                // null is returned.
                stCurrentLanguage = "en-en";
                htLocales.TryGetValue(stCurrentLanguage, out fileHandler);
            }

			return fileHandler;
		}

        /// <summary>
        /// Returns the local file name for an identifier in a given language. It returns an empty
        /// string when the identifier, the language or a local file is missing. The language is
        /// doubled as in AddFile but is not lowercased, and there is no English fallback.
        /// stLanguage must not be null.
        /// </summary>
        public string GetFileName(string stName, string stLanguage)
        {
            LDictionary<string, RepositoryFileHandler> htLocales = null;
            _htFilesById.TryGetValue(stName, out htLocales);
            if (htLocales != null)
            {
                if (!stLanguage.Contains("-"))
                {
                    stLanguage = stLanguage + "-" + stLanguage;
                }

                RepositoryFileHandler fileHandler = null;
                htLocales.TryGetValue(stLanguage, out fileHandler);
                if (fileHandler != null && fileHandler.GetFile is LocalFile)
                {
                    return ((LocalFile)fileHandler.GetFile).FileName;
                }
  
            }
            return string.Empty;
            
        }

        /// <summary>
        /// Builds a new list on each access from the languages recorded by AddFile, skipping null
        /// or empty values.
        /// </summary>
        public LList<String> GetLanguages
        {
            get 
            {
                LList<String> languages = new LList<string>();

                foreach (KeyValuePair<String, String> pair in _htLanguages)
                {
                    String value = pair.Value;
                    if (value != null && value != String.Empty)
                    {
                        languages.Add(value);
                    }
                }

                return languages;
            }
            
        }

		/// <summary>
		/// Add a file handler for a given language to the local file table.
		/// </summary>
		private void AddFile(string stNamespace, string stLanguage, RepositoryFileHandler fileHandler)
		{
			// The namespace prefix keeps identifiers from different namespaces apart; for example,
			// namespace "lib" and identifier "help" give the key "lib:help".
			string stName = stNamespace + ":" + fileHandler.Identifier;
			LDictionary<string,RepositoryFileHandler> htLocales = null;
			_htFilesById.TryGetValue(stName, out htLocales);
			if (htLocales == null)
			{
				htLocales = new LDictionary<string, RepositoryFileHandler>();
				_htFilesById[stName] = htLocales;
			}
            //map "de" to "de-de"
            if (!stLanguage.Contains("-"))
            {
                stLanguage = stLanguage + "-" + stLanguage;
            }
			// A second file with the same key and language replaces the earlier one.
			htLocales[stLanguage] = fileHandler;
            _htLanguages[stLanguage] = stLanguage;
		}
	}

	/// <summary>
	/// Reference to a single file of a localized file table.
	/// </summary>
	internal class RepositoryFileHandler
	{
		private IRepositoryFile _file;
		private string _stIdentifier;

		/// <summary>
		/// A fileref of "local" creates a LocalFile read from the element's LocalFile child. Any
		/// other value leaves the file null, so OpenFileStream later throws an IOException.
		/// </summary>
		public RepositoryFileHandler(XmlElement node, LocalizedFileTable fileTable)
		{
			_stIdentifier = node.GetAttribute("identifier");
			string stFileRef = node.GetAttribute("fileref");
			if (stFileRef == null)
				throw new ArgumentException("Not a file reference node.", "node");

			if (stFileRef == "local")
			{
				_file = new LocalFile(node, fileTable);
				return;
			}
			_file = null;
		}

		public RepositoryFileHandler(XmlReader reader, LocalizedFileTable fileTable)
		{
			// XmlConvert.DecodeName turns escapes such as _x0020_ in the identifier back into
			// characters.
			_stIdentifier = XmlConvert.DecodeName(reader.GetAttribute("identifier"));
			string stFileRef = reader.GetAttribute("fileref");
			if (stFileRef == null)
			{
				// Skipping the element before throwing keeps the caller's loop moving forward when
				// it catches the exception.
				reader.Skip();
				throw new ArgumentException("Not a file reference node.", "node");
			}

			// Depth of the File element. The loop below uses it to consume whatever content
			// LocalFile left, so the reader ends just past this element.
			int nDepth = reader.Depth;
			if (stFileRef == "local")
			{
				_file = new LocalFile(reader, fileTable);
			}
			else
			{
				_file = null;
				reader.Skip();
			}

			// skip the rest of the file node
			while (reader.Depth > nDepth && reader.NodeType != XmlNodeType.None)
			{
				reader.Skip();
			}
			if (reader.Depth == nDepth && reader.NodeType == XmlNodeType.EndElement)
				reader.Read();
		}

		/// <summary>
		/// Throws an IOException for a reference that is not local. A local file can still return
		/// null when it has no file name.
		/// </summary>
		public Stream OpenFileStream()
		{
			if (_file == null)
				throw new IOException("Invalid file reference");
			return _file.OpenFileStream();
		}

		public string Identifier
		{
			get { return _stIdentifier; }
		}

		internal IRepositoryFile GetFile
		{
			get { return _file; }
		}
	}

	/// <summary>
	/// File stored in a file system repository.
	/// </summary>
	internal class LocalFile : IRepositoryFile
	{
		private string _stFileName;
		private LocalizedFileTable _fileTable;

		/// <summary>
		/// Reads the trimmed text of the first LocalFile child element; without that child the name
		/// stays null.
		/// </summary>
		public LocalFile(XmlNode node, LocalizedFileTable fileTable)
		{
			_fileTable = fileTable;
			XmlNode localFileNode = node["LocalFile"];
			if (localFileNode != null)
			{
				_stFileName = localFileNode.InnerText.Trim();
			}
		}

		/// <summary>
		/// Scans the children for a LocalFile element and reads its text. An empty LocalFile
		/// element ends the scan with the name unset.
		/// </summary>
		public LocalFile(XmlReader reader, LocalizedFileTable fileTable)
		{
			_fileTable = fileTable;
			if (!reader.IsEmptyElement)
			{
				reader.Read();
				while (reader.NodeType != XmlNodeType.EndElement && reader.NodeType != XmlNodeType.None)
				{
					if (reader.NodeType == XmlNodeType.Element && reader.Name == "LocalFile")
					{
						if (reader.IsEmptyElement)
							break;
						_stFileName = reader.ReadString().Trim();
					}
					else
					{
						reader.Skip();
					}
				}
			}
			// Any content left after this Read is consumed by the depth loop in the
			// RepositoryFileHandler constructor.
			reader.Read();
		}

		public Stream OpenFileStream()
		{
			// Only repository URLs with the file scheme are handled. Any other scheme throws an
			// IOException, even when the file name is empty.
			Uri uri = new Uri(_fileTable.RepositorySource.LocationUrl);
			string stScheme = uri.Scheme;
			if (stScheme == "file")
			{
				if (_stFileName == null || _stFileName == string.Empty)
					return null;
				return FileSystemRepository.OpenLocalFile(_fileTable.RepositorySource, _fileTable.DeviceIdentification, _stFileName);
			}
			throw new IOException(string.Format("Unknown repository type '{0}'", uri.Scheme));
		}

		internal string FileName
		{
			get { return _stFileName; }
		}

		/// <summary>
		/// Uses the same scheme check and name check as OpenFileStream, but returns the path from
		/// FileSystemRepository instead of opening the file.
		/// </summary>
		internal string GetFilePath
		{
			get
			{
				Uri uri = new Uri(_fileTable.RepositorySource.LocationUrl);
				string stScheme = uri.Scheme;
				if (stScheme == "file")
				{
					if (_stFileName == null || _stFileName == string.Empty)
						return null;
					return FileSystemRepository.GetFilePath(_fileTable.RepositorySource, _fileTable.DeviceIdentification, _stFileName);
				}
				throw new IOException(string.Format("Unknown repository type '{0}'", uri.Scheme));
			}
		}
	}
}
