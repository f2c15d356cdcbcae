#region Using Directives
using System;
using System.Diagnostics;

using PELTELOR.ElreVia.Core.Options;
#endregion

namespace PELTELOR.ElreVia.PropertyView
{
	#region OptionsHelper
	/// <summary>
	/// Access to the persistent options of the property view.
	/// </summary>
	internal abstract class OptionsHelper
	{
		#region Constants
		private const string CUSTOM_COLORS = "CustomColors";
		private static readonly string COLUMN_WIDTHS = "ColumnWidths";

		/// <summary>
		/// Sub key under which the options are stored.
		/// </summary>
		public static readonly string SUB_KEY = "{4FE70FD1-0489-4716-BF82-20C55BE3DC64}";

		/// <summary>
		/// Suffix appended to the column widths entry.
		/// </summary>
		public static string CURRENT_SUFFIX = "";
		#endregion

		#region Properties
		/// <summary>
		/// Stored column widths, or null if none are stored.
		/// </summary>
		public static int[] ColumnWidths
		{
			get
			{
				// The entry name is the base name plus CURRENT_SUFFIX, so changing the suffix
				// switches to a separate set of stored widths. A value of another type is treated
				// as absent.
				if (OptionKey.HasValue(COLUMN_WIDTHS + CURRENT_SUFFIX, typeof(int[])))
					return (int[])OptionKey[COLUMN_WIDTHS + CURRENT_SUFFIX];
				return null;
			}
			set
			{
				// Writes under the same suffixed name the getter reads, so both must agree on the
				// suffix at call time.
				OptionKey[COLUMN_WIDTHS + CURRENT_SUFFIX] = value;
			}
		}

		private static IOptionKey OptionKey
		{
			get
			{
				// Opens the plugin root and the SUB_KEY sub key on every access; no key is cached.
				return APEnvironment.OptionStorage.GetRootKey(OptionRoot.Plugin).CreateSubKey(SUB_KEY);
			}
		}
		#endregion

		#region Color editor
		/// <summary>
		/// Returns the custom colors of the color editor identified by the given guid, or null if none are stored.
		/// </summary>
		public static int[] GetColorEditorCustomColors(Guid persistenceGuid)
		{
			IOptionKey key = GetColorEditorCustomColorsEntriesKey(persistenceGuid);
			Debug.Assert(key != null, "key != null");

			// Returns null when nothing is stored or the stored value is not an int array.
			if (key.HasValue(CUSTOM_COLORS, typeof(int[])))
				return (int[])key[CUSTOM_COLORS];
			return null;
		}

		/// <summary>
		/// Stores the custom colors of the color editor identified by the given guid.
		/// </summary>
		public static void SetColorEditorCustomColors(Guid persistenceGuid, int[] customColors)
		{
			// Null is rejected here, so storing null cannot be used to clear the entry.
			if (customColors == null)
				throw new ArgumentNullException("customColors");

			IOptionKey key = GetColorEditorCustomColorsEntriesKey(persistenceGuid);
			Debug.Assert(key != null, "key != null");

			key[CUSTOM_COLORS] = customColors;
		}

		private static IOptionKey GetColorEditorCustomColorsEntriesKey(Guid persistenceGuid)
		{
			// Each color editor gets its own sub key, named by its guid in braced format, so
			// editors with different guids keep separate custom colors.
			return OptionKey.CreateSubKey(persistenceGuid.ToString("B"));
		}
		#endregion
	}
	#endregion
}
