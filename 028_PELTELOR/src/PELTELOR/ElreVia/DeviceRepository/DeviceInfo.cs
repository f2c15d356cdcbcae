/*
 * Parses a device's descriptive XML element into localized name references, file references,
 * categories, families, hidden category guids and a custom XML fragment. The icon and image are
 * loaded lazily from their file references and cached. DestroyIcon and DestroyImage drop those
 * caches so the next access reads the file again. ExportForDeviceCache copies the parsed data into
 * device cache objects, gathering string references into a shared dictionary and file names per
 * language into a file type list through AddFileType. EmptyCustomItemsList is a read-only empty
 * list used when a connector has no custom items.
 */
#region using

using System;
using System.IO;
using System.Drawing;
using System.Windows.Forms;
using System.Xml;

using System.Collections;


using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.Core.Device;
using System.Diagnostics;
using System.Runtime.InteropServices;

#endregion

namespace PELTELOR.ElreVia.DeviceRepository
{
	#region class DeviceInfo

	/// <summary>
	/// Holds device metadata from one description; only the icon and image caches and the file
	/// references they clear change after parsing.
	/// </summary>
	public class DeviceInfo : IDeviceInfo4
	{
		private StringRef _name;
		private StringRef _description;
		private StringRef _vendor;
		private StringRef _defaultInstanceName;
		private StringRef _subCategory;
		private string _stTypeCategory;
		private bool _bFixName;
		private IRepositoryFileReference _iconFileRef;
		private IRepositoryFileReference _imageFileRef;
		private Icon _icon;
		private Image _image;
		/// <summary>
		/// Never empty when a nDefaultCategory of 0 or more was passed and no Category values were
		/// read.
		/// </summary>
		private int[] _categories;
		private Guid[] _hidecategories;
		private string[] _families;
		private string _stOrderNumber = "";
		private string _stCustom = "";
		private LocalizedStringTable _strings;
		/// <summary>
		/// Can become null after parsing when AdditionalFiles is empty or fails to load, so readers
		/// must check for null.
		/// </summary>
		private IRepositoryFileReferenceCollection _additionalFiles = new RepositoryFileReferenceCollection();

		/// <summary>
		/// Wraps the node in a reader and moves it onto the node's own element, which
		/// ReadDeviceInfo requires.
		/// </summary>
		internal DeviceInfo(LocalizedStringTable stringTable,LocalizedFileTable fileTable, XmlNode xnDeviceInfo, IRepositorySource location, int nDefaultCategory)
		{
			XmlNodeReader reader = new XmlNodeReader(xnDeviceInfo);
			reader.Read();
			ReadDeviceInfo(stringTable, fileTable, reader, location, nDefaultCategory);
		}

		internal DeviceInfo(LocalizedStringTable stringTable, LocalizedFileTable fileTable, XmlReader reader, IRepositorySource location, int nDefaultCategory)
		{
			ReadDeviceInfo(stringTable, fileTable, reader, location, nDefaultCategory);
		}

