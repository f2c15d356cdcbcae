/*
 * Stores localized strings keyed by namespace, identifier and language, and resolves them with
 * language fallback. AddStringTable reads a StringTable XML element and keeps either all its
 * languages or only the one best fitting the current UI culture. It records a preferred language
 * per namespace and fills the dictionary under normalized language keys such as "de-de".
 * ResolveString tries the requested or preferred language, then related language keys, before
 * returning the caller's default. StringRef holds a namespace:identifier reference with default
 * text. LangRefKey is the dictionary key with a precomputed hash, and the table reuses one search
 * key and cached hashes across lookups.
 */
using System;
using System.Collections;
using System.Diagnostics;
using System.Xml;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.Core;
using System.Threading;
using PELTELOR.ElreVia.Utilities;
using System.Collections.Generic;
using System.Globalization;

namespace PELTELOR.ElreVia.DeviceRepository
{
	class StringRef : IStringRef
	{
		string _stNamespace;
		string _stIdentifier;
		string _stDefault;

		internal StringRef(string stNamespace, string stIdentifier, string stDefault)
		{
			_stNamespace = String.Intern(stNamespace);
			_stIdentifier = String.Intern(stIdentifier);
			_stDefault = String.Intern(stDefault);
		}

		internal StringRef(XmlReader reader)
		{
			Debug.Assert(reader.NodeType == XmlNodeType.Element);

			// Spaces become underscores before the NMTOKEN check. After decoding, the name must
			// split on ':' into exactly two parts, so "ns:Id" gives namespace "ns" and identifier
			// "Id".
			string stString = reader.GetAttribute("name").Replace(" ", "_");
			if (!XmlReader.IsNameToken(stString))
			{
				throw new XmlException(string.Format("StringRef at node <{0}> does not match NMTOKEN", reader.Name));
			}
			string stNameAndIdentifier = XmlConvert.DecodeName(stString);
			string[] stParts = stNameAndIdentifier.Split(NAMESPACE_DELIMITER);
			if (stParts.Length != 2)
			{
				throw new XmlException(string.Format("Invalid StringRef at node <{0}>", reader.Name));
			}
			_stNamespace = string.Intern(stParts[0]);
			_stIdentifier = string.Intern(stParts[1]);
			// ReadElementString consumes the whole element, leaving the reader after it.
			_stDefault = String.Intern(reader.ReadElementString());
		}

		public string Default
		{
			get { return _stDefault; }
		}

		public string Namespace
		{
			get { return _stNamespace; }
		}

		public string Identifier
		{
			get { return _stIdentifier; }
		}

		private static readonly char[] NAMESPACE_DELIMITER = new char[] { ':' };
	}

	/// <summary>
	/// Mutable dictionary key. The stored _hashCode must equal identifier ^ namespace ^ language
	/// string hashes, or lookups miss entries that are otherwise equal.
	/// </summary>
	class LangRefKey
	{
		internal string _stNamespace;
		internal string _stIdentifier;
		internal string _stLang;
		internal int _hashCode;

		internal LangRefKey()
		{
		}

		internal LangRefKey(string stNamespace, string stIdentifier, string stLang, int hashCode)
		{
			_stNamespace = stNamespace;
			_stIdentifier = stIdentifier;
			_stLang = stLang;
			_hashCode = hashCode;
		}

		internal LangRefKey(string stNamespace, string stIdentifier, string stLang)
		{
			_stNamespace = stNamespace;
			_stIdentifier = stIdentifier;
			_stLang = stLang;
			_hashCode = stIdentifier.GetHashCode() ^ stNamespace.GetHashCode() ^ stLang.GetHashCode();
		}

		/// <summary>
		/// Lets one instance be reused as a search key. A key already stored in the dictionary must
		/// not be changed this way.
		/// </summary>
		internal void Init(string stNamespace, string stIdentifier, string stLang, int hashCode)
		{
			_stNamespace = stNamespace;
			_stIdentifier = stIdentifier;
			_stLang = stLang;
			_hashCode = hashCode;
		}

		internal class EqualityComparer : IEqualityComparer<LangRefKey>
		{
			#region IEqualityComparer<LangRefKey> Members

