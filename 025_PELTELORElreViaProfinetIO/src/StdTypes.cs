/*
 * Prefixes the BaseTypes names with std: to form standard-library type names, and formats sized
 * array and string type names from them.
 */
using System;

namespace PELTELOR.ElreVia.ProfinetIO
{
    /// <summary>
    /// standard library type definitions
    /// </summary>
    abstract class StdTypes
    {
        private static readonly string PREFIX_STD = "std:";

        /// <summary>
        /// These rely on PREFIX_STD already holding its value, which holds because static field
        /// initialisers run in textual order and it is declared above.
        /// </summary>
        public static readonly string Bool = PREFIX_STD + BaseTypes.Bool;
        public static readonly string Byte = PREFIX_STD + BaseTypes.Byte;
        public static readonly string Word = PREFIX_STD + BaseTypes.Word;
        public static readonly string SInt = PREFIX_STD + BaseTypes.SInt;
        public static readonly string USInt = PREFIX_STD + BaseTypes.USInt;
        public static readonly string Int = PREFIX_STD + BaseTypes.Int;
        public static readonly string UInt = PREFIX_STD + BaseTypes.UInt;
        public static readonly string DInt = PREFIX_STD + BaseTypes.DInt;
        public static readonly string UDInt = PREFIX_STD + BaseTypes.UDInt;
        public static readonly string LInt = PREFIX_STD + BaseTypes.LInt;
        public static readonly string ULInt = PREFIX_STD + BaseTypes.ULInt;
        public static readonly string DWord = PREFIX_STD + BaseTypes.DWord;
        public static readonly string String = PREFIX_STD + BaseTypes.String;
        public static readonly string Array = PREFIX_STD + BaseTypes.Array;

        /// <summary>
        /// Formats a zero-based array whose upper bound is nLength - 1, e.g. ("BYTE", 4) gives
        /// "std:ARRAY[0..3] OF BYTE". nLength 0 passes the check and gives "[0..-1]". The element
        /// type is inserted as given, without adding std:.
        /// </summary>
        public static string BuildArrayType(string stBaseType, int nLength)
        {
            if (nLength < 0)
                throw new ArgumentOutOfRangeException("nLength", nLength, "Length has to be >= 0");
            return string.Format("{0}[0..{1}] OF {2}", Array, nLength - 1, stBaseType);
        }

        public static string BuildStringType(int nLength)
        {
            // Negative lengths throw ArgumentOutOfRangeException in both builders, before any
            // formatting.
            if (nLength < 0)
                throw new ArgumentOutOfRangeException("nLength", nLength, "Length has to be >= 0");
            // The declared size is the length, e.g. 10 gives "std:STRING(10)".
            return string.Format("{0}({1})", String, nLength);
        }

    }
}
