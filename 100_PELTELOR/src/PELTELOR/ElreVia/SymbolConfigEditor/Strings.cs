/*
 * Serves the symbol configuration editor its localized texts and its pictures. Each text property
 * passes its own name as the key to GetString, which reads the text through one ResourceManager
 * built on first use. Each picture property does the same through GetImage, which decodes a new
 * Bitmap from the embedded PNG. Culture picks the language of the texts. Nothing here sets it, so
 * it stays null until a caller does.
 */
using System.Drawing;
using System.Globalization;
using System.Resources;

namespace PELTELOR.ElreVia.SymbolConfigEditor
{
	/// <summary>
	/// The texts of the symbol configuration editor, from the resource set
	/// "PELTELOR.ElreVia.SymbolConfigEditor.Strings", and its pictures, embedded as
	/// "PELTELOR.ElreVia.SymbolConfigEditor.Images.NAME.png".
	/// </summary>
	internal class Strings
	{
		private static ResourceManager s_resourceManager;

		internal static ResourceManager ResourceManager
		{
			get
			{
				// The manager is built lazily on the first read and reused afterwards. If the base
				// name matches no resource set in this assembly, a text lookup throws
				// MissingManifestResourceException.
				if (null == s_resourceManager)
					s_resourceManager = new ResourceManager("PELTELOR.ElreVia.SymbolConfigEditor.Strings", typeof(Strings).Assembly);
				return s_resourceManager;
			}
		}

		/// <summary>
		/// A null Culture makes ResourceManager use the thread's current UI culture. No property
		/// caches its text, so setting Culture changes the language of all later reads.
		/// </summary>
		internal static CultureInfo Culture { get; set; }

		internal static string GetString(string name)
		{
			// Returns null for a key that the resource set does not hold. The SFC parts' GetString
			// instead falls back to the key itself.
			return ResourceManager.GetString(name, Culture);
		}

		private static Bitmap GetImage(string name)
		{
			// The name gets the folder prefix and the .png suffix, so "Warning" reads
			// PELTELOR.ElreVia.SymbolConfigEditor.Images.Warning.png. The stream is closed as soon
			// as the Bitmap has been built from it.
			using (var stream = typeof(Strings).Assembly.GetManifestResourceStream("PELTELOR.ElreVia.SymbolConfigEditor.Images." + name + ".png"))
				return new Bitmap(stream);
		}

		/// <summary>
		/// The key is spelled out as a string equal to the property name. If the resource entry is
		/// renamed without changing this string, the property returns null.
		/// </summary>
		internal static string AttributeFilterData
		{
			get { return GetString("AttributeFilterData"); }
		}

		internal static string AttributeFilterType
		{
			get { return GetString("AttributeFilterType"); }
		}

		internal static string Column_AccessRights
		{
			get { return GetString("Column_AccessRights"); }
		}

		internal static string Column_ByAttribute
		{
			get { return GetString("Column_ByAttribute"); }
		}

		internal static string Column_Comment
		{
			get { return GetString("Column_Comment"); }
		}

		internal static string Column_MaxAccess
		{
			get { return GetString("Column_MaxAccess"); }
		}

		internal static string Column_Members
		{
			get { return GetString("Column_Members"); }
		}

		internal static string Column_Symbol
		{
			get { return GetString("Column_Symbol"); }
		}

		internal static string Column_Type
		{
			get { return GetString("Column_Type"); }
		}

		internal static string CommentAttributeConfigCaption
		{
			get { return GetString("CommentAttributeConfigCaption"); }
		}

		internal static string CommentFilterType
		{
			get { return GetString("CommentFilterType"); }
		}

		internal static string CompileContextOutdatedMessage
		{
			get { return GetString("CompileContextOutdatedMessage"); }
		}

		internal static string ErrText_AppNotOnline
		{
			get { return GetString("ErrText_AppNotOnline"); }
		}

		internal static string ErrText_AppNotUpToDate
		{
			get { return GetString("ErrText_AppNotUpToDate"); }
		}

