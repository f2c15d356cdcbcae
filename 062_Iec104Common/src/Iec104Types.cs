/*
 * Numbers the fifteen IEC 104 object kinds from 0 to 14 and exposes them all as one read-only
 * list. Iec104AddressMapRange uses that list as its grouping, and the type verifier pairs these
 * numbers with PLC variable type names.
 */
using System.Collections.Generic;

namespace Iec104.Common
{
    public static class Iec104Types
    {
        /// <summary>
        /// The values run from 0 to 14 without gaps. A new kind needs a value that no existing
        /// constant uses.
        /// </summary>
        public const int SinglePointInformation = 0;
        public const int DoublePointInformation = 1;
        public const int StepPositionInformation = 2;
        public const int MeasuredValueNormalized = 3;
        public const int MeasuredValueScaled = 4;
        public const int MeasuredValueFloat = 5;
        public const int IntegratedTotals = 6;
        public const int SingleCommand = 7;
        public const int DoubleCommand = 8;
        public const int RegulatingStepCommand = 9;
        public const int SettingPointCommandNormalized = 10;
        public const int SettingPointCommandScaled = 11;
        public const int SettingPointCommandFloat = 12;
        public const int BitStringInformation = 13;
        public const int BitStringCommand = 14;

        /// <summary>
        /// Built once when the class is first used. Exposing it as IReadOnlyList keeps callers from
        /// writing to it through this property.
        /// </summary>
        public static IReadOnlyList<int> AllTypes { get; } = CreateAllTypes();

        /// <summary>
        /// Lists each constant once, in numeric order. A new constant must also be added here, or
        /// it will be missing from AllTypes.
        /// </summary>
        private static int[] CreateAllTypes()
        {
            return new int[]
            {
                SinglePointInformation,
                DoublePointInformation,
                StepPositionInformation,
                MeasuredValueNormalized,
                MeasuredValueScaled,
                MeasuredValueFloat,
                IntegratedTotals,
                SingleCommand,
                DoubleCommand,
                RegulatingStepCommand,
                SettingPointCommandNormalized,
                SettingPointCommandScaled,
                SettingPointCommandFloat,
                BitStringInformation,
                BitStringCommand
            };
        }
    }
}
