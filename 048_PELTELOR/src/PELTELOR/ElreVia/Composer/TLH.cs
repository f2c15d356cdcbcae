using System;
using System.Collections.Generic;
using System.Linq;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.TextList;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.Composer
{
	/// <summary>Calls relating to the creation of textlists</summary>
	internal static class TLH
	{
		#region Create
		/// <summary>
		/// Creates an instance of a TextList in the system. If you want to add it to a project, simply use the
		/// return value <see cref="ITextListObject"/>.AddToProject(). Otherwise, you will have to check back it on its
		/// own with <see cref="ITextListObject"/>.CheckIn.
		/// </summary>
		/// <returns>Created TextList</returns>
		public static ITextListObject2 Create() 
		{
			//create and return an uninitialized instance of the TextList object type
			return ObjHelper.CreateInstance<ITextListObject2>(GUID_TL_OBJ);
		}

		/// <summary>
		/// Creates a new textlist
		/// </summary>
		/// <param name="nProj">Handle to project</param>
		/// <param name="gdApp">Application containing the textlist</param>
		/// <param name="gdFolder">Parent of the new textlist</param>
		/// <param name="stName">Name of the new textlist</param>
		/// <param name="defaultTexts">Initial rows</param>
		/// <param name="bEditable">true, if the textlist should be editable</param>
		/// <returns></returns>
		public static Guid Create(int nProj, Guid gdApp, Guid gdFolder, string stName, IEnumerable<Pair<string, string>> defaultTexts, bool bEditable)
		{
			// The rows are appended to the detached instance before it is added to the folder, so
			// no write access or commit is needed for them.
			ITextListObject2 tl = Create();
			foreach (Pair<string, string> textPair in defaultTexts)
			{
				// Each pair is id first, default text second; an empty sequence gives a list with
				// no rows.
				AppendRowII(tl, textPair.first, textPair.second);
			}
			// An empty application guid is passed on as a flag to AddObjToFolder, so the list is
			// placed without an application context.
			return ObjHelper.AddObjToFolder(nProj, stName, gdFolder, tl, (gdApp == Guid.Empty), bEditable);
		}
		#endregion

		#region Textlist modification

		/// <summary>
		/// Appends a new row to text list. The new value for the id and default text will be
		/// written to the variable declaration section.
		/// On error, an exception will be thrown.
		/// </summary>
		/// <param name="tl">Textlist</param>
		/// <param name="stId">ID of the new row.</param>
		/// <param name="stDefault">Text of the default language in the new row (may be the same as the id).</param>
		public static void AppendRowI(ITextListObject2 tl, string stId, string stDefault) 
		{
			// Public entry point that delegates to the private implementation, so callers outside
			// this class cannot reach AppendRowII directly.
			AppendRowII(tl, stId, stDefault);
		}

		/// <summary>
		/// Appends a new row to text list. The new value for the id and default text will be
		/// written to the variable declaration section.
		/// On error, an exception will be thrown.
		/// </summary>
		/// <param name="tl">Textlist</param>
		/// <param name="stId">ID of the new row.</param>
		private static void AppendRowII(ITextListObject2 tl, string stId, string stDefault)
		{
			//create a new, empty text row of a text list
			ITextListRow2 tlr = ObjHelper.CreateInstance<ITextListRow2>(GUID_TLROW_OBJ);

			//set the ID of the new text row
			tlr.ID = stId;

			//set the default language of the new text row
			tlr.Default = stDefault;

			//special languages can be added by the user later
			tlr.LanguageTexts = new System.Collections.ArrayList();

			//because the array of rows is initialized to a size and not empty,
			//you must add an empty row before inserting the new text row to the text list. 
			//Write the new text row into the variable declaration section, then add an empty row.
			tl.AddEmptyRow();

			//insert the new text row above the last empty row.
			tl.InsertRow(tlr, tl.Count - 1);
		}

		/// <summary>
		/// If a row with the given id exists, it is removed.
		/// </summary>
		/// <param name="tl">Textlist</param>
		/// <param name="stId">Id to be removed</param>
		/// <returns>true if removed</returns>
		public static bool RemoveRowI(ITextListObject2 tl, string stId)
		{
			// Only the first match of the id is removed; the 0 passed to ContainsText is kept the
			// same as in every other lookup in this class.
			int i;
			if (tl.ContainsText(stId, 0, out i))
			{
				tl.RemoveRow(i);
				return true;
			}
			return false;
		}

		#endregion

		// --------------Positions in textlists------------------
		#region Positions

		/// <summary>
		/// Creates a position to id <paramref name="stId"/> within textlist <paramref name="mosTL"/>
		/// </summary>
		/// <param name="mosTL">Object to textlist</param>
		/// <param name="stId">Text id</param>
		/// <returns>Position if found; -1 if textlist doesn't contain id</returns>
		public static long CreatePos(IMetaObjectStub mosTL, string stId)
		{
			//fetch the textlist itself
			ITextListObject tl = OH.Resolve<ITextListObject>(mosTL);

			//First, we need to find the textlist entry to get its i_position.
			//To do this, we iterate over all textlist entries, searching it for the needed one.
			int iPositionTextId = -1;
			//go through all rows of the textlist
			for (int i = 0; iPositionTextId == -1 && i != tl.Count; ++i)
			{
				//fetch the entry at index i
				ITextListRow tlr = tl.GetTextListRowAt(i);

				//check if the id of the entry equals the one we are looking for
				if (GenH.StrEqCI(stId, tlr.ID))
				{
					//save this index as the 'result'
					iPositionTextId = i;
				}
			}


			// The cell value is always 1 here. With the row found at index 3 the upper word
			// becomes 3 << 16 | 1 = 0x30001, and CombinePosition adds 16 zero bits below it.
			int _nellLanguage = 1; //id
			// The check comes after the scan, so an id that is absent gives -1 and never builds a
			// position; callers test for exactly -1.
			if (iPositionTextId == -1) return -1; //we found nothing

			//Now, begin the construction of the position itself
			//first, set the higher 16-bit of the 32-bit word to the id of the textlist entry
			int nHigher16 = iPositionTextId << 16;

			//Next, set the least significant byte of the 16-bit word denoting the _in_text position to the
			//id of the language (or if you will, the cell - the docu isn't quite clear on that...)
			//Thus, we are left with the following:
			// _nellLanguage
			int nHigher16Lower8 = _nellLanguage;

			//combine the lower 8 bits and the higher 16 bits to form the complete
			//(and hopefully valid) i_position
			long iPosition = nHigher16 | nHigher16Lower8;

			//because we did not specify a text within that entry, the lower 16-bit are zero
			short iPositionLower16 = 0;

			//combine the constructed i_position with the 16 zero bits to get
			//the 48-bit bitmask that tells ElreVia what we exactly want to edit.
			return PositionHelper.CombinePosition(iPosition, iPositionLower16);
		}

		#endregion

		#region Convenience

		/// <summary>
		/// Appends a new row to text list. The new value for the id and default text will be
		/// written to the variable declaration section.
		/// On error, an exception will be thrown.
		/// </summary>
		/// <param name="mosTL">Reference to Textlist Object</param>
		/// <param name="stId">ID of the new row.</param>
		/// <param name="stDefault">Text of the default language in the new row (may be the same as the id).</param>
		public static void AppendRow(IMetaObjectStub mosTL, string stId, string stDefault) 
		{
			ITextListObject2 tl = OH.ResolveW<ITextListObject2>(mosTL);
			// ResolveW returns null when the list cannot be opened for writing, and that is turned
			// into an exception rather than a silent no-op.
			if (tl == null) throw new Exception("Cannot modify text list");

			// Every change happens inside the CommitWrapper scope, so it is bundled into the one
			// commit made when the wrapper is disposed.
			using (new CommitWrapper(tl))
			{
				AppendRowI(tl, stId, stDefault);
			}
		}

		/// <summary>
		/// Sets the default language of a text list entry.
		/// </summary>
		/// <param name="mosTL">Reference to Textlist Object</param>
		/// <param name="stId">Text list entry id.</param>
		/// <param name="stDefault">Default title of the entry.</param>
		public static void SetDefault(IMetaObjectStub mosTL, string stId, string stDefault) 
		{
			ITextListObject2 tl = OH.ResolveW<ITextListObject2>(mosTL);
			if (tl == null) throw new Exception("Cannot modify text list");

			using (new CommitWrapper(tl))
			{
				int iRow;
				// An unknown id throws instead of adding a row; use AppendRow to create new
				// entries.
				if (!tl.ContainsText(stId, 0, out iRow))
					throw new Exception("Id not found in textlist");
				ITextListRow tlr = tl.GetTextListRowAt(iRow);
				tlr.Default = stDefault;
			}
		}

		/// <summary>
		/// Checks if the field contains an entry corresponding to <paramref name="stId"/>.
		/// </summary>
		/// <param name="mosTL">Textlist</param>
		/// <param name="stId">Id</param>
		/// <returns></returns>
		public static bool HasId(IMetaObjectStub mosTL, string stId)
		{
			// This is read-only access, and the result is not checked for null before use.
			ITextListObject2 iTextList = OH.Resolve<ITextListObject2>(mosTL);

			int iRow;
			return iTextList.ContainsText(stId, 0, out iRow);
		}
		#endregion

		/// <summary>
		/// Finds and openes the text list <paramref name="tr"/> associated with the object <paramref name="gdObj"/>
		/// </summary>
		/// <param name="nProj">Project handle</param>
		/// <param name="gdObj">Guid of object</param>
		/// <param name="tr">Text refernce</param>
		/// <returns>true if text list found and opened successfully, otherwise false</returns>
		public static bool OpenAt(int nProj, Guid gdObj, TextRef tr)
		{
			//fetch the underlying textlist
			IMetaObjectStub tl = FindSibling(nProj, gdObj, tr.TextlistName);
			if (tl == null) return false;

			//build the text position to the given id
			long lPos = TLH.CreatePos(tl, tr.Id);
			// When the id is missing, a row whose default text equals the id is added and the
			// position is built again, so the editor always opens at an existing row.
			if (lPos == -1)
			{
				//"add the text now"
				TLH.AppendRow(tl, tr.Id, tr.Id);
				lPos = TLH.CreatePos(tl, tr.Id);
			}

			//instruct ElreVia to jump to the given text id and thus EDIT the textlist
			CmdH.EditObject(tl, lPos, 0);
			// True is returned even if the position is still -1 after the append.
			return true;
		}

		/// <summary>
		/// Finds a textlist having the same parent as the declaration <paramref name="gdDeclObj"/>. Useful for things like
		/// Enum-decl and -impl.
		/// </summary>
		/// <param name="nProj">Project handle</param>
		/// <param name="gdDeclObj">Guid of the decl part</param>
		/// <param name="stName">TEtxlist name</param>
		/// <returns></returns>
		public static IMetaObjectStub FindSibling(int nProj, Guid gdDeclObj, string stName)
		{
			// An empty guid makes FindBelowParent search the root level, which is used when the
			// declaration object has no parent.
			Guid gdApp = Guid.Empty;
			IMetaObjectStub mosDecl = OH.GetStub(nProj, gdDeclObj);
			//find object below the parent of the decl object
			if (OH.HasParent(mosDecl))
				gdApp = OH.GetParent(mosDecl).ObjectGuid;
			return FindBelowParent(nProj, gdApp, stName);
		}

		/// <summary>
		/// Returns the text referenced by <paramref name="tr"/> from the textlist next to the object <paramref name="gdObj"/>
		/// in the current UI language.
		/// </summary>
		/// <param name="nProj">Project handle</param>
		/// <param name="gdObj">Guid of object</param>
		/// <param name="tr">Text reference</param>
		/// <returns>Text, an error text if the textlist is missing, or null if the id is missing</returns>
		public static string GetDefaultText(int nProj, Guid gdObj, TextRef tr)
		{
			IMetaObjectStub tl = FindSibling(nProj, gdObj, tr.TextlistName);
			// A missing list returns a readable error text in place of the value; a missing id
			// returns null instead.
			if (tl == null) return Strings.Editor_ExtMDecl_Param_Err_TLNotFound;

			string stErrorMsg;
			return GetText(tl, tr.TextlistName, tr.Id, out stErrorMsg);
		}

		/// <summary>
		/// Returns a text from a textlist.
		/// </summary>
		/// <param name="mosTL">Reference to textlist</param>
		/// <param name="stTextlistName">Use to formulate error texts</param>
		/// <param name="stId">Id of text to retrieve</param>
		/// <param name="stErrorMsg">[out] Contains error message, if appropriate</param>
		/// <returns></returns>
		public static string GetText(IMetaObjectStub mosTL, string stTextlistName, string stId, out string stErrorMsg)
		{
			ITextListObject tl = OH.Resolve<ITextListObject>(mosTL);

			int i;
			if (!tl.ContainsText(stId, 0, out i))
			{
				stErrorMsg = String.Format(Strings.Err_Read_TextNotFound_2, stId, stTextlistName);
				return null;
			}

			//if we made it here, the id exists in the text list, so now find out
			//the currently selected UI language
			stErrorMsg = "";
			LanguageCode language = GetCurrentUILanguage();
			return GetTextFromTextList(tl, stId, language);
		}

		public static string GetTextFromTextList(ITextListObject tl, string stId, LanguageCode languageCode)
		{
			// The language lookup falls back in three steps: the full culture name, then the bare
			// language, then the default column. For example "de-AT" is looked up as "de-AT", then
			// "de", then "".
			var assignedLanguages = ListH.Create(Fun.Cast<string>(tl.Languages));
			string languageToUse = null;
			if (Fun.Exists(assignedLanguages, StrEq((languageCode.FullName))))
				languageToUse = languageCode.FullName;
			else if (Fun.Exists(assignedLanguages, StrEq((languageCode.Language))))
				languageToUse = languageCode.Language;
			else
				languageToUse = ""; // use default language
			return tl.GetTextFromID(stId, languageToUse);
		}

		private static Fun1<string, bool> StrEq(string stBase)
		{
			// Language names are compared without regard to case.
			return st => GenH.StrEqCI(stBase, st);
		}

		public static LanguageCode GetCurrentUILanguage()
		{
			var currentCultureInfo = GetCurrentCultureInfo();
			return new LanguageCode(currentCultureInfo.Name);
		}

		private static System.Globalization.CultureInfo GetCurrentCultureInfo()
		{
			var clMan = ComponentManager.Singleton;
			// The startup setting decides which culture is used: the thread UI culture when it
			// follows the OS, otherwise the one configured in the component manager.
			return clMan.SameStartupCultureAsOS ? System.Threading.Thread.CurrentThread.CurrentUICulture : clMan.SpecificStartupCulture;
		}

		/// <summary>
		/// Loads text from textlist <paramref name="stTextlistName"/> in the currently active language for the
		/// Id <paramref name="stId"/>.
		/// </summary>
		/// <param name="nProjHandle">Project handle</param>
		/// <param name="stTextlistName">Name of textlist</param>
		/// <param name="stId">Id of text</param>
		/// <param name="stErrorMsg">[out]Detailed error message. Meaningful only on failure.</param>
		/// <returns>Text or null on failure</returns>
		public static string LoadText(int nProjHandle, string stTextlistName, string stId, out string stErrorMsg)
		{
			// This is cleared first so the out parameter is assigned on every path.
			stErrorMsg = "";

			//find text list
			IMetaObjectStub tl = FindByName(nProjHandle, stTextlistName);
			if (tl == null)
			{
				stErrorMsg = String.Format(Strings.Err_Read_TextlistNotFound_1, stTextlistName);
				return null;
			}

			return GetText(tl, stTextlistName, stId, out stErrorMsg);
		}

		/// <summary>
		/// Finds a textlist by its display name w/o path.
		/// </summary>
		/// <param name="nProj">Project handle</param>
		/// <param name="stObjName">Display name w/o path</param>
		/// <returns>Reference or null if not found</returns>
		public static IMetaObjectStub FindByName(int nProj, string stObjName)
		{
			// The first list in enumeration order with a matching name, ignoring case, is
			// returned; duplicate names in other folders are never reached.
			return Fun.Find(Fun.Bind2nd<IMetaObjectStub, string, bool>(NameEq, stObjName), OH.EnumAllTS<ITextListObject>(nProj));
		}

		/// <summary>
		/// Like FindByName, but more restrictive: Object must also have the given parent
		/// </summary>
		/// <param name="nProj">Project handle</param>
		/// <param name="gdParent">Required parent of object (can be context for example)</param>
		/// <param name="stObjName">Display name w/o path</param>
		/// <returns>Reference or null if not found</returns>
		public static IMetaObjectStub FindBelowParent(int nProj, Guid gdParent, string stObjName)
		{
			// An empty parent guid means the search covers root-level objects only.
			IEnumerable<IMetaObjectStub> eEnum = (gdParent == Guid.Empty) ?
				OH.EnumRoots<ITextListObject>(nProj) : OH.EnumChildrenTS<ITextListObject>(nProj, gdParent);
			return Fun.Find(Fun.Bind2nd<IMetaObjectStub, string, bool>(NameEq, stObjName), eEnum);
		}

		private static bool NameEq(IMetaObjectStub mos, string stName)
		{
			return GenH.StrEqCI(mos.Name, stName);
		}

		private static readonly Guid GUID_TL_OBJ = new Guid("{2BEF0454-1BD3-412a-AC2C-AF0F31DBC40F}");
		private static readonly Guid GUID_TLROW_OBJ = new Guid("{53DA1BE7-AD25-47c3-B0E8-E26286DAD2E0}");

		public class LanguageCode
		{
			string m_stLanguage;
			string m_stRegionCountry;

			/// <summary>
			/// The code is split at the first '-': "en-US" gives language "en" and region "US",
			/// while "zh-Hans-CN" gives region "Hans-CN". An empty code or a leading '-' throws.
			/// </summary>
			public LanguageCode(string stCode)
			{
				if (string.IsNullOrEmpty(stCode))
					throw new ArgumentException("stCode");

				int iDelimiter = stCode.IndexOf('-');
				if (iDelimiter != -1)
				{
					m_stLanguage = stCode.Substring(0, iDelimiter);
					m_stRegionCountry = stCode.Substring(iDelimiter + 1);
				}
				else
				{
					m_stLanguage = stCode;
					m_stRegionCountry = "";
				}
				if (m_stLanguage.Length == 0)
					throw new ArgumentException("Invalid language");
			}

			public string Language
			{
				get { return m_stLanguage; }
			}

			public string CountryOrRegion
			{
				get { return m_stRegionCountry; }
			}

			public string FullName
			{
				// FullName rebuilds the original string, so "en-US" round-trips as "en-US" and
				// "en" stays "en".
				get { return m_stRegionCountry == "" ? m_stLanguage : m_stLanguage + "-" + m_stRegionCountry; }
			}

			public override string ToString()
			{
				return FullName;
			}
		} // class LanguageCode
	}
}
