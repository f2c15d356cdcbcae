/*
 * Holds a text list: rows of Id, Default and one text per language, plus the list of language
 * names that gives those per-language columns their meaning. Rows and languages are edited through
 * the row and language methods, which keep every row's language count matched to the language
 * list. The same data is read and written as XML and as separator-delimited text, with IEC `$`
 * escapes. It is searched and replaced through packed positions. It is also turned into a language
 * model: either a function block whose init, reinit and exit methods register or unregister a
 * text-list file, or a global variable list whose declaration carries a CRC of all texts.
 */
using System;
using System.Collections;
using System.Text;
using System.Xml;
using System.IO;
using System.Diagnostics;
using System.Globalization;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Compression.Checksums;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.LibManEditor;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.TextList
{
	/// <summary>
	/// Row data lives in `_textList` and column names in `_languages`. Several members cast rows to
	/// `TextListRow`, so rows added through `AddRow`/`InsertRow` must be of that class for lookups,
	/// search and deserialization to work.
	/// </summary>
	[StorageVersion("3.3.0.0")]
	[TypeGuid("{2BEF0454-1BD3-412a-AC2C-AF0F31DBC40F}")]
	public class TextListObject : GenericObject2, ITextListObject5, IFindReplace3, ILanguageModelProvider2, IProjectConverterListener, ILibManVisibility
	{
		/// <summary>
		/// Element and attribute names used by `Dump(XmlWriter)`; language elements take their name
		/// from the language string itself.
		/// </summary>
		private static readonly string XML_TEXT_LIST = "text-list";
		private static readonly string XML_TEXT = "text";
		private static readonly string XML_PREFIX = "prefix";
		private static readonly string XML_ID = "id";
		private static readonly string XML_DEFAULT = "default";
		/// <summary>
		/// Returned by `Namespace`/`NamespaceGuid` for the code generator.
		/// </summary>
		private static readonly Guid GUID_TEXTLISTNAMESPACE = new Guid("{5DE92EEC-F47D-434a-887D-9CDCCEF14326}");
		/// <summary>
		/// Key for reading the text list's property from the meta object, as used in
		/// `GetLanguageModel` and `IsVisible`.
		/// </summary>
		private static readonly Guid GUID_TEXTLISTPROPERTY = new Guid("{9DB18249-9FCF-4264-A9DE-410A659A36B3}");

		/// <summary>
		/// Set through `MetaObject`; `Dump`, `GetLanguageModel`, message creation and `IsVisible`
		/// dereference it, so it must be assigned before those are called.
		/// </summary>
		protected IMetaObject _metaObject;

		/// <summary>
		/// Subdirectory used to build the relative text-list file path written into generated code,
		/// e.g. `visu/Errors.txt`.
		/// </summary>
		protected const string DEFAULT_VISU_DIR = "visu";

		/// <summary>
		/// Column 0 is the Id and column 1 is the Default text; a column index `n &gt;= 2` means
		/// the language at `_languages[n-2]`, both in `ContainsText` and in find/replace positions.
		/// </summary>
		internal const int COLUMNINDEX_ID = 0;
		internal const int COLUMNINDEX_DEFAULT = 1;

		/// <summary>
		/// Names of the IEC functions called from the generated `FB_Init`/`FB_Reinit` (register)
		/// and `FB_Exit` (unregister) bodies, and of the function-block variable holding the file
		/// path passed to them.
		/// </summary>
		protected const string DYNTEXT_REGISTER_FUNCTION = "DynamicTextRegisterFile";
		protected const string DYNTEXT_UNREGISTER_FUNCTION = "DynamicTextUnRegisterFile";
		protected const string TEXTLISTFILE_VAR = "m_TextListFile";

		/// <summary>
		/// Copied from the meta object in the `MetaObject` setter, so `RaiseTextListRowChanged` can
		/// still identify the object.
		/// </summary>
		private int _iProjectHandle;
		private Guid _gdObject;
		/// <summary>
		/// Persisted through the private `UniqueIdGeneratorString` property rather than directly.
		/// </summary>
		private LocalUniqueIdGenerator _idGen = new LocalUniqueIdGenerator();

		#region Serialization
		/// <summary>
		/// Each entry is one row; its `LanguageTexts` list is kept parallel to `_languages`, index
		/// for index.
		/// </summary>
		[DefaultSerialization("TextList"), StorageVersion("3.3.0.0")]
		[DefaultDuplication(DuplicationMethod.Shallow)]
		protected ArrayList _textList;

		/// <summary>
		/// Language names in column order; plain strings compared case-insensitively by the lookups
		/// and the export, but case-sensitively by `AddLanguage`, `InsertLanguage` and
		/// `RemoveLanguage`.
		/// </summary>
		[DefaultSerialization("Languages"), StorageVersion("3.3.0.0")]
		[DefaultDuplication(DuplicationMethod.Shallow)]
		protected ArrayList _languages;
		
		/// <summary>
		/// Ids of the generated `FB_Init`, `FB_Reinit` and `FB_Exit` methods in `GetLanguageModel`;
		/// kept stable across saves so the generated methods keep the same identity.
		/// </summary>
		[DefaultSerialization("GuidInit"), StorageVersion("3.3.0.0")]
		[DefaultDuplication(DuplicationMethod.Shallow)]
		protected Guid _guidInit = Guid.Empty;
		
		[DefaultSerialization("GuidReInit"), StorageVersion("3.3.0.0")]
		[DefaultDuplication(DuplicationMethod.Shallow)]
		protected Guid _guidReInit = Guid.Empty;
		
		[DefaultSerialization("GuidExitX"), StorageVersion("3.3.0.0")]
		[DefaultDuplication(DuplicationMethod.Shallow)]
		protected Guid _guidExitX = Guid.Empty;
		#endregion

		#region construction
		public TextListObject()
		{
			// The default constructor starts with one empty row.
			Initialize(true);
		}

		public TextListObject(bool bAddEmptyRow)
		{
			Initialize(bAddEmptyRow);
		}

		/// <summary>
		/// Resets both lists and draws fresh method ids; the optional empty row has no language
		/// texts, which matches the language list being empty at this point.
		/// </summary>
		internal void Initialize(bool bAddEmptyRow)
		{
			_languages = new ArrayList();
			_textList = new ArrayList();
			if(bAddEmptyRow)
				_textList.Add(new TextListRow());
			_guidInit = Guid.NewGuid();
			_guidReInit = Guid.NewGuid();
			_guidExitX = Guid.NewGuid();
		}
		#endregion

		public override object Clone()
		{
			// The `as` cast yields null if the base clone is not a `TextListObject`.
			return base.Clone() as TextListObject;
		}

		/// <summary>
		/// Gives the generated methods new identities, so a copy does not share method ids with the
		/// object it came from.
		/// </summary>
		internal void UpdateGuids()
		{
			_guidInit = Guid.NewGuid();
			_guidReInit = Guid.NewGuid();
			_guidExitX = Guid.NewGuid();
		}

		#region Import and Export
		/// <summary>
		/// Reverses IEC string escapes: `$$`, `$'` and `$"` give the character itself, `$L`/`$N`
		/// (any case) give a line feed, `$R` a carriage return, `$P` a form feed, `$T` a tab, and
		/// `$` plus the separator gives the separator when `bWithSeparator` is set. An unknown
		/// escape such as `$X` keeps the `$` and then reprocesses `X` as a normal character, so it
		/// stays `$X`. A lone trailing `$` stays `$`.
		/// </summary>
		private static string UnmaskIECString(string stSource, bool bWithSeparator, char cSeparator)
		{
			StringBuilder m_stResult = new StringBuilder();
			int nCount = 0;
			while(nCount<stSource.Length)
			{
				if(stSource[nCount]=='$')
				{
					// At the last character the index is not advanced, so the switch sees the `$`
					// itself and emits it through the `$$` case.
					if(nCount+1<stSource.Length)
						nCount++;
					switch(stSource[nCount])
					{
						case '$':
							nCount++;
							m_stResult.Append('$');
							continue;
						case 'L':
							nCount++;
							m_stResult.Append('\n');
							continue;
						case 'l':
							nCount++;
							m_stResult.Append('\n');
							continue;
						case 'N':
							nCount++;
							m_stResult.Append('\n');
							continue;
						case 'n':
							nCount++;
							m_stResult.Append('\n');
							continue;
						case 'R':
							nCount++;
							m_stResult.Append('\r');
							continue;
						case 'r':
							nCount++;
							m_stResult.Append('\r');
							continue;
						case 'P':
							nCount++;
							m_stResult.Append('\f');
							continue;
						case 'p':
							nCount++;
							m_stResult.Append('\f');
							continue;
						case 'T':
							nCount++;
							m_stResult.Append('\t');
							continue;
						case 't':
							nCount++;
							m_stResult.Append('\t');
							continue;
						case '\'':
							nCount++;
							m_stResult.Append('\'');
							continue;
						case '"':
							nCount++;
							m_stResult.Append('"');
							continue;
						default:
							if(bWithSeparator && stSource[nCount] == cSeparator)
							{
								nCount++;
								m_stResult.Append(cSeparator);
								continue;
							}
							// The index still points at the character after `$`, so `continue`
							// without incrementing lets the next pass copy it unchanged.
							m_stResult.Append('$');
							continue;
					}
				}
				else
				{
					m_stResult.Append(stSource[nCount]);
				}
				nCount++;
			}
			return m_stResult.ToString();
		}

		/// <summary>
		/// Inverse of `UnmaskIECString` for tab, form feed, line feed, carriage return, quotes and
		/// `$`. For example, with separator `;` and `bWithSeparator` set, `a;b$` becomes `a$;b$$`.
		/// The separator is escaped only when `bWithSeparator` is set.
		/// </summary>
		private static string MaskIecString(string stSource, bool bWithSeparator, char cSeparator)
		{
			StringBuilder m_stResult = new StringBuilder();
			string stString = stSource;
			for(int x=0; x<stString.Length; x++)
			{
				char cChar = stString[x];
				switch(cChar)
				{
					case '\t':
						m_stResult.Append("$T");
						continue;
					case '\f':
						m_stResult.Append("$P");
						continue;
					case '\n':
						m_stResult.Append("$N");
						continue;
					case '\r':
						m_stResult.Append("$R");
						continue;
					case '\'':
						m_stResult.Append("$'");
						continue;
					case '"':
						m_stResult.Append("$\"");
						continue;
					case '$':
						m_stResult.Append("$$");
						continue;
				}
				if(bWithSeparator && cChar == cSeparator)
				{
					m_stResult.Append('$');
					m_stResult.Append(cSeparator);
				}
				else if(cChar < ' ' && cChar >= '\0')
				{
					m_stResult.AppendFormat("{0:X2}", cChar);
				}
				else
				{
					m_stResult.Append(cChar);
				}
			}
			return m_stResult.ToString();
		}
		#endregion

		#region ITextListObject Members
		/// <summary>
		/// Assigning a non-null meta object also caches its project handle and object guid;
		/// assigning null leaves the cached values as they were.
		/// </summary>
		public IMetaObject MetaObject
		{
			get
			{
				return _metaObject;
			}
			set
			{
				_metaObject = value; 
				if(_metaObject!=null)
				{
					_iProjectHandle = _metaObject.ProjectHandle;
					_gdObject = _metaObject.ObjectGuid;
				}
			}
		}

		/// <summary>
		/// Writes a `text-list` element with one `text` element per row, carrying the object's name
		/// as `prefix` and the row Id as `id`. The escaped Default goes into a `default` CDATA
		/// element, followed by one CDATA element per language named after the language. Languages
		/// beyond the row's text count, or texts beyond the language count, are not written.
		/// </summary>
		public void Dump(XmlWriter writer)
		{
			XmlDocument doc = new XmlDocument();
			XmlNode rootNode = doc.CreateElement(XML_TEXT_LIST);
			doc.AppendChild(rootNode);
			for(int x=0; x<_textList.Count; x++)
			{
				//rows
				ITextListRow m_trow = (ITextListRow)_textList[x];
				XmlNode textNode = doc.CreateElement(XML_TEXT);
				rootNode.AppendChild(textNode);

				XmlAttribute prefixAtt = doc.CreateAttribute(XML_PREFIX);
				prefixAtt.Value = _metaObject.Name;
				textNode.Attributes.Append(prefixAtt);

				XmlAttribute idAtt = doc.CreateAttribute(XML_ID);
				idAtt.Value = m_trow.ID;
				textNode.Attributes.Append(idAtt);
				
				XmlNode defaultNode = doc.CreateElement(XML_DEFAULT);
				textNode.AppendChild(defaultNode);
				XmlNode defaultCDataNode = doc.CreateCDataSection(MaskIecString(m_trow.Default, false, '\0'));
				defaultNode.AppendChild(defaultCDataNode);
				ArrayList m_lText = m_trow.LanguageTexts;
				for(int y=0; y<m_trow.Count && y<_languages.Count; y++)
				{
					XmlNode langNode = doc.CreateElement((string)_languages[y]);
					textNode.AppendChild(langNode);
					defaultCDataNode = doc.CreateCDataSection(MaskIecString((string)m_lText[y], false, '\0'));
					langNode.AppendChild(defaultCDataNode);
				}
			}
			doc.WriteContentTo(writer);
		}

		/// <summary>
		/// Separator last passed to the full `Dump`; the one-argument `Dump(TextWriter)` reuses
		/// whatever value it holds.
		/// </summary>
		protected char _cSeparator = ';';

		/// <summary>
		/// Writes one separator-delimited line per row with Id, Default and the requested languages
		/// in the requested order; languages not present in this list produce empty cells. In a
		/// global export there is no header, rows without changes are dropped when
		/// `bGlobalExportOnlyDiff` is set, and empty rows are dropped. Each Id is prefixed with the
		/// object name, e.g. `Errors;7;text`. For a global text list object the Id is blanked,
		/// giving `Errors;;text`.
		/// </summary>
		public void Dump(TextWriter textwriter, IEnumerable<string> languagesToDump, bool bGlobalExport, bool bGlobalExportOnlyDiff, char cSeparator, bool checkLanguagesToDump)
		{
			Dictionary<string, int> languages2index = null;
			_cSeparator = cSeparator;
			if(!bGlobalExport)
			{
				textwriter.Write(string.Format("Id{0}Default", cSeparator));
				foreach(string stLanguage in languagesToDump)
				{
					if(!stLanguage.Equals(string.Empty))
					{
						textwriter.Write(cSeparator);
						textwriter.Write(stLanguage);
					}
				}
				textwriter.Write("\r\n");
			}

			// Only reports warnings to the message storage; the export below still proceeds, and
			// skips empty names on its own.
			if(checkLanguagesToDump)
				checkLanguageNames(languagesToDump);

			languages2index = BuildLanguages2IndexTable(languagesToDump);
			foreach(TextListRow row in _textList)
			{
				if(bGlobalExport && bGlobalExportOnlyDiff && !row.Changed)
					continue;
				if(bGlobalExport && row.IsEmpty)
					continue;

				string stId = row.ID;
				if(bGlobalExport && this is IGlobalTextListObject)
					stId = string.Empty;
				if(bGlobalExport)
					stId = string.Concat(_metaObject.Name, _cSeparator.ToString(), stId);

				textwriter.Write(string.Format("{0}{2}{1}", stId, MaskIecString(row.Default, true, _cSeparator), _cSeparator));
				foreach(string stLanguage in languagesToDump)
				{
					if(!stLanguage.Equals(string.Empty))
					{
						textwriter.Write(_cSeparator);
						int nIndex;
						bool bFound = languages2index.TryGetValue(stLanguage, out nIndex);
						Debug.Assert(bFound);
						string stText = string.Empty;
						if(nIndex >= 0)
							stText = MaskIecString((string)row.LanguageTexts[nIndex], true, _cSeparator);
						textwriter.Write(stText);
					}
				}
				textwriter.Write("\r\n");
			}
		}

		/// <summary>
		/// For each distinct requested name, scans `_languages` case-insensitively and emits a
		/// warning for an empty name or for a second column with the same name. The position
		/// reported is `index + 2` because the Id and Default columns come first. For example, with
		/// languages `en`, `EN` and request `en`, the match at index 1 differs from the first at
		/// index 0 and is reported as a duplicate at 3.
		/// </summary>
		internal void checkLanguageNames(IEnumerable<string> languagesToCheck)
		{
			Dictionary<string, int> languages2index = new Dictionary<string, int>(StringComparer.OrdinalIgnoreCase);

			foreach(string stLanguage in languagesToCheck)
			{
				if(languages2index.ContainsKey(stLanguage))
					continue;

				for(int index = 0; index < _languages.Count; index++)
				{
					if(!((string)_languages[index]).Equals(stLanguage, StringComparison.OrdinalIgnoreCase))
						continue;

					if(languages2index.ContainsKey(stLanguage))
					{
						int nFirstIndex;
						languages2index.TryGetValue(stLanguage, out nFirstIndex);
						if(index != nFirstIndex)
						{
							if(stLanguage.Equals(string.Empty))
								APEnvironment.MessageStorage.AddMessage(new TextListMessageCategory(), new TextListMessage(Strings.SkippingEmptyLanguageName, _metaObject.ProjectHandle, _metaObject.ObjectGuid, index + 2, Severity.Warning));
							else
								APEnvironment.MessageStorage.AddMessage(new TextListMessageCategory(), new TextListMessage(Strings.SkippingDuplicateLanguageName, _metaObject.ProjectHandle, _metaObject.ObjectGuid, index + 2, Severity.Warning));
						}
					}
					else
					{
						languages2index.Add(stLanguage, index);
						if(stLanguage.Equals(string.Empty))
							APEnvironment.MessageStorage.AddMessage(new TextListMessageCategory(), new TextListMessage(Strings.SkippingEmptyLanguageName, _metaObject.ProjectHandle, _metaObject.ObjectGuid, index + 2, Severity.Warning));
					}
				}
			}
		}

		/// <summary>
		/// Maps each non-empty requested language to the first matching column index, compared
		/// case-insensitively, or to -1 when this list has no such column. Repeated names keep
		/// their first mapping, so `Dump` can look up every name it writes.
		/// </summary>
		private Dictionary<string, int> BuildLanguages2IndexTable(IEnumerable<string> languages2Dump)
		{
			Debug.Assert(languages2Dump != null);
			Dictionary<string, int> languages2index = new Dictionary<string, int>(StringComparer.OrdinalIgnoreCase);
			
			foreach(string stLanguage in languages2Dump)
			{
				if(!stLanguage.Equals(string.Empty) && !languages2index.ContainsKey(stLanguage))
				{
					bool bTaken = false;
					for (int index = 0; index < _languages.Count; index++)
					{
						if (((string)_languages[index]).Equals(stLanguage, StringComparison.OrdinalIgnoreCase))
						{
							bTaken = true;
							languages2index.Add(stLanguage, index);
							break;
						}
					}		
					if(!bTaken)
						languages2index.Add(stLanguage, -1);
				}
			}

			return languages2index;
		}

		/// <summary>
		/// Exports the own languages once each, in column order, with header and language-name
		/// checks.
		/// </summary>
		public void Dump(TextWriter textwriter)
		{
			List<string> languagesToDump = new List<string>() ;
			foreach(string stLanguage in _languages)
				if(!languagesToDump.Contains(stLanguage))
					languagesToDump.Add(stLanguage);

			Dump(textwriter, languagesToDump, false, false, _cSeparator, true);
		}

		public void Dump(TextWriter textwriter, char cSeparator)
		{
			List<string> languagesToDump = new List<string>() ;
			foreach(string stLanguage in _languages)
				if(!languagesToDump.Contains(stLanguage))
					languagesToDump.Add(stLanguage);

			Dump(textwriter, languagesToDump, false, false, cSeparator, true);
		}

		/// <summary>
		/// Only a global text list keeps a proposed Id, and only if no row already uses it; every
		/// other case falls back to a generated numeric Id.
		/// </summary>
		public string GetUniqueIDString(string stIdProposal)
		{
			if(this is IGlobalTextListObject && !string.IsNullOrEmpty(stIdProposal))
			{
				int nPos=0;
				if(!ContainsText(stIdProposal, COLUMNINDEX_ID, out nPos))
				{
					return stIdProposal;
				}
			}
			return GetUniqueIDString();
		}

		/// <summary>
		/// A token that ends in an odd number of `$` had its following separator escaped. For
		/// example, `a$` (one) means `a$;` was an escaped separator, while `a$$` (two) is an
		/// escaped dollar followed by a real separator.
		/// </summary>
		private bool IsMaskedSeparator(string[] tokens, ref int nIndex)
		{
			string stCandidate = tokens[nIndex];
			int nEndIndex = stCandidate.Length;
			int nDollarCount = 0;
			while( nEndIndex>0 && stCandidate[nEndIndex-1] == '$')
			{
				nEndIndex--;
				nDollarCount++;
			}
			if(nDollarCount%2==1)	// odd count -> masked
				return true;	
			return false;
		}

		/// <summary>
		/// Rebuilds one cell from separator-split tokens. While the current token ends in an
		/// escaped separator, the next token is appended with the separator restored. Then `nIndex`
		/// is moved past the last consumed token and the result is unescaped. For example, tokens
		/// `1`,`a$`,`b`,`c` from index 1 join to `a$;b`, leave `nIndex` at 3 and return `a;b`.
		/// </summary>
		public string GetNextToken(string[] tokens, ref int nIndex, bool bWithSeparator, char cSeparator)
		{
			string stResult = tokens[nIndex];

			if(bWithSeparator && stResult.Length > 0)
			{
				// The check uses the token most recently appended, so a chain of escaped
				// separators keeps joining until a token ends unescaped or the tokens run out.
				while( (tokens.Length > nIndex) && IsMaskedSeparator(tokens, ref nIndex) )
				{
					if(tokens.Length <= nIndex+1)
						break;

					nIndex++;
					stResult += cSeparator.ToString();
					stResult += tokens[nIndex];
				}
			}

			nIndex++;
			return UnmaskIECString(stResult, bWithSeparator, cSeparator);
			
		}
		
		/// <summary>
		/// Replaces all rows and languages from exported text. The first line must start with `Id`
		/// or `ID`, and its third character is taken as the separator, e.g. `;` in `Id;Default;en`.
		/// Header tokens from the third onward become languages. Every later line with a non-empty
		/// Id becomes a row, with its language texts padded with empty strings to the language
		/// count. A text that does not start with the header leaves the object untouched.
		/// </summary>
		public virtual void Import(string stText, TextListFileType fileType)
		{
			if(fileType == TextListFileType.TextList || fileType == TextListFileType.GlobalTextList)
			{
				if(stText.StartsWith("Id") || stText.StartsWith("ID"))
				{
					_textList.Clear();
					_languages.Clear();
					// Splitting on each of CR and LF separately turns CRLF into an extra empty
					// line; such lines yield an empty first token and are skipped.
					string[] rows = stText.Split(new char[]{'\r', '\n'});
					char[] cSeparator = new char[]{stText[2]};

					for(int x=0; x<rows.Length; x++)
					{
						string[] stTokens = rows[x].Split(cSeparator);
						if(x==0)
						{
							if(stTokens.Length > 2)
							{
								for(int y=2; y<stTokens.Length; y++)
									_languages.Add(stTokens[y]);
							}
						}
						else if(stTokens.Length > 1 && stTokens[0].Length > 0)
						{
							ITextListRow newRow = new TextListRow();
							newRow.ID = stTokens[0];

							for (int i = 1; i < stTokens.Length; ++i) 
							{
								stTokens[i] = ExcelUtilities.UnMaskIfNecessary(stTokens[i]);
							}

							int nTokenIndex = 1;
							newRow.Default = GetNextToken(stTokens, ref nTokenIndex, true, cSeparator[0]);
							ArrayList aList = new ArrayList();
							while(nTokenIndex < stTokens.Length)
							{
								aList.Add(GetNextToken(stTokens, ref nTokenIndex, true, cSeparator[0]));
							}
							while(aList.Count<_languages.Count)
							{
								aList.Add("");
							}
							newRow.LanguageTexts = aList;
							_textList.Add(newRow);
						}
						
					}
					// Non-global lists end with a single empty row for editing; `AddEmptyRow` adds
					// it only if none of the imported rows is already empty.
					if(!(this is GlobalTextListObject))
						AddEmptyRow();
				}
			}
		}
		#endregion

		#region ICodeGenerator
		public Guid Namespace
		{
			get
			{
				return NamespaceGuid;
			}
		}

		public static Guid NamespaceGuid
		{
			get
			{ 
				return GUID_TEXTLISTNAMESPACE; 
			}
		}
		/// <summary>
		/// Read by reflection from the class's `TypeGuid` attribute.
		/// </summary>
		public static Guid TypeGuid 
		{ 
			get 
			{
				return ((PELTELOR.ElreVia.Core.Components.TypeGuidAttribute)typeof(TextListObject).GetCustomAttributes(
					typeof(PELTELOR.ElreVia.Core.Components.TypeGuidAttribute), false)[0]).Guid;
			} 
		}

		#endregion

		#region ITextListObject Members

		/// <summary>
		/// Discards the message `Replace2` returns for an invalid position.
		/// </summary>
		public void Replace(long nPosition, int nLength, string stReplacement)
		{
			Replace2(nPosition, nLength, stReplacement);
		}

		public int Count
		{
			get
			{
				return _textList.Count;
			}
		}

		/// <summary>
		/// Only the upper bound is checked here; a negative row makes the `ArrayList` indexer
		/// itself throw.
		/// </summary>
		public ITextListRow GetTextListRowAt(int nRow)
		{
			if(nRow >= _textList.Count)
				throw new ArgumentOutOfRangeException("nRow");
			return (ITextListRow)_textList[nRow];
		}

		/// <summary>
		/// Finds the first row whose Id matches exactly and returns its text for the language, with
		/// the language name compared case-insensitively. If the language is not a column, it
		/// returns the Default text; if no row has that Id, it returns an empty string. An existing
		/// but empty language text is returned as empty, not replaced by the Default.
		/// </summary>
		public string GetTextFromID(string stID, string stLanguage)
		{
			int pos = 0;
			
			if(ContainsText(stID, COLUMNINDEX_ID, out pos))
			{
				ITextListRow row = (ITextListRow)_textList[pos];
				for(int i=0; i<_languages.Count; i++)
				{
					if(string.Compare((string)_languages[i], stLanguage, StringComparison.OrdinalIgnoreCase) == 0)
						return (string)row.LanguageTexts[i];
				}
				return row.Default;
			}
			return string.Empty;
		}

		/// <summary>
		/// Same lookup as `GetTextFromID`, but the row is found by an exact match on its Default
		/// text.
		/// </summary>
		public string GetTextFromDefault(string stDefault, string stLanguage)
		{
			int pos = 0;
			
			if(ContainsText(stDefault, COLUMNINDEX_DEFAULT, out pos))
			{
				ITextListRow row = (ITextListRow)_textList[pos];
				for(int i=0; i<_languages.Count; i++)
				{
					if(string.Compare((string)_languages[i], stLanguage, StringComparison.OrdinalIgnoreCase) == 0)
						return (string)row.LanguageTexts[i];
				}
				return row.Default;
			}
			return string.Empty;
		}
		
		/// <summary>
		/// A row counts as empty when both Id and Default are null or empty; language texts are not
		/// checked.
		/// </summary>
		private bool HasEmptyRow()
		{
			for(int x=0; x<_textList.Count; x++)
			{
				TextListRow tRow = (TextListRow)_textList[x];
				if(string.IsNullOrEmpty(tRow.ID) && string.IsNullOrEmpty(tRow.Default))
					return true;
			}
			return false;
		}

		/// <summary>
		/// Keeps at most one empty row at the end of a non-global list; global text lists never get
		/// one. The new row gets one empty text per language so it stays balanced.
		/// </summary>
		public void AddEmptyRow()
		{
			if(this is GlobalTextListObject || HasEmptyRow())
				return;
			TextListRow tRow = new TextListRow();

			for(int y=0; y<_languages.Count; y++)
			{
				tRow.LanguageTexts.Add("");
			}
			_textList.Add(tRow);

			StoreTextListObjectReference(tRow);
		}

		public void RemoveRow(int nRow)
		{
			if(nRow >= _textList.Count)
				throw new ArgumentOutOfRangeException("nRow");
			_textList.RemoveAt(nRow);
		}

		/// <summary>
		/// Removes rows only; the language list stays.
		/// </summary>
		public void Clear()
		{
			_textList.Clear();
		}

		/// <summary>
		/// `nRow` may equal `Count`, which appends.
		/// </summary>
		public void InsertRow(ITextListRow row, int nRow)
		{
			if(nRow > _textList.Count)
				throw new ArgumentOutOfRangeException("nRow");
			BalanceTextListRow(row);
			_textList.Insert(nRow, row);
			StoreTextListObjectReference(row);
		}

		public void AddRow(ITextListRow row)
		{
			BalanceTextListRow(row);
			_textList.Add(row);
			StoreTextListObjectReference(row);
		}

		/// <summary>
		/// Pads with empty strings or drops texts from the end until the row has one text per
		/// language. An already balanced row returns early without its owner reference being set
		/// here; `AddRow` and `InsertRow` set it anyway.
		/// </summary>
		public void BalanceTextListRow(ITextListRow row)
		{
			if(row.Count == _languages.Count)
				return;
			if(row.Count < _languages.Count)
			{
				while(row.Count < _languages.Count)
				{
					row.LanguageTexts.Add("");
				}
			}
			else
			{
				while(row.Count > _languages.Count)
				{
					row.LanguageTexts.RemoveAt(row.Count-1);
				}
			}
			StoreTextListObjectReference(row);
		}

		/// <summary>
		/// For non-global lists, counts up from 0 to the first number not used as an Id, e.g. with
		/// Ids `0` and `1` it returns `2`. A global list starts from a random number below ten
		/// times the larger of the row count and 100, e.g. below 1500 for 150 rows, then counts up
		/// from there.
		/// </summary>
		public virtual string GetUniqueIDString()
		{
			int nTest = 0;
			
			int nPos = -1;
			if(this is PELTELOR.ElreVia.TextList.IGlobalTextListObject)
			{
				int nMax = _textList.Count;
				if(nMax < 100)
					nMax = 100;
				Random rand = new Random();
				nTest = rand.Next(0, nMax*10);
			}

            while (ContainsText(nTest.ToString(CultureInfo.CurrentCulture), COLUMNINDEX_ID, out nPos))
			{
				nTest++; 
			}
            return nTest.ToString(CultureInfo.CurrentCulture);
		}

		public bool ContainsText(string stText, int nColumnIndex, out int nPos)
		{
			return ContainsText(stText, nColumnIndex, out nPos, 0);
		}
		public bool ContainsText(string stText, int nColumnIndex, out int nPos, int nStartIndex)
		{
			return ContainsText(stText, nColumnIndex, out nPos, nStartIndex, false);
		}
		/// <summary>
		/// Returns whether a row at or after `nStartIndex` matches in the given column, with `nPos`
		/// set to the first matching row or -1. Id and Default are compared exactly. With
		/// `bIgnoreSpaces`, the Default comparison trims both strings and collapses runs of spaces
		/// (not tabs), so `  a   b ` matches `a b`. For language columns, rows with fewer texts
		/// than the column needs are skipped.
		/// </summary>
		public bool ContainsText(string stText, int nColumnIndex, out int nPos, int nStartIndex, bool bIgnoreSpaces)
		{
			bool bResult=false;
			nPos = -1;
			int x;
			for(x=nStartIndex; x<_textList.Count; x++)
			{
				TextListRow textRow = (TextListRow)_textList[x];
				if(nColumnIndex == COLUMNINDEX_ID)
				{
					if(textRow.ID.Equals(stText))
					{
						bResult = true;
						break;
					}
				}
				else if(nColumnIndex == COLUMNINDEX_DEFAULT)
				{
					if(bIgnoreSpaces)
					{
						string stTemp1 = textRow.Default.Trim();
						string stTemp2 = stText.Trim();
						while(stTemp1.Contains("  "))
							stTemp1 = stTemp1.Replace("  ", " ");
						while(stTemp2.Contains("  ")) 
							stTemp2 = stTemp2.Replace("  ", " ");
						
						if(stTemp1.Equals(stTemp2))
						{
							bResult = true;
							break;
						}
						continue;
					}
					else
					{
						if(textRow.Default.Equals(stText))
						{
							bResult = true;
							break;
						}
						continue;
					}
				}
				else
				{
					int nLang = nColumnIndex - 2;
					if(textRow.Count > nLang)
					{
						if(textRow.LanguageTexts[nLang].Equals(stText))
						{
							bResult = true;
							break;
						}
					}
				}
			}

			if(bResult)
				nPos = x;

			return bResult;
		}

		/// <summary>
		/// Refuses names already present (case-sensitive) and names equal, ignoring case, to
		/// `Default`, `Id` or their localized forms, since those would clash with the fixed columns
		/// in export and import. An accepted name is appended and every row is padded through
		/// `UpdateTextList`.
		/// </summary>
		public void AddLanguage(string stLanguage)
		{
			if(!_languages.Contains(stLanguage)
				&& string.Compare(stLanguage, "Default", StringComparison.OrdinalIgnoreCase) != 0
				&& string.Compare(stLanguage, "Id", StringComparison.OrdinalIgnoreCase) != 0
				&& string.Compare(stLanguage, Strings.ID, StringComparison.OrdinalIgnoreCase) != 0
				&& string.Compare(stLanguage, Strings.Default, StringComparison.OrdinalIgnoreCase) != 0)
			{
				int nPos = _languages.Count; 
				_languages.Add(stLanguage);
				UpdateTextList(nPos);
			}
		}

		/// <summary>
		/// Inserts at `nColumn` only when that index is within or at the end of the list; otherwise
		/// the list stays as it is.
		/// </summary>
		public void InsertLanguage(string stLanguage, int nColumn)
		{
			if(!_languages.Contains(stLanguage))
			{
				if(_languages.Count >= nColumn)
				{
					_languages.Insert(nColumn, stLanguage); 
				}
				UpdateTextList(nColumn);
			}
		}

		/// <summary>
		/// Removes the first exact match and drops the same column from every row.
		/// </summary>
		public void RemoveLanguage(string stLanguage)
		{
			if(_languages.Contains(stLanguage))
			{
				int nPos = _languages.IndexOf(stLanguage);
				_languages.RemoveAt(nPos);
				UpdateTextList(nPos);
			}
		}

		public ArrayList Languages
		{
			get
			{
				return _languages;
			}
			// Replaces the list without touching the rows; callers must rebalance rows themselves,
			// e.g. with `BalanceTextListRow`.
			set
			{
				_languages = value;
			}
		}

		/// <summary>
		/// Applies a one-column change of `_languages` at `nPos` to the rows. A shorter row gets
		/// one empty text appended (when `nPos` is at or past its end) or inserted at `nPos`; a row
		/// one longer loses the text at `nPos`; any other mismatch throws. The loop returns at the
		/// first row whose count already matches the language list.
		/// </summary>
		private void UpdateTextList(int nPos)
		{
			for(int x=0; x<_textList.Count; x++)
			{
				TextListRow row = (TextListRow)_textList[x];
				ArrayList arrayRowText = row.LanguageTexts;
				if(row.Count == _languages.Count)
					return;
				if(arrayRowText.Count <= _languages.Count - 1 && nPos >= arrayRowText.Count)
				{
					arrayRowText.Add("");
				}
				else if(arrayRowText.Count <= _languages.Count - 1 && nPos < arrayRowText.Count)
				{
					arrayRowText.Insert(nPos, "");
				}
				else if(arrayRowText.Count == _languages.Count + 1)
				{
					arrayRowText.RemoveAt(nPos);
				}
				else
				{
					throw new InvalidOperationException("The language list is unbalanced!");
				}
			}
		}

		#endregion

		#region IObject Members

		/// <summary>
		/// Fixed size reported for the object, independent of its content.
		/// </summary>
		public System.Drawing.Size Size
		{
			get
			{
				return new System.Drawing.Size(1280, 1024);
			}
		}

		#endregion

		#region IArchivable Members

		/// <summary>
		/// Restores the state the editor and code generator expect: an empty editing row where
		/// allowed, and each row trimmed or padded to the language count. It also sets each row's
		/// back reference to this list, and gives any method guid that is still empty a new value.
		/// </summary>
		public override void AfterDeserialize()
		{
			base.AfterDeserialize();
			AddEmptyRow();
			for(int  nRow = 0; nRow < _textList.Count; nRow++)
			{
				ITextListRow textRow = (ITextListRow)_textList[nRow];
				if(textRow.LanguageTexts.Count != _languages.Count)
				{
					if(textRow.LanguageTexts.Count > _languages.Count)
					{
						while(textRow.LanguageTexts.Count > _languages.Count)
						{
							textRow.LanguageTexts.RemoveAt(textRow.LanguageTexts.Count-1);
						}
					}
					else
					{
						while(textRow.LanguageTexts.Count < _languages.Count)
						{
							textRow.LanguageTexts.Add(string.Empty);
						}
					}
				}
				StoreTextListObjectReference(textRow);
			}
			if(_guidInit == Guid.Empty)
				_guidInit = Guid.NewGuid();
			if(_guidReInit == Guid.Empty)
				_guidReInit = Guid.NewGuid();
			if(_guidExitX == Guid.Empty)
				_guidExitX = Guid.NewGuid();
		}
		#endregion

		#region IProjectConverterListener Members
		/// <summary>
		/// Turns the `##NEW#LINE##` placeholder into CRLF in every Id, Default and language text.
		/// </summary>
		public void NotifyConverted(IProjectConverter converter, int nProjectHandle)
		{
			for(int  nRow = 0; nRow < _textList.Count; nRow++)
			{
				ITextListRow textRow = (ITextListRow)_textList[nRow];
				textRow.ID = textRow.ID.Replace("##NEW#LINE##", "\r\n");
				textRow.Default = textRow.Default.Replace("##NEW#LINE##", "\r\n");
				for(int nColumn=0; nColumn<textRow.LanguageTexts.Count;nColumn++)
				{
					textRow.LanguageTexts[nColumn] = ((string)textRow.LanguageTexts[nColumn]).Replace("##NEW#LINE##", "\r\n");
				}
			}
		}
		#endregion

		#region ILanguageModelProvider Members

		private void CreateMethod(XmlWriter writer, Guid gdMethod, Guid gdPou, string stName, string stInterface, string stBody)
		{
			writer.WriteStartElement("method");
			writer.WriteAttributeString("id", XmlConvert.ToString(gdMethod));
			writer.WriteAttributeString("pou-id", XmlConvert.ToString(gdPou));
			writer.WriteAttributeString("name", stName);
			string disableNoAnalysis = string.Empty;
			if(CompilerVersions.GE_V35_7)
				disableNoAnalysis = "{attribute 'no-analysis'}\r\n";
			writer.WriteElementString("interface", disableNoAnalysis + MessageGuidPragma + stInterface);
			writer.WriteElementString("body", MessageGuidPragma + stBody);
			writer.WriteEndElement();
		}

		private void CreateFunctionBlock(XmlWriter writer, Guid gdfb, string stName, string stInterface, string stBody)
		{
			writer.WriteStartElement("pou");
			writer.WriteAttributeString("id", XmlConvert.ToString(gdfb));
			writer.WriteAttributeString("name", stName);
			string disableNoAnalysis = string.Empty;
			if(CompilerVersions.GE_V35_7)
				disableNoAnalysis = "{attribute 'no-analysis'}\r\n";
			writer.WriteElementString("interface", disableNoAnalysis + MessageGuidPragma + stInterface);
			writer.WriteElementString("body", MessageGuidPragma + stBody);
			writer.WriteEndElement();
		}

		/// <summary>
		/// Uses `Guid.Empty` when no meta object is set.
		/// </summary>
		protected string MessageGuidPragma
		{
			get
			{
				Guid gdObject = Guid.Empty;
				if(_metaObject != null)
					gdObject = _metaObject.ObjectGuid;
				return GetMessageGuidPragma(gdObject);
			}
		}

		/// <summary>
		/// Produces, e.g., `{messageguid 'xxxxxxxx-xxxx-xxxx-xxxx-xxxxxxxxxxxx'}` followed by a
		/// newline; the doubled braces in the format yield single braces.
		/// </summary>
		private static string GetMessageGuidPragma(Guid gdObject)
		{
			return string.Format("{{messageguid '{0}'}}\n", gdObject);
		}

		private string CreateBody(bool bRegister)
		{
			StringWriter sw = new StringWriter();
			if(CompilerVersions.GE_V35_7)
				sw.WriteLine(string.Format("{{IF NOT defined(CheckAllPoolObjects)}}"));

			if (APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 3, 0, 20))
			{
				string stTextListPath;
				string stTextListPathRelativ;
				DetermineTextListPaths(out stTextListPath, out stTextListPathRelativ);
				
				string stPoolObjectPath = "Visu__VisualManager__GVL__0";
				if (CompilerVersions.GE_V35_6)
					stPoolObjectPath = "Visu__VisualManager__GVL__3";

				sw.WriteLine("{implicit on}");
				sw.WriteLine("{{IF defined(variable:" + stPoolObjectPath + ".g_bTransferFilesToPlc)}}\r\n\t" +
					TEXTLISTFILE_VAR + " := '{1}';\r\n{{ELSE}}\r\n\t" +
					TEXTLISTFILE_VAR + " := '{2}';\r\n{{END_IF}}\r\n", stPoolObjectPath, stTextListPathRelativ, stTextListPath);
				sw.WriteLine("{implicit off}");
			}
			
			string beginCodeConversionOmit = string.Empty;
			string endCodeConversionOmit = string.Empty;
			if(CompilerVersions.GE_V35_6)
			{ 
				beginCodeConversionOmit = "{ieccodeconversion_omit_conversion_on}";
				endCodeConversionOmit = "{ieccodeconversion_omit_conversion_off}";
			}
			string stMethodName = DYNTEXT_UNREGISTER_FUNCTION;
			if (bRegister)
				stMethodName = DYNTEXT_REGISTER_FUNCTION;
			
			sw.WriteLine("{0}{1}({2});{3}", beginCodeConversionOmit, stMethodName, TEXTLISTFILE_VAR, endCodeConversionOmit);
			
			if(CompilerVersions.GE_V35_7)
				sw.WriteLine(string.Format("{{END_IF}}"));

			return sw.ToString();
		}

		/// <summary>
		/// The absolute path comes from `Utilities.GetGlobalTextListFilePath` for
		/// `&lt;name&gt;.txt`. The relative one is `visu/` plus that file name with forward
		/// slashes, e.g. `visu/Errors.txt`. Both are escaped only when `V33_1_40_ACTIVE` is set,
		/// because they end up inside IEC string literals.
		/// </summary>
		private void DetermineTextListPaths(out string stTextListPath, out string stTextListPathRelativ)
		{
			stTextListPath = string.Format("{0}.txt", _metaObject.Name);
			stTextListPath = Utilities.GetGlobalTextListFilePath(stTextListPath, /*bAbsolutePath: */true);

			stTextListPathRelativ = Path.Combine(DEFAULT_VISU_DIR, Path.GetFileName(stTextListPath)).Replace("\\", "/");
			
			if (CompilerVersions.V33_1_40_ACTIVE)
			{
				stTextListPathRelativ = MaskIecEscapeCharacters(stTextListPathRelativ);
				stTextListPath = MaskIecEscapeCharacters(stTextListPath);
			}
		}

		/// <summary>
		/// `$` is doubled before `'` is escaped, so the `$` added for a quote is not doubled again.
		/// For example, `a'b$` becomes `a$'b$$`.
		/// </summary>
		private string MaskIecEscapeCharacters(string st)
		{
			if (string.IsNullOrEmpty(st))
				return st;
			return st.Replace("$", "$$").Replace("'", "$'");
		}

		private string ObjectInterface
		{
			get
			{
				StringWriter sw = new StringWriter();
				string stTextListPath = string.Format("{0}.txt", _metaObject.Name);
				if(!OptionHelper.TextListFilesWithoutPath)
					stTextListPath = Utilities.GetGlobalTextListFilePath(stTextListPath, /*bAbsolutePath: */true);
				else
					stTextListPath = Path.Combine(DEFAULT_VISU_DIR, Path.GetFileName(stTextListPath)).Replace("\\", "/");
				if(CompilerVersions.GE_V33_0_20)
				{
					if(CompilerVersions.GE_V33_2)
						sw.WriteLine("{attribute 'hide'}\r\n");
					sw.WriteLine("FUNCTION_BLOCK {0}\r\n" +
						"VAR\r\n\t" + TEXTLISTFILE_VAR + ": STRING(255);\r\nEND_VAR\r\n", _metaObject.Name);
				}
				else
					sw.WriteLine("FUNCTION_BLOCK {0}\r\n" +
						"VAR\r\n\t" + TEXTLISTFILE_VAR + ": STRING({2}) := '{3}';\r\nEND_VAR\r\n", _metaObject.Name, TEXTLISTFILE_VAR, stTextListPath.Length+1, stTextListPath);
				return sw.ToString();
			}
		}

		private string ObjectBody
		{
			get
			{
				if(CompilerVersions.GE_V35_5)
					return "{analysis -2}";
				return ";";
			}
		}

		/// <summary>
		/// The `{1}` prefix is the precompile-check attribute from compiler 3.5.5, empty otherwise;
		/// `{0}` is the method name.
		/// </summary>
		private string InitInterface
		{
			get
			{
				return string.Format("{1}METHOD {0}: BOOL\r\nVAR_INPUT\r\n\tbInitRetains,bInCopyCode: BOOL;\r\n" +
					"END_VAR\r\n", "FB_Init", DisablePrecompileChecks);
				
			}
		}

		private string DisablePrecompileChecks
		{
			get
			{
				if(CompilerVersions.GE_V35_5)
				{
					return string.Format("{{attribute '{0}'}}\n", PELTELOR.ElreVia.Core.LanguageModel.CompileAttributes.ATTRIBUTE_NO_PRECOMPILE_CHECKS);
				}
				return string.Empty;
				
			}
		}
		private string InitBody
		{
			get
			{
				return CreateBody(true);
				
			}
		}

		private string ReInitInterface
		{
			get
			{
				return string.Format("{1}METHOD {0}: BOOL\r\n", "FB_Reinit", DisablePrecompileChecks);
			}
		}
		/// <summary>
		/// The reinit body registers the file just as `FB_Init` does.
		/// </summary>
		private string ReInitBody
		{
			get
			{
				return CreateBody(true);
			}
		}

		private string ExitInterface
		{
			get
			{
				return string.Format("{1}METHOD {0} : BOOL\r\nVAR_INPUT\r\n\tbInCopyCode: BOOL;\r\nEND_VAR\r\n", "FB_Exit", DisablePrecompileChecks);
			}
		}

		/// <summary>
		/// The exit body is the only one that unregisters the file.
		/// </summary>
		private string ExitBody
		{
			get
			{
				return CreateBody(false);
			}
		}

		/// <summary>
		/// The compiler checks are made in this order: 3.5.9 and later emit only the CRC global
		/// variable list, 3.5.7 and later return no model, and older compilers get the function
		/// block with three methods. A text-list property with `DownloadForVisu` cleared also
		/// yields no model from 3.4.3.10. The parent decides whether an application or a PLC-logic
		/// id is written, and library projects add `library-id`.
		/// </summary>
		public virtual string GetLanguageModel()
		{
			if(CompilerVersions.GE_V35_9)	// uses dummy-GVL
				return GetLanguageModel_GE_V35_9();

			if(CompilerVersions.GE_V35_7)
				return string.Empty;

			if(_metaObject == null) throw new InvalidOperationException("This object does not belong to a meta object.");
			Guid applicationGuid = Guid.Empty;
			Guid plcLogicGuid = Guid.Empty;
			Guid id = _metaObject.ObjectGuid; //GenericObject
			ITextListObjectProperty prop = _metaObject.GetProperty(GUID_TEXTLISTPROPERTY) as ITextListObjectProperty;
			if(CompilerVersions.GE_V34_3_10 && prop != null && !prop.DownloadForVisu)
			{
				//skip FB_Init and Manager methods
				return string.Empty;
			}
			if(_metaObject.ParentObjectGuid != Guid.Empty)
			{
				IMetaObject parentMetaObject = APEnvironment.ObjectMgr.GetObjectToRead(_metaObject.ProjectHandle, _metaObject.ParentObjectGuid);
				Debug.Assert(parentMetaObject != null);
				if(parentMetaObject.Object is PELTELOR.ElreVia.ApplicationObject.IApplicationObject)
					applicationGuid = parentMetaObject.ObjectGuid; //Parent ist Application
				else if(parentMetaObject.Object is PELTELOR.ElreVia.PlcLogicObject.IPlcLogicObject)
					plcLogicGuid = parentMetaObject.ObjectGuid;
			}

			StringWriter textwriter = new StringWriter();
			XmlTextWriter xmlWriter = new XmlTextWriter(textwriter);
			xmlWriter.WriteStartElement("language-model");
			if(applicationGuid != Guid.Empty)
				xmlWriter.WriteAttributeString("application-id", applicationGuid.ToString());
			if(plcLogicGuid != Guid.Empty)
				xmlWriter.WriteAttributeString("plclogic-id", plcLogicGuid.ToString());
			IProject project = APEnvironment.Engine.Projects.GetProjectByHandle(_metaObject.ProjectHandle);
			Debug.Assert(project != null);
			if(project.Library)
				xmlWriter.WriteAttributeString("library-id", project.Id);
			CreateFunctionBlock(xmlWriter, id, _metaObject.Name, ObjectInterface, ObjectBody);
			CreateMethod(xmlWriter, _guidInit, id, "FB_Init", InitInterface, InitBody);
			CreateMethod(xmlWriter, _guidReInit, id, "FB_Reinit", ReInitInterface, ReInitBody);
			CreateMethod(xmlWriter, _guidExitX, id, "FB_Exit", ExitInterface, ExitBody);
			xmlWriter.WriteEndElement();
			xmlWriter.Close();
			return textwriter.ToString();
		}

		/// <summary>
		/// Same `language-model` header as the older path, holding only the global variable list
		/// from `WriteDummyGVL`.
		/// </summary>
		string GetLanguageModel_GE_V35_9()
		{
			StringWriter textwriter = new StringWriter();
			XmlWriter xmlWriter = new XmlTextWriter(textwriter);

			Guid applicationGuid = Guid.Empty;
			Guid plcLogicGuid = Guid.Empty;
			IProject project = APEnvironment.Engine.Projects.GetProjectByHandle(_metaObject.ProjectHandle);
			if (_metaObject.ParentObjectGuid != Guid.Empty)
			{
				IMetaObject parentMetaObject = APEnvironment.ObjectMgr.GetObjectToRead(_metaObject.ProjectHandle, _metaObject.ParentObjectGuid);
				Debug.Assert(parentMetaObject != null);
				if (parentMetaObject.Object is PELTELOR.ElreVia.ApplicationObject.IApplicationObject)
					applicationGuid = parentMetaObject.ObjectGuid; //Parent ist Application
				else if (parentMetaObject.Object is PELTELOR.ElreVia.PlcLogicObject.IPlcLogicObject)
					plcLogicGuid = parentMetaObject.ObjectGuid;
			}

			xmlWriter.WriteStartElement("language-model");
			if (applicationGuid != Guid.Empty)
				xmlWriter.WriteAttributeString("application-id", applicationGuid.ToString());
			if (plcLogicGuid != Guid.Empty)
				xmlWriter.WriteAttributeString("plclogic-id", plcLogicGuid.ToString());
			Debug.Assert(project != null);
			if (project.Library)
				xmlWriter.WriteAttributeString("library-id", project.Id);

			WriteDummyGVL(xmlWriter);

			xmlWriter.WriteEndElement();
			xmlWriter.Close();
			return textwriter.ToString();
		}

		/// <summary>
		/// Hashes the UTF-8 bytes of every row's Id, Default and language texts joined without
		/// separators, and declares a variable whose name and value are that CRC. Any text change
		/// therefore changes the declaration. The interface id is name-based on the plugin guid,
		/// object guid and `__&lt;name&gt;__GVL`, so it stays the same for the same object between
		/// calls.
		/// </summary>
		public void WriteDummyGVL(XmlWriter xmlWriter)
		{
			Crc32 crc = new Crc32();
			System.Text.StringBuilder sb = new System.Text.StringBuilder();
			for (int x = 0; x < Count; x++)
			{
				//rows
				ITextListRow m_trow = GetTextListRowAt(x);
				sb.Append(m_trow.ID);
				sb.Append(m_trow.Default);
				// Each language text is appended on its own, so the language texts affect the CRC.
				foreach (object oText in m_trow.LanguageTexts)
					sb.Append(oText);
			}
			byte[] bytes = System.Text.Encoding.UTF8.GetBytes(sb.ToString());
			crc.Update(bytes);

			string declarations = string.Format("VAR_GLOBAL\ncrcDummy_{0} : LINT := {0};\nEND_VAR", crc.Value);
			string textListGlobalVarsName = string.Format("__{0}__GVL", this.MetaObject.Name);
			Guid gdCompileOrderAffectingObject = GuidHelper.CreateNameBasedGuid(Utilities.PLUGIN_GUID, this.MetaObject.ObjectGuid, textListGlobalVarsName);
			xmlWriter.WriteStartElement("global-interface");
			xmlWriter.WriteAttributeString("id", gdCompileOrderAffectingObject.ToString());
			xmlWriter.WriteAttributeString("name", textListGlobalVarsName);
			xmlWriter.WriteStartElement("interface");
			xmlWriter.WriteString(string.Format("{{attribute '{0}'}}", "prevent-fastonlinechange"));
			xmlWriter.WriteString(string.Format("{{attribute '{0}'}}", CompileAttributes.ATTRIBUTE_QUALIFIED_ONLY));
			xmlWriter.WriteString("{implicit on}");
			xmlWriter.WriteString(declarations);
			xmlWriter.WriteString("{implicit off}");
			xmlWriter.WriteEndElement();
			xmlWriter.WriteEndElement();
		}
		#endregion

		#region ICompoundObject Members

		/// <summary>
		/// A text list embeds no objects.
		/// </summary>
		public virtual IEmbeddedObject[] EmbeddedObjects
		{
			get
			{
				return new IEmbeddedObject[0];
			}
		}

		#endregion

		#region IRenameable Members
		public bool CanRename
		{
			get
			{
				return true;
			}
		}

		public void HandleRenamed()
		{
		}
		#endregion

		#region IObjectFindReplace Members

		/// <summary>
		/// Decodes the packed position and labels the cell as column name and row, e.g.
		/// `Default:3`, or the language name for columns from 2 on. Out-of-range rows give an empty
		/// string.
		/// </summary>
		public string GetPositionText(long nPosition)
		{
			long nIndex;
			short nOffset;
			PositionHelper.SplitPosition(nPosition, out nIndex, out nOffset);
			
			TextPosition tPos = new TextPosition(nIndex);
			if(tPos.Row < 0 || tPos.Row >= _textList.Count)
				return String.Empty;

			string stColumn = "Id";
			if(tPos.Column == 1)
				stColumn = "Default";
			if(tPos.Column > 1)
				stColumn = (string)_languages[tPos.Column-2];

			return string.Format("{0}:{1}", stColumn, tPos.Row);
		}

		/// <summary>
		/// Returns the whole cell text at the position; the offset, `Length` and `bWord` are not
		/// applied, and the `ref` values are left unchanged.
		/// </summary>
		public string GetContentString(ref long nPosition, ref int Length, bool bWord)
		{
			long nIndex;
			short nOffset;
			PositionHelper.SplitPosition(nPosition, out nIndex, out nOffset);
			TextPosition tPos = new TextPosition(nIndex);
			if(tPos.Row < 0 || tPos.Row >= _textList.Count)
				return String.Empty;

			TextListRow row = (TextListRow)_textList[tPos.Row];
			string stResult = row.ID;
			if(tPos.Column == 1)
				stResult = row.Default;
			if(tPos.Column > 1)
				stResult = (string)row.LanguageTexts[tPos.Column-2];
			return stResult;
		}

		#endregion

		#region IObjectRelationships Members
		public bool AcceptsChildObject(Type childObjectType)
		{
			return Relationships.AcceptsChildObject(childObjectType);
		}

		public virtual bool AcceptsParentObject(IObject parentObject)
		{
			return Relationships.AcceptsParentObject(parentObject);
		}

		public int CheckRelationships(IObject parentObject, IObject[] childObjects)
		{
			return Relationships.CheckRelationships(parentObject, childObjects, this.GetType());
		}

		#endregion

		#region IRenameable Members

		/// <summary>
		/// Refuses the exact name `GlobalTextList` (case-sensitive) and anything the language
		/// scanner does not accept as an identifier.
		/// </summary>
		public bool CheckName(string stName)
		{
			return stName != "GlobalTextList" &&  CheckIdentifier(stName);
		}

		/// <summary>
		/// Succeeds when the scanner's identifier match returns a positive value for the text.
		/// </summary>
		public static bool CheckIdentifier(string stText)
		{
			IScanner scanner = APEnvironment.LanguageModelMgr.CreateScanner(stText, true, true, true, true);
			Debug.Assert(scanner != null);
			IToken token;
			return scanner.Match(TokenType.Identifier, true, out token) > 0;
		}
		#endregion

		#region IFindReplace Members
		/// <summary>
		/// Persists the id generator's state as a string under `UniqueIdGenerator`; setting it
		/// restores the generator from that string.
		/// </summary>
		[DefaultSerialization("UniqueIdGenerator"), StorageVersion("3.3.0.0")]
		[DefaultDuplication(DuplicationMethod.Default)]
		private string UniqueIdGeneratorString
		{
			get
			{
				return _idGen.StoreToString();
			}
			set
			{
				_idGen.RestoreFromString(value);
			}
		}
		public IUniqueIdGenerator UniqueIdGenerator
		{
			get { return _idGen;}
		}

		public bool NeedsContextForLanguageModelProvision
		{
			get { return true; }
		}

		/// <summary>
		/// Rewrites one cell by removing `nLength` characters at the position's offset and
		/// inserting the replacement there. For example, `Hello` at offset 1, length 3, with `ipp`
		/// becomes `Hippo`. It returns an error message for a row out of range and null on success.
		/// Offsets or lengths outside the cell make `string.Remove` throw.
		/// </summary>
		public IMessage Replace2(long nPosition, int nLength, string stReplacement)
		{
			long nIndex;
			short nOffset;
			PositionHelper.SplitPosition(nPosition, out nIndex, out nOffset);
			TextPosition tPos = new TextPosition(nIndex);
			if(tPos.Row < 0 || tPos.Row >= _textList.Count)
				return new TextListMessage(Strings.InvalidReplacePosition, _metaObject.ProjectHandle, _metaObject.ObjectGuid, nPosition, Severity.Error);

			TextListRow row = (TextListRow)_textList[tPos.Row];
			string stBeforeReplace;
			switch(tPos.Column)
			{
				case COLUMNINDEX_ID:
					stBeforeReplace = row.ID;
					break;
				case COLUMNINDEX_DEFAULT:
					stBeforeReplace = row.Default;
					break;
				default:
					stBeforeReplace = (string)row.LanguageTexts[tPos.Column-2];
					break;
			}
	
			stBeforeReplace = stBeforeReplace.Remove((int)nOffset,nLength);
			stBeforeReplace = stBeforeReplace.Insert((int)nOffset, stReplacement);
			
			switch(tPos.Column)
			{
				case COLUMNINDEX_ID:
					row.ID = stBeforeReplace;
					break;
				case COLUMNINDEX_DEFAULT:
					row.Default = stBeforeReplace;
					break;
				default:
					row.LanguageTexts[tPos.Column-2] = stBeforeReplace;
					break;
			}

			return null;
		}

		public SearchableTextBlock[] GetSearchableTextBlocks()
		{
			return GetSearchableTextBlocks(-1, 0);
		}

		/// <summary>
		/// Position -1 means all rows; otherwise only the row encoded in the position is scanned.
		/// Rows whose language count differs from the language list are left out, as are empty
		/// cells. Each block carries the cell's position id as its second position id, with both
		/// offsets zero.
		/// </summary>
		public SearchableTextBlock[] GetSearchableTextBlocks(long nPosition, int nLength)
		{
			ArrayList aResults = new ArrayList();
			long nIndex;
			short nOffset;
			TextPosition tPosition = null;
			if(nPosition != -1)
			{
				PositionHelper.SplitPosition(nPosition, out nIndex, out nOffset);
				tPosition = new TextPosition(nIndex);
			}

			for(int nRow=0; nRow<_textList.Count; nRow++)
			{
				TextListRow row = (TextListRow)_textList[nRow];
				if(row.Count == _languages.Count)
				{
					if(tPosition == null || tPosition.Row == nRow)
					{
						TextPosition t = new TextPosition();
						t.Text = row.ID;
						t.Row = nRow;
						t.Column = 0; ;
						if(t.Text.Length > 0)
							aResults.Add(t);
						t = new TextPosition();
						t.Text = row.Default;
						t.Row = nRow;
						t.Column = 1; ;
						if(t.Text.Length > 0)
							aResults.Add(t);
						ArrayList languageTexts = row.LanguageTexts;

						for(int nColumn=0; nColumn<languageTexts.Count; nColumn++)
						{
							t = new TextPosition();
							t.Text = (string)languageTexts[nColumn];
							t.Row = nRow;
							t.Column = nColumn+2;
							if(t.Text.Length > 0)
								aResults.Add(t);
						}
					}
				}
			}

			SearchableTextBlock[] result = new SearchableTextBlock[aResults.Count];
			for(int i=0; i<aResults.Count; i++)
			{
				TextPosition textP = (TextPosition)aResults[i];
				result[i] = new SearchableTextBlock();
				result[i].Text = textP.Text;
				result[i].PositionIds = new long[] { 0, textP.PositionId};
				result[i].PositionOffsets = new int[2];
			}
			
			return result;
		}

		/// <summary>
		/// Uses the handle and guid cached by the `MetaObject` setter instead of reading them from
		/// the meta object.
		/// </summary>
		internal void RaiseTextListRowChanged(int iColumnIndex, string stColumnTitle, string stOldValue, string stNewValue)
		{
			// in order to avoid name collision of property with object, we need the GUID stored upon initialization
			TextListRowChangedEventArgs args = new TextListRowChangedEventArgs(_iProjectHandle, _gdObject, null, 
																				iColumnIndex, stColumnTitle, stOldValue, stNewValue);
			APEnvironment.TextListObjectChangeNotifier.RaiseTextListRowChanged(this, args);
		}

		/// <summary>
		/// Only rows implementing `ITextListRow2` get a back reference to their owning list; others
		/// are left as they are.
		/// </summary>
		private void StoreTextListObjectReference(ITextListRow row)
		{
			ITextListRow2 tmpRow = row as ITextListRow2;
			if(tmpRow != null)
				tmpRow.OwningTextList = this;
		}

		#endregion

		/// <summary>
		/// Hidden only when the text-list property marks the list as internal; with no such
		/// property it is visible.
		/// </summary>
		public bool IsVisible(ISignature signature)
		{
			ITextListObjectProperty3 prop = _metaObject.GetProperty(GUID_TEXTLISTPROPERTY) as ITextListObjectProperty3;
			if (prop != null && prop.Internal)
				return false;
			return true;
		}

		/// <summary>
		/// Returns the Id for a Default text. An existing row with exactly that Default is reused
		/// and `bAdded` stays false. Otherwise the Id starts as `stTextID` and gets `_1`, `_2`, …
		/// until unused; with `Msg` and `Msg_1` taken, it becomes `Msg_2`. The new row is inserted
		/// before the first row whose Default sorts after the text, ignoring case, or is appended
		/// if none does. In both cases the row is marked as used.
		/// </summary>
		public string AddText(string stText, string stTextID, out bool bAdded)
		{
			bAdded = false;
			string stResult = "";						// return value
			int pos = -1;								// postion within _textList
			TextListRow tRow = null;					// temporary row
			if (ContainsText(stText, COLUMNINDEX_DEFAULT, out pos))		// text already in list -> use this text to find ID (column 0)
			{
				// IEC-text id
				tRow = (TextListRow)this.GetTextListRowAt(pos);
				stResult = tRow.ID;
			}
			else										// new text -> calculate ID (column 0)
			{
				// determine ID
				stResult = stTextID;	// defined ID has priority
				int i = 0;
				while (ContainsText(stResult, COLUMNINDEX_ID, out pos))
				{
					i = i + 1;
					stResult = string.Format("{0}_{1}", stTextID, i);
				}
				// fill row
				tRow = new TextListRow();
				tRow.ID = stResult;
				tRow.Default = stText;
				ArrayList lsText = tRow.LanguageTexts;
				for (int iLanguage = 0; iLanguage < _languages.Count; iLanguage++)
				{
					lsText.Add(string.Empty);
				}

				bool bInserted = false;
				for (int iRow = 0; iRow < _textList.Count; iRow++)
				{
					TextListRow tr = (TextListRow)_textList[iRow];
					if (string.Compare(stText, tr.Default, StringComparison.OrdinalIgnoreCase) < 0)
					{
						_textList.Insert(iRow, tRow);
						bInserted = true;
						break;
					}
				}
				if (!bInserted)
					_textList.Add(tRow);
				bAdded = true;
			}
			tRow.Used = true;
			return stResult;
		}
	}
}
