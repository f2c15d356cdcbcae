using System;
using PELTELOR.ElreVia.Core.Options;

namespace PELTELOR.ElreVia.PackageManagement
{
	/// <summary>
	/// The options of the package manager that its user interface shares with the engine: when the
	/// user is reminded to rate the packages installed from the store (DateTime.MaxValue: never).
	/// </summary>
	public static class OptionHelper
	{
		private static readonly string REMINDER_DATE = "ReminderDate";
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
	}
}
