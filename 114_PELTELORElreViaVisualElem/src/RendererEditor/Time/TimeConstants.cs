/*
 * Shared unit factors and unit suffix strings for parsing and formatting time spans. Larger units
 * are built from the smaller ones, so every derived value is in milliseconds. A month is fixed at
 * 30 days and a year at 365 days, so the calendar units are approximations of a true calendar.
 */
namespace PELTELOR.ElreVia.VisualElem.RendererEditor.Time
{
	sealed class TimeConstants
	{
		internal const long MICROSECONDS_PER_MILLISECOND = 1000;
		internal const long MILLISECONDS_PER_SECOND = 1000;
		internal const long SECONDS_PER_MINUTE = 60;
		internal const long MINUTES_PER_HOUR = 60;
		internal const long HOURS_PER_DAY = 24;
		internal const long DAYS_PER_WEEK = 7;
		internal const long DAYS_PER_MONTH = 30;
		internal const long DAYS_PER_YEAR = 365;
		/// <summary>
		/// The derived values are 60,000 per minute, 3,600,000 per hour and 86,400,000 per day.
		/// </summary>
		internal const long MILLISECONDS_PER_MINUTE = (MILLISECONDS_PER_SECOND * SECONDS_PER_MINUTE);
		internal const long MILLISECONDS_PER_HOUR = (MILLISECONDS_PER_MINUTE * MINUTES_PER_HOUR);
		internal const long MILLISECONDS_PER_DAY = (MILLISECONDS_PER_HOUR * HOURS_PER_DAY);
		/// <summary>
		/// The values are 604,800,000 per week, 2,592,000,000 per month and 31,536,000,000 per
		/// year. The year value needs long because it exceeds the range of int.
		/// </summary>
		internal const long MILLISECONDS_PER_WEEK = (MILLISECONDS_PER_DAY * DAYS_PER_WEEK);
		internal const long MILLISECONDS_PER_MONTH = (MILLISECONDS_PER_DAY * DAYS_PER_MONTH);
		internal const long MILLISECONDS_PER_YEAR = (MILLISECONDS_PER_DAY * DAYS_PER_YEAR);
		/// <summary>
		/// This is an ASCII spelling of the microsecond suffix. TimePart accepts it as input, but
		/// the formatter always writes UNIT_MICROSECOND.
		/// </summary>
		internal const string UNIT_US = "us";
		internal const string UNIT_MICROSECOND = "µs";
		internal const string UNIT_MILLISECOND = "ms";
		internal const string UNIT_SECOND = "s";
		/// <summary>
		/// Minute is lower-case "m" and month is upper-case "M". Parsing relies on case-sensitive
		/// matching to tell them apart.
		/// </summary>
		internal const string UNIT_MINUTE = "m";
		internal const string UNIT_HOUR = "h";
		internal const string UNIT_DAY = "d";
		internal const string UNIT_WEEK = "w";
		internal const string UNIT_MONTH = "M";
		internal const string UNIT_YEAR = "y";
	}
}
