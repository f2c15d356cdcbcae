/*
 * Stores dialog state for the device generation UI in the option storage: a per-project path to
 * the last wildcard options file, and per-user window bounds and splitter positions. Each property
 * goes through UserOptions or UserProjectOptions. These look up the current-user or
 * current-project root of SystemInstances.OptionStorage and call CreateSubKey with a fixed GUID
 * name on every access. Rectangles are stored as strings through the Rectangle TypeConverter, and
 * split positions as ints. A getter returns null when its value is absent or was stored with
 * another type.
 */
using PELTELOR.ElreVia.Core.Options;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core;

namespace PELTELOR.ElreVia.Composer
{
	public static class DevGenOptions
	{
		static readonly string SUB_KEY_USER = "{7E250689-D974-46E8-858D-CABE6A90D88D}";
		static readonly string SUB_KEY_PROJECT = "{7D6EAA1C-4853-4B55-ADBF-F2B0076A8C4A}";

		static readonly string FILE_WILDCARD_OPTIONS = "LastSelectedWildcardOptionsFile";
		static readonly string BOUNDS_WILDCARD = "BoundsWildcard";
		static readonly string BOUNDS_DEVICE_PROPERTIES = "BoundsDeviceProperties";
		static readonly string SPLIT_WILDCARD = "SplitWildcard";
		static readonly string SPLIT_DEVICE_PROPERTIES = "SplitDeviceProperties";


		/// <summary>
		/// Shared converter that turns a Rectangle into its string form for storage and parses it
		/// back in the bound getters.
		/// </summary>
		static readonly System.ComponentModel.TypeConverter RECT_CONVERTER = System.ComponentModel.TypeDescriptor.GetConverter(typeof(System.Drawing.Rectangle));

		public static string LastSelectedWildcardOptionsFile
		{
			get
			{
				if (! UserProjectOptions.HasValue(FILE_WILDCARD_OPTIONS, typeof(string)))
				{
					// The default path is written back on the first read, so later reads and the
					// save dialog get the same value.
					UserProjectOptions[FILE_WILDCARD_OPTIONS] = ComponentManager.Singleton.RootFolder + "\\defaultWildcard.xml";
				}
				return (string)UserProjectOptions[FILE_WILDCARD_OPTIONS];
			}
			set
			{
				UserProjectOptions[FILE_WILDCARD_OPTIONS] = value;
			}
		}

		public static System.Drawing.Rectangle? LastWildcardBounds
		{
			get
			{
				// The value is checked as a string because the setter stores the converter's text,
				// not the Rectangle itself.
				if (UserOptions.HasValue(BOUNDS_WILDCARD, typeof(string)))
				{
					return (System.Drawing.Rectangle)RECT_CONVERTER.ConvertFromString((string)UserOptions[BOUNDS_WILDCARD]);
				}
				return null;
			}
			set
			{
				UserOptions[BOUNDS_WILDCARD] = RECT_CONVERTER.ConvertToString(value);
			}
		}

		public static System.Drawing.Rectangle? LastDevicePropertyBounds
		{
			get
			{
				if (UserOptions.HasValue(BOUNDS_DEVICE_PROPERTIES, typeof(string)))
				{
					return (System.Drawing.Rectangle)RECT_CONVERTER.ConvertFromString((string)UserOptions[BOUNDS_DEVICE_PROPERTIES]);
				}
				return null;
			}
			set
			{
				UserOptions[BOUNDS_DEVICE_PROPERTIES] = RECT_CONVERTER.ConvertToString(value);
			}
		}

		public static int? LastWildcardSplit
		{
			get
			{
				// Only an int entry counts, so a value stored under this name with any other type
				// reads as null.
				if (UserOptions.HasValue(SPLIT_WILDCARD, typeof(int)))
				{
					return (int)UserOptions[SPLIT_WILDCARD];
				}
				return null;
			}
			set
			{
				UserOptions[SPLIT_WILDCARD] = value;
			}
		}

		public static int? LastDevicePropertySplit
		{
			get
			{
				if (UserOptions.HasValue(SPLIT_DEVICE_PROPERTIES, typeof(int)))
				{
					return (int)UserOptions[SPLIT_DEVICE_PROPERTIES];
				}
				return null;
			}
			set
			{
				UserOptions[SPLIT_DEVICE_PROPERTIES] = value;
			}
		}

		public static IOptionKey UserOptions
		{
			get
			{
				IOptionStorage s = SystemInstances.OptionStorage;
				return s.GetRootKey(OptionRoot.CurrentUser).CreateSubKey(SUB_KEY_USER);
			}
		}

		public static IOptionKey UserProjectOptions
		{
			get
			{
				IOptionStorage s = SystemInstances.OptionStorage;
				return s.GetRootKey(OptionRoot.CurrentProject).CreateSubKey(SUB_KEY_PROJECT);
			}
		}
	}
}
