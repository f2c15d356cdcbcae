using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Options;

namespace PELTELOR.ElreVia.TextList
{
	/// <summary>
	/// The options the text lists read: the text list file options of the visual editor (the
	/// machine's options under the visual editor's key) and the last choices of the import/export
	/// dialog (the user's options under the text list's key). A missing value gives the default.
	/// </summary>
	internal static class OptionHelper
	{
		private const string VISUAL_EDITOR_SUB_KEY = "{246001F4-279D-43AC-B241-948EB31120E1}";
		private const string SUB_KEY = "{2BEF0454-1BD3-412a-AC2C-AF0F31DBC40F}";

		private const string
			TEXT_LIST_FILES_WITHOUT_PATH = "TextListFilesWithoutPath",
			GLOBAL_TEXT_LIST_FILE_PATH = "GlobalTextListFilePath",
			LAST_IMPORT_EXPORT_TYPE = "LastTextListImportExportType",
			LAST_IMPORT_FILE_NAME = "LastTextListImportFileName",
			LAST_EXPORT_FILE_NAME = "LastTextListExportFileName";

		public static bool TextListFilesWithoutPath
		{
			get { return VisualEditorKey.HasValue(TEXT_LIST_FILES_WITHOUT_PATH, typeof(bool)) && (bool)VisualEditorKey[TEXT_LIST_FILES_WITHOUT_PATH]; }
		}

		public static string GlobalTextListFilePath
		{
			get
			{
				if (VisualEditorKey.HasValue(GLOBAL_TEXT_LIST_FILE_PATH, typeof(string)))
					return (string)VisualEditorKey[GLOBAL_TEXT_LIST_FILE_PATH];
				return string.Empty;
			}
		}

		public static uint LastTextListImportExportType
		{
			get { return UserKey.HasValue(LAST_IMPORT_EXPORT_TYPE, typeof(uint)) ? (uint)UserKey[LAST_IMPORT_EXPORT_TYPE] : 0u; }
			set { UserKey[LAST_IMPORT_EXPORT_TYPE] = value; }
		}

		public static string LastTextListImportFileName
		{
			get { return UserKey.HasValue(LAST_IMPORT_FILE_NAME, typeof(string)) ? (string)UserKey[LAST_IMPORT_FILE_NAME] : string.Empty; }
			set { UserKey[LAST_IMPORT_FILE_NAME] = value; }
		}

		public static string LastTextListExportFileName
		{
			get { return UserKey.HasValue(LAST_EXPORT_FILE_NAME, typeof(string)) ? (string)UserKey[LAST_EXPORT_FILE_NAME] : string.Empty; }
			set { UserKey[LAST_EXPORT_FILE_NAME] = value; }
		}

		private static IOptionKey VisualEditorKey
		{
			get { return SystemInstances.OptionStorage.GetRootKey(OptionRoot.Machine).CreateSubKey(VISUAL_EDITOR_SUB_KEY); }
		}

		private static IOptionKey UserKey
		{
			get { return SystemInstances.OptionStorage.GetRootKey(OptionRoot.User).CreateSubKey(SUB_KEY); }
		}
	}
}
