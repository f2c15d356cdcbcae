using System.Windows.Forms;

namespace PELTELOR.ElreVia.Trace
{
	/// <summary>
	/// Shared constants for trace defaults and limits.
	/// </summary>
	internal static class Cnst
	{
		// values used for defaults and constraints
		public const int DEFAULT_REFRESH_RATE_MILLIS = 500;

		public const int MAX_BUFFER_SIZE_PER_SIGNAL = 2000000;
		public const int MINIMUM_TIME_PERIOD_PER_SIGNAL_MICROS = 2000000;
	}
}
