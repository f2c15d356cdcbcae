/*
 * Converts between the milliseconds used by callers and the microseconds handled by the shared
 * trace configuration utilities, both when formatting a time and when parsing duration text.
 */
namespace PELTELOR.ElreVia.VisualElem.Trace.Common
{
    internal static class TraceConfigurationUtilitiesWrapper
    {
        internal static string TimeToStr(double dTimeInMillis, double dTickDist)
        {
            double dTimeInMicros = dTimeInMillis *= 1000; // ms to us
            return APEnvironment.TraceConfigurationUtilities.TimeToStr(dTimeInMicros, dTickDist);
        }

        internal static bool ParseDuration(string stDuration, bool bMicroSeconds, out double dDurationInMillisOrMicros)
        {
            double dDuration = 0;
            bool bRes = APEnvironment.TraceConfigurationUtilities.ParseDuration(stDuration, bMicroSeconds, out dDuration);

            // The success flag passes through unchanged. When microseconds were not requested, the
            // parsed value is divided by 1000, so 2500 becomes 2.5.
            if (bMicroSeconds)
            {
                dDurationInMillisOrMicros = dDuration;
            }
            else
            {
                dDurationInMillisOrMicros = dDuration /= 1000; // us to ms
            }

            return bRes;
        }
    }
}
