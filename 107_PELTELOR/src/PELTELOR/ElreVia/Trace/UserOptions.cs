/*
 * Stores the last trace file directory and the last trace configuration directory as user-defined
 * options under a fixed subkey. The getters return an empty string when nothing is stored.
 */
using PELTELOR.ElreVia.Core;

namespace PELTELOR.ElreVia.Trace
{
	internal static class UserOptions
	{
		private static readonly string TRACE_DIRECTORY = "LastTraceDirectory";
		private static readonly string TRACE_CONFIG_DIRECTORY = "LastTraceConfigDirectory";
		private static readonly string SUB_KEY = "{6B0C73FC-7731-43e1-BDAA-9FD6A99900A5}";

		// common options -----------------------------------------

		public static string LastTraceFilePath
		{
			get
			{
				// Checking the value type guards the cast, so a value stored with any type other
				// than string also yields the empty string.
				if (OptionKey.HasValue(TRACE_DIRECTORY, typeof(string)))
				{
					return (string)OptionKey[TRACE_DIRECTORY];
				}
				return string.Empty;
			}
			set
			{
				OptionKey[TRACE_DIRECTORY] = value;
			}
		}
		public static string LastTraceConfigFilePath
		{
			get
			{
				if (OptionKey.HasValue(TRACE_CONFIG_DIRECTORY, typeof(string)))
				{
					return (string)OptionKey[TRACE_CONFIG_DIRECTORY];
				}
				return string.Empty;
			}
			set
			{
				OptionKey[TRACE_CONFIG_DIRECTORY] = value;
			}
		}

		private static Core.Options.IOptionKey OptionKey
		{
			get
			{
				// The root key and subkey are fetched again on every access; nothing is cached in
				// this class.
				return APEnvironment.OptionStorage.GetRootKey(Core.Options.OptionRoot.UserDefined).CreateSubKey(SUB_KEY);
			}
		}
	}
}
