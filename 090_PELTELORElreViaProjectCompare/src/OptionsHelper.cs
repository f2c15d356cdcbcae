/*
 * Reads and writes the project compare's remembered user choices as named values under one sub key
 * of the user option root. Every property opens that key again on each access, and nothing is
 * cached. A getter falls back to its default when no value of the expected type is stored: false
 * for most flags, true for ProjectOnDisk and empty for FileLocation.
 */
using System;
using PELTELOR.ElreVia.Core.Options;

namespace PELTELOR.ElreVia.ProjectCompare
{
	/// <summary>
	/// The project compare's choices of the user (the compare dialog's last source and flags, the
	/// diff view's oppose changes button), kept in the user's options.
	/// </summary>
	internal static class OptionsHelper
	{
		internal static readonly string SUB_KEY = "{2ACA1CFD-C5B0-420f-904E-96EE3754D8F4}";

		private static readonly string
			OPPOSE_CHANGES = "OpposeChanges",
			PROJECT_ON_DISK = "ProjectOnDisk",
			FILE_LOCATION = "FileLocation",
			IGNORE_WHITESPACE = "IgnoreWhitespace",
			IGNORE_COMMENTS = "IgnoreComments",
			IGNORE_PROPERTIES = "IgnoreProperties";

		private static IOptionKey OptionKey
		{
			// CreateSubKey is used on every access, reads included, so the same sub key is reached
			// whether or not a value was ever written.
			get { return APEnvironment.OptionStorage.GetRootKey(OptionRoot.User).CreateSubKey(SUB_KEY); }
		}

		private static bool GetBool(string stName, bool bDefault)
		{
			IOptionKey key = OptionKey;
			// The type is checked along with the name, so a value stored under this name with
			// another type also yields the default.
			return key.HasValue(stName, typeof(bool)) ? (bool)key[stName] : bDefault;
		}

		internal static bool OpposeChanges
		{
			get { return GetBool(OPPOSE_CHANGES, false); }
			set { OptionKey[OPPOSE_CHANGES] = value; }
		}

		internal static bool ProjectOnDisk
		{
			get { return GetBool(PROJECT_ON_DISK, true); }
			set { OptionKey[PROJECT_ON_DISK] = value; }
		}

		internal static string FileLocation
		{
			get
			{
				IOptionKey key = OptionKey;
				return key.HasValue(FILE_LOCATION, typeof(string)) ? (string)key[FILE_LOCATION] : string.Empty;
			}
			set { OptionKey[FILE_LOCATION] = value; }
		}

		internal static bool IgnoreWhitespace
		{
			get { return GetBool(IGNORE_WHITESPACE, false); }
			set { OptionKey[IGNORE_WHITESPACE] = value; }
		}

		internal static bool IgnoreComments
		{
			get { return GetBool(IGNORE_COMMENTS, false); }
			set { OptionKey[IGNORE_COMMENTS] = value; }
		}

		internal static bool IgnoreProperties
		{
			get { return GetBool(IGNORE_PROPERTIES, false); }
			set { OptionKey[IGNORE_PROPERTIES] = value; }
		}
	}
}
