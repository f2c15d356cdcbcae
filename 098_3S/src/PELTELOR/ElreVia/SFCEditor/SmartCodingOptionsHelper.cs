/*
 * Reads and writes editor on/off switches as bool values under one subkey of user-root option
 * storage, fetched afresh through OptionKey on every access. With no bool value stored, each
 * switch reads as enabled except EnableCoolIntelliSense, which reads as disabled.
 */
#region Using Directives

using PELTELOR.ElreVia.Core.Options;

#endregion

namespace PELTELOR.ElreVia.SFCEditor {
	abstract class SmartCodingOptionsHelper {

		static readonly string ENABLE_AUTODECLARE = "EnableAutoDeclare";
		static readonly string ENABLE_INTELLISENSE = "EnableIntelliSense";
		static readonly string ENABLE_COOLINTELLISENSE = "EnableCoolIntelliSense";
		static readonly string ENABLE_AUTOFORMAT = "EnableAutoFormat";
		static readonly string SUB_KEY = "{24F0D403-55B9-41af-A07F-8C46BDAEEF8E}";
        static readonly string ENABLE_PRECOMCHECK = "EnablePrecomCheck";

		public static bool EnablePreCompileCheck {
			get {
				// Short-circuit: the cast runs only when HasValue reports a bool value, so an
				// unset option yields true without casting.
				return !OptionKey.HasValue(ENABLE_PRECOMCHECK, typeof(bool)) || (bool)OptionKey[ENABLE_PRECOMCHECK];
			}
			set {
				OptionKey[ENABLE_PRECOMCHECK] = value;
			}
		}

		public static bool EnableAutoDeclare {
			get {
				return !OptionKey.HasValue(ENABLE_AUTODECLARE, typeof(bool)) || (bool)OptionKey[ENABLE_AUTODECLARE];
			}
			set {
				OptionKey[ENABLE_AUTODECLARE] = value;
			}
		}

		public static bool EnableIntelliSense {
			get {
				return !OptionKey.HasValue(ENABLE_INTELLISENSE, typeof(bool)) || (bool)OptionKey[ENABLE_INTELLISENSE];
			}
			set {
				OptionKey[ENABLE_INTELLISENSE] = value;
			}
		}

		public static bool EnableCoolIntelliSense {
			get {
				// Uses && instead, so this switch stays false until true is stored.
				return OptionKey.HasValue(ENABLE_COOLINTELLISENSE, typeof(bool)) && (bool)OptionKey[ENABLE_COOLINTELLISENSE];
			}
			set {
				OptionKey[ENABLE_COOLINTELLISENSE] = value;
			}
		}

		public static bool EnableAutoFormat {
			get {
				return !OptionKey.HasValue(ENABLE_AUTOFORMAT, typeof(bool)) || (bool)OptionKey[ENABLE_AUTOFORMAT];
			}
			set {
				OptionKey[ENABLE_AUTOFORMAT] = value;
			}
		}

		static IOptionKey OptionKey {
			get {
				// Not cached: CreateSubKey on the user root runs for every getter and setter call.
				return APEnvironment.OptionStorage.GetRootKey(OptionRoot.User).CreateSubKey(SUB_KEY);
			}
		}
	}
}
