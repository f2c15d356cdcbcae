using PELTELOR.ElreVia.Core.Options;

namespace PELTELOR.ElreVia.CFCEditor
{
	/// <summary>
	/// The user's online display options, read from the sub key that the online editors share.
	/// </summary>
	internal static class OnlineOptionsHelper
	{
		private static readonly string DISPLAY_MODE = "DisplayMode";
		private static readonly string SUB_KEY = "{EFD5A0D8-B437-41b2-87B6-1D745A74AD55}";

		public const int DISPLAYMODE_DECIMAL = 1;

		/// <summary>
		/// 0 binary, 1 decimal, 2 hexadecimal; unset reads as decimal.
		/// </summary>
		public static int DisplayMode
		{
			get
			{
				IOptionKey key = APEnvironment.OptionStorage.GetRootKey(OptionRoot.PluginUser).CreateSubKey(SUB_KEY);
				if (key.HasValue(DISPLAY_MODE, typeof(int)))
					return (int)key[DISPLAY_MODE];
				return DISPLAYMODE_DECIMAL;
			}
		}
	}
}