			public bool Equals(LangRefKey x, LangRefKey y)
			{
				// Reference equality is a shortcut; otherwise all three strings must match
				// exactly.
				if (x == y)
				{
					return true;
				}
				return (String.Equals(x._stIdentifier, y._stIdentifier) &&
					String.Equals(x._stNamespace, y._stNamespace) &&
					String.Equals(x._stLang, y._stLang));
			}

			public int GetHashCode(LangRefKey key)
			{
				return key._hashCode;
			}

			#endregion
		}
	}

	/// <summary>
	/// Caches a string's hash code. Setting different text invalidates the cache, and setting equal
	/// text keeps it.
	/// </summary>
	class StringHashCode
	{
		private string _stText;
		private bool _bHashCalculated = false;
		private int _iHashCode;

		public StringHashCode(string stText)
		{
			Text = stText;
		}

		public string Text
		{
			get
			{
				return _stText;
			}
			set
			{
				if (!value.Equals(_stText))
				{
					_stText = value;
					_bHashCalculated = false;
				}
			}
		}

		public int HashCode
		{
			get
			{
				if (!_bHashCalculated)
				{
					_iHashCode = _stText.GetHashCode();
					_bHashCalculated = true;
				}
				return _iHashCode;
			}
		}
	}

	class LocalizedStringTable : IStringTable4
	{
		private CultureInfo currentCultureInfo;
		private StringHashCode _GUILanguageHash;
		private LDictionary<LangRefKey, string> _dict = new LDictionary<LangRefKey, string>(new LangRefKey.EqualityComparer());

		/// <summary>
		/// Preferred language key per namespace. It is consulted only when the five-argument
		/// ResolveString gets no language.
		/// </summary>
		LDictionary<string, StringHashCode> _bestFittingLanguageHashByNamespace = new LDictionary<string, StringHashCode>();
		StringHashCode _currentNamespaceHash = new StringHashCode(string.Empty);
		/// <summary>
		/// Reused by every lookup instead of allocated, so each lookup changes this shared
		/// instance.
		/// </summary>
		LangRefKey searchKey = new LangRefKey();

		internal LocalizedStringTable()
		{
			// The UI culture is captured once; later changes to the thread culture do not affect
			// this table.
			currentCultureInfo = Thread.CurrentThread.CurrentUICulture;
			_GUILanguageHash = new StringHashCode(LocalizedStringTable.GetLanguageKey(currentCultureInfo.Name));
		}

		internal string GetString(StringRef stringRef)
		{
			if (stringRef == null)
			{
				return string.Empty;
			}
			string stValue;
			// The found flag is ignored; stValue holds either the localized text or the default.
			ResolveString(stringRef.Namespace, stringRef.Identifier, stringRef.Default, out stValue);
			return stValue;
		}

		#region IStringTable3 Members

		public bool ResolveString(string stNamespace, string stIdentifier, string stDefault, out string stValue)
		{
			// Passes the GUI language key, which is normally non-empty, so this overload never
			// uses the per-namespace preference.
			return ResolveString(stNamespace, _GUILanguageHash.Text, stIdentifier, stDefault, out stValue);
		}

