using PELTELOR.ElreVia.Core.Options;

namespace PELTELOR.ElreVia.SFCEditor
{
	/// <summary>
	/// The options of the SFC editor in the user's option storage.
	/// </summary>
	internal abstract class OptionsHelper
	{
		internal static readonly string SUB_KEY = "{47FD687F-C8B1-4B5E-9C26-743B793060BE}";
		static readonly string SHOW_EMBEDDED_OBJECTS = "ShowEmbeddedObjects";

		/// <summary>Whether the objects embedded in steps and transitions are shown; not by default.</summary>
		public static bool ShowEmbeddedObjects
		{
			get
			{
				return OptionKey.HasValue(SHOW_EMBEDDED_OBJECTS, typeof(bool)) && (bool)OptionKey[SHOW_EMBEDDED_OBJECTS];
			}
			set
			{
				OptionKey[SHOW_EMBEDDED_OBJECTS] = value;
			}
		}

		static IOptionKey OptionKey
		{
			get
			{
				return APEnvironment.OptionStorage.GetRootKey(OptionRoot.User).CreateSubKey(SUB_KEY);
			}
		}
	}
}
