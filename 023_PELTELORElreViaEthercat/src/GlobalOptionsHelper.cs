using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Options;

namespace PELTELOR.ElreVia.Ethercat
{
	/// <summary>
	/// The global online display mode (binary, decimal or hexadecimal) under its per-user option sub
	/// key, and the IEC converter that writes values in it.
	/// </summary>
	internal static class GlobalOptionsHelper
	{
		internal static readonly string SUB_KEY = "{EFD5A0D8-B437-41b2-87B6-1D745A74AD55}";
		internal static readonly string DISPLAY_MODE = "DisplayMode";

		const int DISPLAYMODE_BINARY = 0;
		const int DISPLAYMODE_HEXADECIMAL = 2;

		/// <summary>An unset or unknown display mode gives the decimal converter.</summary>
		internal static IConverterToIEC GetCurrentConverterToIEC()
		{
			DisplayMode mode = DisplayMode.Decimal;
			IOptionKey key = APEnvironment.OptionStorage.GetRootKey(OptionRoot.PluginUser).CreateSubKey(SUB_KEY);
			if (key.HasValue(DISPLAY_MODE, typeof(int)))
			{
				int iMode = (int)key[DISPLAY_MODE];
				if (iMode == DISPLAYMODE_BINARY)
					mode = DisplayMode.Binary;
				else if (iMode == DISPLAYMODE_HEXADECIMAL)
					mode = DisplayMode.Hexadecimal;
			}
			return APEnvironment.LanguageModelMgr.GetConverterToIEC(true, true, mode);
		}
	}
}