		/// <summary>
		/// Trace for "de-at": looks up "de-at", then "de", then "de-de" because "de" differs from
		/// "at". "de" tries "de" then "de-de". An empty language tries only the namespace
		/// preference or the GUI key, with no fallback.
		/// </summary>
		public bool ResolveString(string stNamespace, string stLanguage, string stIdentifier, string stDefault, out string stValue)
		{
			StringHashCode langHash = null;
			if (!string.IsNullOrEmpty(stLanguage))
			{
				langHash = new StringHashCode(stLanguage.ToLowerInvariant());
			}
			else if (!_bestFittingLanguageHashByNamespace.TryGetValue(stNamespace, out langHash))
			{
				langHash = _GUILanguageHash;
			}

			// The language is chosen first, but an empty namespace or identifier still returns the
			// default with false.
			if (string.IsNullOrEmpty(stNamespace) || string.IsNullOrEmpty(stIdentifier))
			{
				stValue = stDefault;
				return false;
			}
			// The namespace hash is recomputed only when the namespace differs from the previous
			// lookup's.
			_currentNamespaceHash.Text = stNamespace;
			stValue = string.Empty;
			// Built the same way as the keys in AddStringTable, so a stored entry hashes
			// identically.
			int groundHash = stIdentifier.GetHashCode() ^ _currentNamespaceHash.HashCode;
			int fullhash = groundHash ^ langHash.HashCode;
			searchKey.Init(stNamespace, stIdentifier, langHash.Text, fullhash);
			if (_dict.TryGetValue(searchKey, out stValue))
			{
				return true;
			}

			if (!string.IsNullOrEmpty(stLanguage))
			{
				// langHash is a fresh instance in this branch, so changing its Text leaves the GUI
				// and namespace caches untouched.
				string[] lanParts = stLanguage.Split('-');
				if (lanParts.Length == 1)
				{
					langHash.Text = lanParts[0] + "-" + lanParts[0];
					fullhash = groundHash ^ langHash.HashCode;
					searchKey.Init(stNamespace, stIdentifier, langHash.Text, fullhash);
					if (_dict.TryGetValue(searchKey, out stValue))
					{
						return true;
					}
				}
				else if (lanParts.Length == 2)
				{
					langHash.Text = lanParts[0];
					fullhash = groundHash ^ langHash.HashCode;
					searchKey.Init(stNamespace, stIdentifier, langHash.Text, fullhash);
					if (_dict.TryGetValue(searchKey, out stValue))
					{
						return true;
					}

					if (lanParts[0] != lanParts[1])
					{
						langHash.Text = lanParts[0] + "-" + lanParts[0];
						fullhash = groundHash ^ langHash.HashCode;
						searchKey.Init(stNamespace, stIdentifier, langHash.Text, fullhash);
						if (_dict.TryGetValue(searchKey, out stValue))
						{
							return true;
						}
					}
				}
			}

			stValue = stDefault;
			return false;
		}

		/// <summary>
		/// Normalizes to a lowercase, interned "lang-region" key: "de" gives "de-de" and "de-AT"
		/// gives "de-at".
		/// </summary>
		private static string GetLanguageKey(string stLanguage)
		{
			string lanKey = string.Empty;
			if (!stLanguage.Contains("-"))
			{
				lanKey = stLanguage + "-" + stLanguage;
			}
			else
			{
				lanKey =  stLanguage;
			}
			lanKey = string.Intern(lanKey.ToLowerInvariant());
			return lanKey;
		}

		#endregion