		/// <summary>
		/// The reader must sit on a non-empty element; it is left past that element's end tag. A
		/// non-numeric Category value throws from int.Parse and stops parsing.
		/// </summary>
		internal void ReadDeviceInfo(LocalizedStringTable stringTable, LocalizedFileTable fileTable, XmlReader reader, IRepositorySource location, int nDefaultCategory)
		{
			Debug.Assert(reader.NodeType == XmlNodeType.Element);
			Debug.Assert(!reader.IsEmptyElement);

			if (stringTable == null) throw new ArgumentNullException("stringTable");
			_strings = stringTable;

			LList<int> lCategories = new LList<int>();
			LList<Guid> lHideCategories = new LList<Guid>();
			LList<string> lFamilies = new LList<string>();

			if (!reader.IsEmptyElement)
			{
				reader.Read();
				// Each case must move the reader past its element, or the loop would read the same
				// node again.
				while (reader.NodeType != XmlNodeType.EndElement && reader.NodeType != XmlNodeType.None)
				{
					if (reader.NodeType == XmlNodeType.Element)
					{
						switch (reader.Name)
						{
							case "Name":
								_name = new StringRef(reader);
								break;
							case "Description":
								_description = new StringRef(reader);
								break;
							case "Vendor":
								_vendor = new StringRef(reader);
								break;
							case "OrderNumber":
								_stOrderNumber = reader.ReadElementString(); 
								break;
							case "Icon":
								_iconFileRef = ReadFileRef(reader, fileTable); 
								break;
							case "Image":
								_imageFileRef = ReadFileRef(reader, fileTable); 
								break;
							case "DefaultInstanceName":
								// The attribute is read while the reader is still on the element.
								// If TryParse fails, it sets _bFixName to false.
								string stFix = reader.GetAttribute("fixName");
								if (!string.IsNullOrEmpty(stFix))
									bool.TryParse(stFix, out _bFixName);
								_defaultInstanceName = new StringRef(reader);
								break;
							case "Category":
								if (!reader.IsEmptyElement)
								{
									reader.Read();
									while (reader.NodeType != XmlNodeType.EndElement && reader.NodeType != XmlNodeType.None)
									{
										// Only text nodes count, and each is trimmed, so
										// whitespace-only text adds nothing. For example
										// "<Category> 5 </Category>" adds 5.
										if (reader.NodeType == XmlNodeType.Text)
										{
											string stCategory = reader.Value.Trim();
											if (stCategory != string.Empty)
												lCategories.Add(int.Parse(stCategory));
										}
										reader.Skip();
									}
								}
								// Moves past the Category end tag, or past the element itself if
								// it is empty.
								reader.Read();
								break;
							case "Family":
								lFamilies.Add(reader.ReadElementString());
								break;
							case "AdditionalFiles":
								_additionalFiles = ReadFileRefCollection(reader, fileTable);
								break;
							case "Custom":
								if (!reader.IsEmptyElement)
								{
									reader.Read();
									_stCustom = String.Empty;
									// Concatenates CDATA text and the outer XML of child elements
									// in document order; plain text, whitespace and comments are
									// skipped.
									while (reader.NodeType != XmlNodeType.EndElement && reader.NodeType != XmlNodeType.None)
									{
										if (reader.NodeType == XmlNodeType.CDATA)
										{
											_stCustom += reader.ReadContentAsString();
										}
										else if (reader.NodeType == XmlNodeType.Element)
										{
											_stCustom += reader.ReadOuterXml();
										}
										else
										{
											reader.Skip();
										}
									}
								}
								reader.Read();
								// Tabs are removed from the whole string, including tabs inside
								// CDATA text and element content.
								_stCustom = _stCustom.Replace("\t", "");
								break;
							case "SubCategory":
								_stTypeCategory = reader.GetAttribute("TypeCategory");
								_subCategory = new StringRef(reader);
								break;
							case "HideCategory":
								if (!reader.IsEmptyElement)
								{
									reader.Read();
									while (reader.NodeType != XmlNodeType.EndElement && reader.NodeType != XmlNodeType.None)
									{
										if (reader.NodeType == XmlNodeType.Text)
										{
											string stCategory = reader.Value.Trim();
											Guid cat;
											// A value that is not a valid guid is dropped without
											// error, unlike Category values.
											if (stCategory != string.Empty && Guid.TryParse(stCategory, out cat))
												lHideCategories.Add(cat);
										}
										reader.Skip();
									}
								}
								reader.Read();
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
			reader.Read();

			// For example, with no Category element and nDefaultCategory 3 the result is [3]; with
			// nDefaultCategory -1 it is an empty array.
			if (lCategories.Count == 0 && nDefaultCategory >= 0)
				lCategories.Add(nDefaultCategory);
			_categories = new int[lCategories.Count];
			lCategories.CopyTo(_categories);

			_families = new string[lFamilies.Count];
			lFamilies.CopyTo(_families);

			_hidecategories = new Guid[lHideCategories.Count];
			lHideCategories.CopyTo(_hidecategories);			
		}

		public string Name
		{
			get { return _strings.GetString(_name); }
		}

		public string Description
		{
			get { return _strings.GetString(_description); }
		}

		public string Vendor
		{
			get
			{
				// The name is compared in lower case with spaces removed, so variants in case or
				// spacing all map to one fixed spelling.
				string stVendor = _strings.GetString(_vendor);
				// on purpose hardcoded: if vendor has this name just change it to the new name
				if (stVendor.ToLowerInvariant().Replace(" ", "") == "examplevendorltd")
					stVendor = "Example Vendor Ltd";

				return stVendor;
			}
		}

		public string SubCategory
		{
			get { return _strings.GetString(_subCategory); }
		}

		public Guid[] HideCategories
		{
			get { return _hidecategories; }
		}

		public string TypeCategory
		{
			get { return _stTypeCategory; }
		}

		public string OrderNumber
		{
			get { return _stOrderNumber; }
		}

		public int[] Categories
		{
			get { return _categories; }
		}

		public string[] Families
		{
			get { return _families; }
		}

		public string Custom
		{
			get { return _stCustom; }
		}

		/// <summary>
		/// A missing or empty file reference leaves the icon null without clearing anything, so it
		/// is checked again on the next call. A failed load clears the file reference, so later
		/// calls return null without retrying.
		/// </summary>
		public Icon Icon
		{
			get 
			{
				if (_icon == null)
				{
					try
					{
						if (_iconFileRef != null && !String.IsNullOrEmpty(_iconFileRef.Name))
						{
							using (Stream stream = _iconFileRef.OpenFileStream())
							{
								if (stream != null)
								{
									if (!Utilities.GraphicsHelper.IsWellformedIcon(stream))
									{
										Debug.WriteLine("Icon is not well-formed");
										_iconFileRef = null;
										_icon = null;
									}
									else
									{
										_icon = new Icon(stream);
										// An icon file can hold several sizes, so the stream is
										// rewound and a 16 by 16 version is requested. If that
										// throws, the first icon is kept and scaled to 16 instead.
										if (_icon.Height != 16 || _icon.Width != 16)
										{
											try
											{
												stream.Position = 0;
												_icon = new Icon(stream, 16, 16);
											}
											catch
											{
											}
											if (_icon.Height != 16 || _icon.Width != 16)
											{
												_icon = Utilities.GraphicsHelper.ScaleIcon(_icon,16);
											}
										}
									}
								}
								else
								{
									_iconFileRef = null;
									_icon = null;
								}
							}
						}
					}
					catch (Exception e)
					{
						Debug.WriteLine(e);
						_iconFileRef = null;
						_icon = null;
					}
				}
				return _icon;
			}
		}

		/// <summary>
		/// The picture is drawn into a new Bitmap and the decoded image is disposed, so the cached
		/// result no longer depends on the file stream, which is closed when the using block ends.
		/// Any error clears the file reference, so the load is not tried again.
		/// </summary>
		public Image Image
		{
			get 
			{
				if (_image == null)
				{
					try
					{
						if(_imageFileRef != null)
						{
							using (Stream stream = _imageFileRef.OpenFileStream())
							{
								if (stream != null)
								{
									Image tmp = Image.FromStream(stream);
									_image = new Bitmap(tmp.Width, tmp.Height);
									Graphics g = Graphics.FromImage(_image);
									g.DrawImage(tmp, 0, 0, tmp.Width, tmp.Height);
									g.Dispose();
									tmp.Dispose();
								}
								else
								{
									_image = null;
									_imageFileRef = null;
								}
							}
						}
					}
					catch
					{
						_imageFileRef = null;
					}
				}
				return _image;
			}
		}

		public IRepositoryFileReferenceCollection AdditionalFiles
		{
			get { return _additionalFiles; }
		}

		/// <summary>
		/// Returns null, not an empty string, when the XML had no DefaultInstanceName element.
		/// </summary>
		public string DefaultInstanceName
		{
			get 
			{
				if (_defaultInstanceName == null)
					return null;
				return _strings.GetString(_defaultInstanceName); 
			}
		}

		public bool FixName
		{
			get { return _bFixName;}
		}

		#region private helper methods

		/// <summary>
		/// Any error while reading the reference gives null, which the Icon and Image getters and
		/// the export treat as no file.
		/// </summary>
		private IRepositoryFileReference ReadFileRef(XmlReader reader,LocalizedFileTable fileTable)
		{
			try
			{
				return new RepositoryFileReference(reader, fileTable);
			}
			catch(Exception e)
			{
				Debug.WriteLine(e);
				return null;
			}
		}

		private IRepositoryFileReferenceCollection ReadFileRefCollection(XmlReader reader, LocalizedFileTable fileTable)
		{
			try
			{
				// An empty AdditionalFiles element gives null, not an empty collection.
				if (reader.IsEmptyElement)
				{
					reader.Skip();
					return null;
				}
				return new RepositoryFileReferenceCollection(reader, fileTable);
			}
			catch (Exception e)
			{
				Debug.WriteLine(e);
				return null;
			}
		}

		#endregion

		#region helpers for export

		/// <summary>
		/// Finds or creates the entry for stLanguage and adds the file under it. A name such as
		/// "ns:id" sets the identifier to "id" and overwrites the list's namespace with "ns"; a
		/// name without a colon leaves the identifier at its default and the namespace unchanged. A
		/// file with the same identifier, reference kind and value is not added twice.
		/// </summary>
		internal void AddFileType(FileTypeNameSpace filetypelist, string stLanguage, string stName, string stValue)
		{
			// Empty or null values are ignored, so callers can pass file names without checking
			// them.
			if (string.IsNullOrEmpty(stValue))
				return;

			FileTypeLanguageList lang = null;

			foreach (FileTypeLanguageList fileTypeLanguage in filetypelist.languages)
				if (fileTypeLanguage.stLanguage == stLanguage)
				{
					lang = fileTypeLanguage;
					break;
				}

			if (lang == null)
			{
				lang = new FileTypeLanguageList();
				lang.stLanguage = stLanguage;
				filetypelist.languages.Add(lang);
			}

			DeviceCacheClass.FileType newaddition = new DeviceCacheClass.FileType();
			newaddition.fileref = DeviceCacheClass.FileTypeFileref.local;
			string[] astName = stName.Split(':');
			if (astName.Length > 1)
			{
				newaddition.identifier = astName[1];
				filetypelist.stNameSpace = astName[0];
			}
			newaddition.Item = stValue;
			bool bExist = false;
			foreach (DeviceCacheClass.FileType filetype in lang.filelist)
				if (filetype.identifier == newaddition.identifier &&
					filetype.fileref == newaddition.fileref &&
					filetype.Item == newaddition.Item)
				{
					bExist = true;
					break;
				}
			if (!bExist) //if file not in list otherwise we could see it double in cache
				lang.filelist.Add(newaddition);
			
		}

		/// <summary>
		/// Exports nothing when the device has no name. String references are keyed by the XOR of
		/// the identifier and namespace hash codes; only the first reference with a given key is
		/// added to dictStrings.
		/// </summary>
		internal void ExportForDeviceCache(DeviceCacheClass.DeviceCacheDescriptionDevicesDeviceDeviceInfo info, FileTypeNameSpace filetypelist, LDictionary<int, StringRef> dictStrings)
		{
			if (_name == null)
				return;

			int hashcode = _name.Identifier.GetHashCode() ^ _name.Namespace.GetHashCode();

			info.Name = new DeviceCacheClass.StringRefType();
			info.Name.name = _name.Namespace + ":" + _name.Identifier;
			info.Name.Value = _name.Default;
			if (!dictStrings.ContainsKey(hashcode))
				dictStrings.Add(hashcode, _name);

			if (_description != null)
			{
				hashcode = _description.Identifier.GetHashCode() ^ _description.Namespace.GetHashCode();

				info.Description = new DeviceCacheClass.StringRefType();
				info.Description.name = _description.Namespace + ":" + _description.Identifier;
				info.Description.Value = _description.Default;
				if (!dictStrings.ContainsKey(hashcode))
					dictStrings.Add(hashcode, _description);
			}

			if (_vendor != null)
			{
				hashcode = _vendor.Identifier.GetHashCode() ^ _vendor.Namespace.GetHashCode();

				info.Vendor = new DeviceCacheClass.StringRefType();
				info.Vendor.name = _vendor.Namespace + ":" + _vendor.Identifier;
				info.Vendor.Value = _vendor.Default;
				if (!dictStrings.ContainsKey(hashcode))
					dictStrings.Add(hashcode, _vendor);
			}

			info.OrderNumber = _stOrderNumber;

			if (_imageFileRef != null)
			{
				// The cast requires the concrete RepositoryFileReference type, or it throws.
				RepositoryFileReference filereference = (RepositoryFileReference)_imageFileRef;
				if (filereference.Name != null)
				{
					info.Image = new DeviceCacheClass.FileRefType();
					info.Image.name = filereference.Name;
					info.Image.Value = filereference.Default;
					foreach (string language in filereference.GetFileName.GetLanguages)
					{
						string stFilename = filereference.GetFileName.GetFileName(filereference.Name, language);
						if (!string.IsNullOrEmpty(stFilename))
						{
							AddFileType(filetypelist, language, filereference.Name, stFilename);
						}
					}

				}
			}

			if (_iconFileRef != null)
			{
				RepositoryFileReference filereference = (RepositoryFileReference)_iconFileRef;
				if (filereference.Name != null)
				{
					info.Icon = new DeviceCacheClass.FileRefType();
					info.Icon.name = filereference.Name;
					info.Icon.Value = filereference.Default;
					foreach (string language in filereference.GetFileName.GetLanguages)
					{
						string stFilename = filereference.GetFileName.GetFileName(filereference.Name, language);
						if (!string.IsNullOrEmpty(stFilename))
						{
							AddFileType(filetypelist, language, filereference.Name, stFilename);
						}
					}
				}
			}
		
			if (_defaultInstanceName != null)
			{
				info.DefaultInstanceName = new DeviceCacheClass.DeviceCacheDescriptionDevicesDeviceDeviceInfoDefaultInstanceName();
				info.DefaultInstanceName.name = _defaultInstanceName.Namespace + ":" + _defaultInstanceName.Identifier;
				info.DefaultInstanceName.Value = _defaultInstanceName.Default;
				info.DefaultInstanceName.fixName = _bFixName;
			}

			// The arrays are assigned directly, not copied, so the cache entry shares them with
			// this object.
			info.Category = _categories;
			info.Family = _families;
			if (_hidecategories != null && _hidecategories.Length > 0)
			{
				info.HideCategory = new string[_hidecategories.Length];
				for (int i = 0; i < _hidecategories.Length; i++)
				{
					info.HideCategory[i] = XmlConvert.ToString(_hidecategories[i]);
				}
			}
			if (!string.IsNullOrEmpty(_stCustom))
			{
				try
				{
					XmlReaderSettings settings = new XmlReaderSettings();
					settings.ConformanceLevel = ConformanceLevel.Fragment;
					LList<XmlElement> elements = new LList<XmlElement>();
					// Fragment conformance allows several top-level elements. Each one is loaded
					// into its own XmlDocument, and any parse error leaves Custom unset.
					using (XmlReader reader = XmlReader.Create(new System.IO.StringReader(_stCustom), settings))
					{
						while (reader.Read())
						{
							if (reader.NodeType == XmlNodeType.Element)
							{
								XmlDocument doc = new XmlDocument();
								doc.Load(reader.ReadSubtree());
								elements.Add(doc.DocumentElement);
							}
						}
					}
					XmlElement[] eles = new XmlElement[elements.Count];
					elements.CopyTo(eles);
					info.Custom = new DeviceCacheClass.CustomType();
					info.Custom.Any = eles;
				}
				catch{}
			}

			if (_additionalFiles != null && _additionalFiles.FileRefKeys.Length > 0)
			{
				// The array has one slot per key. A key whose lookup fails leaves its slot null,
				// but i still advances, so slots stay aligned with the key order.
				info.AdditionalFiles = new DeviceCacheClass.DeviceCacheDescriptionDevicesDeviceDeviceInfoFile[_additionalFiles.FileRefKeys.Length];
				int i = 0;

				foreach (string stKey in _additionalFiles.FileRefKeys)
				{
					RepositoryFileReference filereference = null;
					try
					{
						if (_additionalFiles is RepositoryFileReferenceCollection)
							filereference = (RepositoryFileReference)(_additionalFiles as RepositoryFileReferenceCollection).GetFileRef(stKey);
						else
							filereference = (RepositoryFileReference)_additionalFiles[stKey];
					}
					catch { }
					if (filereference != null)
					{
						DeviceCacheClass.DeviceCacheDescriptionDevicesDeviceDeviceInfoFile additionalFile = new DeviceCacheClass.DeviceCacheDescriptionDevicesDeviceDeviceInfoFile();
						info.AdditionalFiles[i] = additionalFile;
						additionalFile.key = stKey;
						additionalFile.name = filereference.Name;
						additionalFile.Value = filereference.Default;
						foreach (string language in filereference.GetFileName.GetLanguages)
						{
							string stFilename = filereference.GetFileName.GetFileName(filereference.Name, language);
							AddFileType(filetypelist, language, filereference.Name, stFilename);
						}
					}
					i++;
				}
			}

			// The sub category is exported only when both the TypeCategory attribute and the
			// SubCategory element were present.
			if (_stTypeCategory != null && _subCategory != null)
			{
				hashcode = _subCategory.Identifier.GetHashCode() ^ _subCategory.Namespace.GetHashCode();

				info.SubCategory = new DeviceCacheClass.DeviceCacheDescriptionDevicesDeviceDeviceInfoSubCategory();
				info.SubCategory.TypeCategory = _stTypeCategory;
				info.SubCategory.name = _subCategory.Namespace + ":" + _subCategory.Identifier;
				info.SubCategory.Value = _subCategory.Default;
				if (!dictStrings.ContainsKey(hashcode))
					dictStrings.Add(hashcode, _subCategory);
			}
		}

		#endregion

		/// <summary>
		/// Disposes the cached icon and clears it, so the next Icon access loads it again if the
		/// file reference is still set.
		/// </summary>
		public void DestroyIcon()
		{
			if (_icon != null)
			{
				_icon.Dispose();
				_icon = null;
			}
		}

		/// <summary>
		/// Disposes the cached image and clears it, so the next Image access rebuilds it if the
		/// file reference is still set.
		/// </summary>
		public void DestroyImage()
		{
			if (_image != null)
			{
				_image.Dispose();
				_image = null;
			}
		}
	}

	#endregion

	#region class EmptyCustomItemsList
	
	/// <summary>
	/// Always empty and read-only: every index throws IndexOutOfRangeException, and every change
	/// throws InvalidOperationException.
	/// </summary>
	public class EmptyCustomItemsList : ICustomItemList
	{
		#region ICustomItemList Member

		public ICustomItem this[int nIndex]
		{
			get { throw new IndexOutOfRangeException(); }
		}

		public bool IsReadOnly
		{
			get { return true; }
		}

		#endregion

		#region IList Member

		object IList.this[int nIndex]
		{
			get { return this[nIndex]; }
			set { throw new InvalidOperationException(); }
		}

		public void RemoveAt(int index)
		{
			throw new InvalidOperationException("Collection is readonly");
		}

		public void Insert(int index, object value)
		{
			throw new InvalidOperationException("Collection is readonly");
		}

		public void Remove(object value)
		{
			throw new InvalidOperationException("Collection is readonly");
		}

		public bool Contains(object value)
		{
			return false;
		}

		public void Clear()
		{
			throw new InvalidOperationException("Collection is readonly");
		}

		public int IndexOf(object value)
		{
			return -1;
		}

		public int Add(object value)
		{
			throw new InvalidOperationException("Collection is readonly");
		}

		public bool IsFixedSize
		{
			get { return false; }
		}

		#endregion

		#region ICollection Member

		public bool IsSynchronized
		{
			get { return false; }
		}

		public int Count
		{
			get { return 0; }
		}

		/// <summary>
		/// Nothing to copy, so the target array is left unchanged.
		/// </summary>
		public void CopyTo(Array array, int index)
		{
		}

		public object SyncRoot
		{
			get { return this; }
		}

		#endregion

		#region IEnumerable Member

		public IEnumerator GetEnumerator()
		{
			// Enumerates a new zero-length array, so enumeration ends at once.
			return new ICustomItem[0].GetEnumerator();
		}

		#endregion
	}

	#endregion
}
