using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Documents;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.ProjectArchive;
using PELTELOR.ElreVia.Core.Options;
using System.Windows.Forms;

namespace PELTELOR.ElreVia.PackageManagement
{
	/// <summary>
	/// Class to access options of the package design tool
	/// </summary>
	internal static class OptionsHelper
	{
		private static readonly string STRINGTABLE_COLUMN_WIDTH = "StringTableColumnWidth";
		private static readonly string FILETABLE_COLUMN_WIDTH = "FileTableColumnWidth";
		private static readonly string SUB_KEY = "{CFED3841-621F-4502-AF1D-955E50C7D536}";

		public static IOptionKey OptionKey
		{
			get
			{
				// Each access builds the key anew through CreateSubKey under the LocalMachine
				// root.
				return APEnvironment.OptionStorage.GetRootKey(OptionRoot.LocalMachine).CreateSubKey(SUB_KEY);
			}
		}

		/// <summary>
		/// width of the file table columns in pixel
		/// </summary>
		public static int FileTableColumnWidth
		{
			get 
			{
				// Returns 0 when no value exists or it is not stored as an int, so 0 means no
				// saved width.
				if (OptionKey.HasValue(FILETABLE_COLUMN_WIDTH, typeof(int)))
					return (int)OptionKey[FILETABLE_COLUMN_WIDTH];
				return 0;
			}
			set
            {
                // The width is stored unchecked; a 0 written here reads back the same as no saved
                // width.
                OptionKey[FILETABLE_COLUMN_WIDTH] = value;
            }
		}

		/// <summary>
		/// string table column width in pixel
		/// </summary>
		public static int StringTableColumnWidth
		{
			get 
			{
				if (OptionKey.HasValue(STRINGTABLE_COLUMN_WIDTH, typeof(int)))
					return (int)OptionKey[STRINGTABLE_COLUMN_WIDTH];
				return 0;
			}
			set
            {
                OptionKey[STRINGTABLE_COLUMN_WIDTH] = value;
            }
		}
	}
}
