using System;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.Composer
{
    static class TH
    {
        /// <summary>
        /// Returns true iff <paramref name="stInterval"/> matches <paramref name="tsInterval"/>.
        /// </summary>
        public static bool IntervalMatches (string stInterval, string stIntervalUnit,
            TimeSpan tsInterval)
        {
            TimeSpan ts;
            return ParseInterval(stInterval, stIntervalUnit, out ts)
                && ts == tsInterval;
        }

        /// <summary>
        /// Accepts only an integer literal exactly equal to the given priority.
        /// </summary>
        public static bool PriorityMatches (string stPrio, int iPrio)
        {
            int n;
            return int.TryParse(stPrio, out n) && n == iPrio;
        }

        /// <summary>
        /// Parses interval <paramref name="stInterval"/> and interval unit
        /// <paramref name="stIntervalUnit"/> and returns the corresponding time span
        /// in <paramref name="ts"/>. Time or L#TIME units are accepted as well.
        /// Returns true for success, <see cref="TimeSpan.Zero"/> for failure.
        /// </summary>
        private static bool ParseInterval (string stInterval, string stIntervalUnit,
            out TimeSpan ts)
        {
            UInt64 ulInterval = 0;
            ts = TimeSpan.Zero;

            if (UInt64.TryParse(stInterval, out ulInterval))
            {
                // Unit names are compared by exact text, so any case or spelling other than "ms"
                // or "µs" fails the numeric branch.
                if (stIntervalUnit == "ms")
                {
                    // Guards the multiplication to microseconds so that the later tick conversion
                    // cannot overflow a signed 64-bit value.
                    if (ulInterval > Int64.MaxValue / 1000)
                        return false;
                    ulInterval *= 1000;
                }
                else if (stIntervalUnit != "µs")
                    return false;
                // One microsecond is 10 ticks, so "5" with unit "ms" gives 5000 µs, which is 50000
                // ticks.
                ts = new TimeSpan((Int64)ulInterval * 10);
                return true;
            }

            // A value that is not an unsigned integer is tried as a T# or LT# literal, whatever
            // the unit.
            return ParseTimeOrLTime(stInterval, out ts);
        }

        /// <summary>
        /// Parses st according to T#... or LT#... and returns the
        /// corresponding <see cref="TimeSpan"/> in <paramref name="ts"/>.
        /// Returns true for success, <see cref="TimeSpan.Zero"/> for failure.
        /// </summary>
        private static bool ParseTimeOrLTime (string st, out TimeSpan ts)
        {
            IScanner scanner = SystemInstances.LanguageModelMgr.CreateScanner(
                st, false, false, false, false);
            IToken tok1, tok2;
            TokenType tt = scanner.GetNext(out tok1);
            ts = TimeSpan.Zero;
            if (tt != TokenType.Time && tt != TokenType.LongTime)
                return false;
            // The literal must be the whole string; any trailing token makes the parse fail.
            if (scanner.GetNext(out tok2) != TokenType.Eof)
                return false;
            bool bOverflow = false;
            ulong ulTickMult = 0;
            if (tt == TokenType.Time)
            {
                uint ulVal = 0;
                scanner.GetDuration(tok1, ref ulVal, ref bOverflow);
                // T# durations are multiplied by one million so they share a unit with LT#
                // durations before the division by 100 below.
                ulTickMult = ulVal * 1000UL * 1000UL;
            }
            else
            {
                scanner.GetLDuration(tok1, ref ulTickMult, ref bOverflow);
            }

            // Ticks are 100 ns, so dividing by 100 converts the common unit to ticks.
            ulong ulTicks = ulTickMult / 100;
            if (bOverflow || ulTicks > long.MaxValue)
                return false;
            ts = new TimeSpan((Int64)ulTicks);
            return true;
        }
    }
}
