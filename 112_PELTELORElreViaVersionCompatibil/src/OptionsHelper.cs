using PELTELOR.ElreVia.Core.Options;

namespace PELTELOR.ElreVia.VersionCompatibilityManager
{
	/// <summary>
	/// The user's options of the version compatibility manager, under SUB_KEY of the user root.
	/// </summary>
	internal abstract class OptionsHelper
	{
		private static readonly string CHECK_FOR_ALL_UPDATES_ON_LOAD = "CheckForAllUpdatesOnLoad";
		internal static readonly string SUB_KEY = "{6F1A0C4E-5D59-4C83-9B2A-7E0D3F4B2C61}";

		/// <summary>Whether opening a project looks for newer versions of what it uses; off until set.</summary>
		public static bool CheckForAllUpdatesOnLoad
		{
			get
			{
				if (OptionKey.HasValue(CHECK_FOR_ALL_UPDATES_ON_LOAD, typeof(bool)))
					return (bool)OptionKey[CHECK_FOR_ALL_UPDATES_ON_LOAD];
				return false;
			}
			set
			{
				OptionKey[CHECK_FOR_ALL_UPDATES_ON_LOAD] = value;
			}
		}

		private static IOptionKey OptionKey
		{
			get { return APEnvironment.OptionStorage.GetRootKey(OptionRoot.User).CreateSubKey(SUB_KEY); }
		}
	}
}
