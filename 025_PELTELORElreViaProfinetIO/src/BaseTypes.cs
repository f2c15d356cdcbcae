/*
 * Holds the bare type names, with no std: prefix. StdTypes builds its prefixed names from them,
 * and Types uses Byte directly as an array element name.
 */
using System;

namespace PELTELOR.ElreVia.ProfinetIO
{
    /// <summary>
    /// Non standard library base types definitions
    /// </summary>
    abstract class BaseTypes
    {
        public static readonly string Bool = "BOOL";
        public static readonly string Byte = "BYTE";
        public static readonly string Word = "WORD";
        public static readonly string SInt = "SINT";
        public static readonly string USInt = "USINT";
        public static readonly string Int = "INT";
        public static readonly string UInt = "UINT";
        public static readonly string DInt = "DINT";
        public static readonly string UDInt = "UDINT";
        public static readonly string LInt= "LINT";
        public static readonly string ULInt = "ULINT";
        public static readonly string DWord = "DWORD";
        public static readonly string String = "STRING";
        /// <summary>
        /// ARRAY is only a keyword. StdTypes.BuildArrayType combines its prefixed form with bounds
        /// and an element type.
        /// </summary>
        public static readonly string Array = "ARRAY";
    }
}
