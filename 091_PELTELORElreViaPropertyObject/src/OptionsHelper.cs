using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Options;

namespace PELTELOR.ElreVia.PropertyObject {
	/// <summary>
	/// Remembers the implementation language chosen in the property wizard. The accessors are
	/// methods, so the choice is kept with the method language and falls back to the POU language.
	/// </summary>
	internal abstract class OptionsHelper {
		private static readonly string LANGUAGE = "Language";
		private static readonly string SUB_KEY_METHOD = "{18056FEF-E91C-42a2-B529-161882EA752E}";
		private static readonly string SUB_KEY_POU = "{91F4EF55-61BF-4caf-982C-521337499789}";

		public static string Language {
			get {
				if (GetKey(SUB_KEY_METHOD).HasValue(LANGUAGE, typeof(string)))
					return (string)GetKey(SUB_KEY_METHOD)[LANGUAGE];
				if (GetKey(SUB_KEY_POU).HasValue(LANGUAGE, typeof(string)))
					return (string)GetKey(SUB_KEY_POU)[LANGUAGE];
				return string.Empty;
			}
			set {
				GetKey(SUB_KEY_METHOD)[LANGUAGE] = value;
			}
		}

		private static IOptionKey GetKey(string stSubKey) {
			return APEnvironment.OptionStorage.GetRootKey(OptionRoot.Environment).CreateSubKey(stSubKey);
		}
	}
}
