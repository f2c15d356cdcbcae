using System;
using PELTELOR.ElreVia.Core.Options;

namespace PELTELOR.ElreVia.PackageManagement
{
	/// <summary>
	/// The options of the package manager that its user interface shares with the engine: when the
	/// user is reminded to rate the packages installed from the store (DateTime.MaxValue: never),
	/// whether the reminder is suppressed, and the user's store account (login name and password),
	/// when the user saved one.
	/// </summary>
	public static class OptionHelper
	{
		private static readonly string REMINDER_DATE = "ReminderDate";
		private static readonly string SUPPRESS_RATING_REMINDER = "SuppressRatingReminder";
		private static readonly string STORE_LOGINNAME = "StoreLoginname";
		private static readonly string STORE_PASSWORD = "StorePassword";
		private static readonly string SUB_KEY = "{CFED3841-621F-4502-AF1D-955E50C7D536}";

		private static IOptionKey OptionKey
		{
			get { return APEnvironment.OptionStorage.GetRootKey(OptionRoot.User).CreateSubKey(SUB_KEY); }
		}

		public static DateTime ReminderDate
		{
			get
			{
				if (OptionKey.HasValue(REMINDER_DATE, typeof(DateTime)))
					return (DateTime)OptionKey[REMINDER_DATE];
				return DateTime.MaxValue;
			}
			set { OptionKey[REMINDER_DATE] = value; }
		}

		public static bool SuppressRatingReminder
		{
			get { return OptionKey.HasValue(SUPPRESS_RATING_REMINDER, typeof(bool)) && (bool)OptionKey[SUPPRESS_RATING_REMINDER]; }
			set { OptionKey[SUPPRESS_RATING_REMINDER] = value; }
		}

		public static bool HasAccountOptions()
		{
			return OptionKey.HasValue(STORE_LOGINNAME, typeof(string)) && OptionKey.HasValue(STORE_PASSWORD, typeof(string));
		}

		public static string StoreLoginname
		{
			get { return OptionKey.HasValue(STORE_LOGINNAME, typeof(string)) ? (string)OptionKey[STORE_LOGINNAME] : null; }
			set { OptionKey[STORE_LOGINNAME] = value; }
		}

		public static string StorePassword
		{
			get { return OptionKey.HasValue(STORE_PASSWORD, typeof(string)) ? (string)OptionKey[STORE_PASSWORD] : null; }
			set { OptionKey[STORE_PASSWORD] = value; }
		}
	}
}
