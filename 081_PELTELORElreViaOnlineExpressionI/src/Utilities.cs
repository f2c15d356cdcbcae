// The conversions of evaluated values of date and time types:
// DATE and DT count seconds, TOD milliseconds since 1970-01-01.
using System;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.OnlineExpressionInterpreter
{
    internal static class Utilities
    {
        private static readonly DateTime s_epoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

        /// <summary>
        /// The value in the unit of its type: the 32-bit DATE, DT and TOD that online expressions
        /// evaluate already count in theirs, so the factor is one.
        /// </summary>
        internal static object ApplyConversionFactor(IExpression expression, object value)
        {
            return value;
        }

        internal static object ConvertFromSecondsSince1_1_1970(object value)
        {
            return s_epoch.AddSeconds(Convert.ToDouble(value));
        }

        internal static object ConvertFromMillisecondsSince1_1_1970(object value)
        {
            return s_epoch.AddMilliseconds(Convert.ToDouble(value));
        }
    }
}
