/*
 * Stores four access-rights choices under an AccessRights sub key, below OptionsHelper.SUB_KEY in
 * the plugin option root. Every access opens the key chain again, and nothing is cached. GetValue
 * returns the given default when no value of exactly the requested type is stored under the name.
 */
using System;
using PELTELOR.ElreVia.Core.Options;
using PELTELOR.ElreVia.PropertyView;

namespace PELTELOR.ElreVia.Utilities
{
	/// <summary>
	/// The project options of the access rights for visualizations in POU libraries: which user
	/// management they use, kept under the property view's option key.
	/// </summary>
	internal static class OptionsHelperAccessRights
	{
		private static readonly string SUB_KEY = "AccessRights";

		public static POULibUserMgmtUsage POULibUserMgmtUsage
		{
			// The enum is stored as int and read back as int, so the type check in GetValue
			// matches; None is the default.
			get { return (POULibUserMgmtUsage)GetValue("POULibUserMgmtUsage", (int)POULibUserMgmtUsage.None); }
			set { OptionKey["POULibUserMgmtUsage"] = (int)value; }
		}

		public static Guid POULibUserMgmtManagerGuid
		{
			get { return GetValue("POULibUserMgmtManagerGuid", Guid.Empty); }
			set { OptionKey["POULibUserMgmtManagerGuid"] = value; }
		}

		public static string POULibUserMgmtUsageSpecify
		{
			get { return GetValue("POULibUserMgmtUsageSpecify", string.Empty); }
			set { OptionKey["POULibUserMgmtUsageSpecify"] = value; }
		}

		public static bool UseGroupHierarchy
		{
			get { return GetValue("UseGroupHierarchy", false); }
			set { OptionKey["UseGroupHierarchy"] = value; }
		}

		private static T GetValue<T>(string stName, T defaultValue)
		{
			IOptionKey key = OptionKey;
			if (key.HasValue(stName, typeof(T)))
				return (T)key[stName];
			return defaultValue;
		}

		private static IOptionKey OptionKey
		{
			// The chain goes plugin root, then the shared sub key, then AccessRights.
			get { return APEnvironment.OptionStorage.GetRootKey(OptionRoot.Plugin).CreateSubKey(OptionsHelper.SUB_KEY).CreateSubKey(SUB_KEY); }
		}
	}
}
