using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.DeviceRepository
{
	/// <summary>
	/// Reference to a file of a device description, as in &lt;Icon name="ns:id"&gt;default&lt;/Icon&gt;:
	/// the name is looked up in the localized file table; the text is the file name used when the
	/// table has no file for it.
	/// </summary>
	internal class RepositoryFileReference : IRepositoryFileReference2
	{
		private string _stName;
		private string _stDefault;
		private LocalizedFileTable _fileTable;

		internal RepositoryFileReference(XmlReader reader, LocalizedFileTable fileTable)
		{
			_fileTable = fileTable;
			string stName = reader.GetAttribute("name");
			_stName = stName != null ? XmlConvert.DecodeName(stName.Replace(" ", "_")) : null;
			_stDefault = reader.ReadElementString().Trim();
		}

		public string Name
		{
			get { return _stName; }
		}

		internal string Default
		{
			get { return _stDefault; }
		}

		/// <summary>
		/// The file table that names the file of each language.
		/// </summary>
		internal LocalizedFileTable GetFileName
		{
			get { return _fileTable; }
		}

		public Stream OpenFileStream()
		{
			RepositoryFileHandler handler = _stName != null ? _fileTable.GetFile(_stName) : null;
			if (handler != null)
				return handler.OpenFileStream();
			if (string.IsNullOrEmpty(_stDefault))
				return null;
			return FileSystemRepository.OpenLocalFile(_fileTable.RepositorySource, _fileTable.DeviceIdentification, _stDefault);
		}

		public string GetFilePath
		{
			get
			{
				RepositoryFileHandler handler = _stName != null ? _fileTable.GetFile(_stName) : null;
				if (handler != null && handler.GetFile is LocalFile)
					return ((LocalFile)handler.GetFile).GetFilePath;
				if (string.IsNullOrEmpty(_stDefault))
					return null;
				return FileSystemRepository.GetFilePath(_fileTable.RepositorySource, _fileTable.DeviceIdentification, _stDefault);
			}
		}
	}

	/// <summary>
	/// The additional files of a device info, by key: &lt;AdditionalFiles&gt;&lt;File key="k" name="ns:id"&gt;default&lt;/File&gt;...
	/// </summary>
	internal class RepositoryFileReferenceCollection : IRepositoryFileReferenceCollection
	{
		private LDictionary<string, IRepositoryFileReference> _files = new LDictionary<string, IRepositoryFileReference>();
		private LList<string> _keys = new LList<string>();

		internal RepositoryFileReferenceCollection()
		{
		}

		internal RepositoryFileReferenceCollection(XmlReader reader, LocalizedFileTable fileTable)
		{
			reader.Read();
			while (reader.NodeType != XmlNodeType.EndElement && reader.NodeType != XmlNodeType.None)
			{
				if (reader.NodeType == XmlNodeType.Element && reader.Name == "File")
				{
					string stKey = reader.GetAttribute("key");
					RepositoryFileReference fileRef = new RepositoryFileReference(reader, fileTable);
					if (stKey != null && !_files.ContainsKey(stKey))
					{
						_files.Add(stKey, fileRef);
						_keys.Add(stKey);
					}
				}
				else
				{
					reader.Skip();
				}
			}
			reader.Read();
		}

		public string[] FileRefKeys
		{
			get { return _keys.ToArray(); }
		}

		public IRepositoryFileReference this[string stKey]
		{
			get { return GetFileRef(stKey); }
		}

		internal IRepositoryFileReference GetFileRef(string stKey)
		{
			IRepositoryFileReference fileRef;
			_files.TryGetValue(stKey, out fileRef);
			return fileRef;
		}
	}
}