		/// <summary>
		/// Expects the reader on a StringTable element holding Language elements with a lang
		/// attribute and String children with an identifier attribute. Without a namespace
		/// attribute it returns without consuming the element.
		/// </summary>
		internal void AddStringTable(XmlReader reader, bool bAllLanguages)
		{
			LList<LList<Tuple<string, string>>> temp = new LList<LList<Tuple<string, string>>>();
			LList<LList<Tuple<string, string>>> temp2 = new LList<LList<Tuple<string, string>>>();
			LList<string> languages = new LList<string>();

			string stNamespace = reader.GetAttribute("namespace");
			if (string.IsNullOrEmpty(stNamespace))
			{
				return;
			}
			stNamespace = String.Intern(stNamespace);
			int nsKeyPart = stNamespace.GetHashCode();


			if (!reader.IsEmptyElement)
			{
				// Read element <StringTable>
				reader.Read();
				while (reader.NodeType != XmlNodeType.EndElement && reader.NodeType != XmlNodeType.None)
				{
					if (reader.NodeType == XmlNodeType.Element && reader.Name == "Language")
					{
						string stLanguage = reader.GetAttribute("lang").ToLowerInvariant();		
						if (!bAllLanguages)
						{
							// Without bAllLanguages, a language is read only if it fits the
							// current culture on its own, counting the English fallback. Under
							// de-DE, for example, "fr" is skipped.
							if (string.IsNullOrEmpty(GetBestFittingLanguage(currentCultureInfo, new LList<string>() { stLanguage })))
							{
								reader.Skip();
								continue;
							}
						}
						languages.Add(stLanguage);
						LList<Tuple<string, string>> langList = new LList<Tuple<string, string>>();
						temp.Add(langList);

						reader.Read();
						while (reader.NodeType != XmlNodeType.EndElement && reader.NodeType != XmlNodeType.None)
						{
							// Read element <String>
							if (reader.NodeType == XmlNodeType.Element && reader.Name == "String")
							{
								try
								{
									string stIdentifier = reader.GetAttribute("identifier");
									if (stIdentifier != null)
									{
										stIdentifier = String.Intern(stIdentifier);
										string stText = reader.ReadElementContentAsString().Trim();
										langList.Add(new Tuple<string, string>(stIdentifier, stText));
									}
									else
									{
										// A String without an identifier is still consumed so the
										// loop advances.
										reader.ReadElementContentAsString();
									}
								}
								catch (Exception e)
								{
									Debug.WriteLine(e);
								}
							}
							else
							{
								reader.Skip();
							}
						}
						reader.Read();
					}
					else
					{
						reader.Skip();
					}
				}
			}
			reader.Read();

			string stBestFittingLanguage = GetBestFittingLanguage(currentCultureInfo, languages);
			// Only the first table seen for a namespace sets its preference, and only when it
			// differs from the GUI key. For example, an English-only table under de-DE records
			// "en-en".
			if (!string.IsNullOrEmpty(stBestFittingLanguage) && !stBestFittingLanguage.Equals(_GUILanguageHash.Text, StringComparison.InvariantCulture) && !_bestFittingLanguageHashByNamespace.ContainsKey(stNamespace))
			{
				_bestFittingLanguageHashByNamespace.Add(stNamespace, new StringHashCode(GetLanguageKey(stBestFittingLanguage)));
			}

			if (!bAllLanguages)
			{
				// Keeps just the best-fitting language's strings; if nothing fits, the index is -1
				// and no strings are added.
				int i = languages.IndexOf(stBestFittingLanguage);
				languages.Clear();
				if (i >= 0)
				{
					temp2 = new LList<LList<Tuple<string, string>>>();
					temp2.Add(temp[i]);
					languages.Add(stBestFittingLanguage);
				}
			}
			else
			{
				temp2 = temp;
			}

			for (int i = 0; i < languages.Count; ++i)
			{
				string stKey = GetLanguageKey(languages[i]);
				LList<Tuple<string, string>> langList = temp2[i];
				int lanKeyPart = stKey.GetHashCode();
				for (int j = 0; j < langList.Count; ++j)
				{
					string stIdentifier = langList[j].Item1;
					string stText = langList[j].Item2;
					// Each string is stored under the normalized language key, and a later table
					// overwrites the same key.
					int fullKey = stIdentifier.GetHashCode() ^ nsKeyPart ^ lanKeyPart;
					LangRefKey key = new LangRefKey(stNamespace, stIdentifier, stKey, fullKey);
					_dict[key] = stText;
				}
			}
		}

		/// <summary>
		/// Priority: exact culture name such as "de-at", then the neutral parent "de", then its key
		/// "de-de", then "en" or "en-en". Returns empty when nothing fits. An exact match ends the
		/// loop; for English, the last "en" or "en-en" seen wins.
		/// </summary>
		internal static string GetBestFittingLanguage(CultureInfo cultureinfo, LList<string> Languages)
		{
			bool bFullFit = false;
			bool bFit = false;
			bool bLanFit = false;
			string stEN = string.Empty;
			string stBestFittingLanguage = string.Empty;
			string stNeutralLanguage = string.Empty;
			string stNeutralLanguageParent = string.Empty;
			System.Globalization.CultureInfo cii_NeutralParent = null;

			if (cultureinfo.IsNeutralCulture)
			{
				stNeutralLanguage = cultureinfo.Name.ToLowerInvariant();
			}
			else
			{
				cii_NeutralParent = cultureinfo.Parent;
				if (cii_NeutralParent != null)
				{
					stNeutralLanguage = cii_NeutralParent.Name.ToLowerInvariant();
				}
			}
			if (!string.IsNullOrEmpty(stNeutralLanguage))
			{
				stNeutralLanguageParent = GetLanguageKey(stNeutralLanguage);
			}

			foreach (string stLanguage in Languages)
			{

				if (String.Equals(stLanguage, cultureinfo.Name, StringComparison.InvariantCultureIgnoreCase))
				{
					bFullFit = true;
					stBestFittingLanguage = stLanguage;
					break;
				}
				else if (!bFit && String.Equals(stLanguage, stNeutralLanguage, StringComparison.InvariantCultureIgnoreCase))
				{
					bFit = true;
					stNeutralLanguage = stLanguage;
				}
				else if (!bLanFit && String.Equals(stLanguage, stNeutralLanguageParent, StringComparison.InvariantCultureIgnoreCase))
				{
					bLanFit = true;
					stNeutralLanguageParent = stLanguage;
				}
				else if (String.Equals(stLanguage, "en", StringComparison.InvariantCultureIgnoreCase))
				{
					stEN = "en";
				}
				else if (String.Equals(stLanguage, "en-en", StringComparison.InvariantCultureIgnoreCase))
				{
					stEN = "en-en";
				}
			}
			if (bFullFit)
			{
				stBestFittingLanguage = stBestFittingLanguage;
			}
			else if (bFit)
			{
				stBestFittingLanguage = stNeutralLanguage;
			}
			else if (bLanFit)
			{
				stBestFittingLanguage = stNeutralLanguageParent;
			}
			else
			{
				stBestFittingLanguage = stEN;
			}
			return stBestFittingLanguage;
		}