		internal static string ErrText_Exception
		{
			get { return GetString("ErrText_Exception"); }
		}

		internal static string ErrText_SymbolConfigNoChange
		{
			get { return GetString("ErrText_SymbolConfigNoChange"); }
		}

		internal static string Err_FailedToExecute_SyncVariableAccess
		{
			get { return GetString("Err_FailedToExecute_SyncVariableAccess"); }
		}

		internal static string RefreshHintCompileContextNotUpToDate
		{
			get { return GetString("RefreshHintCompileContextNotUpToDate"); }
		}

		internal static string RefreshHintNoSignaturesFound
		{
			get { return GetString("RefreshHintNoSignaturesFound"); }
		}

		internal static string RefreshHintNotCompiled
		{
			get { return GetString("RefreshHintNotCompiled"); }
		}

		/// <summary>
		/// Texts whose names end in X0 are read like all the others. GetString applies no
		/// formatting to them.
		/// </summary>
		internal static string SignaturesNotPresentInCompileContextMessageX0
		{
			get { return GetString("SignaturesNotPresentInCompileContextMessageX0"); }
		}

		internal static string SignaturesWithOutdatedLibraryVersionsMessageX0
		{
			get { return GetString("SignaturesWithOutdatedLibraryVersionsMessageX0"); }
		}

		internal static string SymbolConfigObjectNotWriteableX0
		{
			get { return GetString("SymbolConfigObjectNotWriteableX0"); }
		}

		internal static string TypeEditorCaptionX0
		{
			get { return GetString("TypeEditorCaptionX0"); }
		}

		internal static string UnknownLayoutCalculatorX0
		{
			get { return GetString("UnknownLayoutCalculatorX0"); }
		}

		internal static string UnusedIOVariablesMappingMessage
		{
			get { return GetString("UnusedIOVariablesMappingMessage"); }
		}

		internal static string UnusedIoVariablesMessageX0
		{
			get { return GetString("UnusedIoVariablesMessageX0"); }
		}

		internal static string UnusedVariablesMessageX0
		{
			get { return GetString("UnusedVariablesMessageX0"); }
		}

		internal static string UnusedVariablesRemoveMessage
		{
			get { return GetString("UnusedVariablesRemoveMessage"); }
		}

		internal static string XsdFileDialogTitle
		{
			get { return GetString("XsdFileDialogTitle"); }
		}

		internal static string XsdFileNameFilter
		{
			get { return GetString("XsdFileNameFilter"); }
		}

		/// <summary>
		/// Each image property decodes a new Bitmap on every read. A caller that keeps one
		/// therefore holds its own instance, and repeated reads share nothing.
		/// </summary>
		internal static Bitmap Attribute
		{
			get { return GetImage("Attribute"); }
		}

		internal static Bitmap Build
		{
			get { return GetImage("Build"); }
		}

		/// <summary>
		/// Common.ImageForCheckState chooses among these three check box pictures. It also shows
		/// Indeterminate for a checked wildcard row.
		/// </summary>
		internal static Bitmap Checkbox_Checked
		{
			get { return GetImage("Checkbox_Checked"); }
		}

		internal static Bitmap Checkbox_Indeterminate
		{
			get { return GetImage("Checkbox_Indeterminate"); }
		}

		internal static Bitmap Checkbox_Unchecked
		{
			get { return GetImage("Checkbox_Unchecked"); }
		}

		internal static Bitmap Download
		{
			get { return GetImage("Download"); }
		}

		internal static Bitmap LibManEditorSmall
		{
			get { return GetImage("LibManEditorSmall"); }
		}

		internal static Bitmap PropertiesSmall
		{
			get { return GetImage("PropertiesSmall"); }
		}

		internal static Bitmap ShowAll
		{
			get { return GetImage("ShowAll"); }
		}

		internal static Bitmap Warning
		{
			get { return GetImage("Warning"); }
		}

		internal static Bitmap XmlComment
		{
			get { return GetImage("XmlComment"); }
		}
	}
}
