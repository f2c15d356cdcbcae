namespace PELTELOR.ElreVia.Trace.Configuration.Common
{
    /// <summary>
    /// The trace configuration utilities work in microseconds; the configuration dialogs show a
    /// time axis in milliseconds unless the record counts in microseconds.
    /// </summary>
    internal static class TraceConfigurationUtilitiesWrapper
    {
        internal static string TimeToStr(double dTimeInMillis, double dTickDist)
        {
            return APEnvironment.TraceConfigurationUtilities.TimeToStr(dTimeInMillis * 1000, dTickDist);
        }

        internal static bool ParseDuration(string stDuration, bool bMicroSeconds, out double dDurationInMillisOrMicros)
        {
            double dDuration;
            bool bRes = APEnvironment.TraceConfigurationUtilities.ParseDuration(stDuration, bMicroSeconds, out dDuration);
            dDurationInMillisOrMicros = bMicroSeconds ? dDuration : dDuration / 1000;
            return bRes;
        }
    }
}