		#region IStringTable3 Members

		/// <summary>
		/// The language is only lowercased, not normalized, so "de" is stored as "de" while tables
		/// store "de-de". ResolveString's fallback tries both forms.
		/// </summary>
		public void AddLocalizedString(string stNamespace, string stLanguage, string stIdentifier, string stValue)
		{
			LangRefKey key = new LangRefKey(stNamespace, stIdentifier, stLanguage.ToLowerInvariant());

			_dict[key] = stValue;
		}

		public void RemoveLocalizedString(string stNamespace, string stLanguage, string stIdentifier)
		{
			// Removing a key that is not present does nothing.
			LangRefKey key = new LangRefKey(stNamespace, stIdentifier, stLanguage.ToLowerInvariant());
			string stValue = null;
			if (_dict.TryGetValue(key, out stValue))
			{
				_dict.Remove(key);
			}
		}

		#endregion

		#region IStringTable2 Members

		public IStringRef CreateStringRef(string stNamespace, string stIdentifier, string stDefault)
		{
			return new StringRef(stNamespace, stIdentifier, stDefault);
		}

		public IStringRef[] GetStringTable(string stLanguage)
		{
			// Normalizes the request, so "DE" matches entries stored under "de-de" across all
			// namespaces. Entries added with an unnormalized language such as "de" are not
			// returned.
			stLanguage = GetLanguageKey(stLanguage);
			LList<IStringRef> stringRefs = new LList<IStringRef>();

			foreach (KeyValuePair<LangRefKey, string> keyPair in _dict)
			{
				LangRefKey key = keyPair.Key;
				if (key._stLang == stLanguage)
				{
					stringRefs.Add(new StringRef(key._stNamespace, key._stIdentifier, keyPair.Value));
				}
			}
			return stringRefs.ToArray();
		}

		#endregion

		internal LDictionary<LangRefKey, string> Dictionary
		{
			// Exposes the live dictionary, not a copy.
			get { return _dict; }
		}
	}

	internal class RepositoryStringHandler
	{
		public RepositoryStringHandler(XmlElement node, LocalizedFileTable fileTable)
		{
			_stIdentifier = String.Intern(node.GetAttribute("identifier"));
		}

		/// <summary>
		/// Reads only the identifier and skips every child element, leaving the reader after the
		/// element.
		/// </summary>
		public RepositoryStringHandler(XmlReader reader, LocalizedFileTable fileTable)
		{
			_stIdentifier = String.Intern(reader.GetAttribute("identifier"));
			if (!reader.IsEmptyElement)
			{
				reader.Read();
				while (reader.NodeType != XmlNodeType.EndElement && reader.NodeType != XmlNodeType.None)
				{
					reader.Skip();
				}
			}
			reader.Read();
		}

		public string Identifier
		{
			get
			{
				return _stIdentifier;
			}
		}

		#region Fields

		private string _stIdentifier;

		#endregion

	}
}
