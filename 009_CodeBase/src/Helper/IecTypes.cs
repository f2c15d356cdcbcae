/*
 * Holds IEC 61131-3 data type names as upper-case string constants, so callers compare type text
 * against one spelling; the double-underscore entries are kept verbatim, and StringRegex describes
 * sized STRING declarations.
 */
namespace CodeBase.Helper
{
    using System;
    using System.Diagnostics.CodeAnalysis;

    public static class IecTypes
    {
        public const string Sint = "SINT";

        public const string Int = "INT";

        public const string Dint = "DINT";

        public const string Lint = "LINT";

        public const string Usint = "USINT";

        public const string Uint = "UINT";

        public const string Udint = "UDINT";

        public const string Ulint = "ULINT";

        public const string Real = "REAL";

        public const string Lreal = "LREAL";

        public const string Byte = "BYTE";

        public const string Word = "WORD";

        public const string Dword = "DWORD";

        public const string Lword = "LWORD";

        public const string String = "STRING";

        /// <summary>
        /// As a regular C# string, the doubled backslashes yield the pattern STRING\(\d{1,}\),
        /// which matches STRING(80) but not bare STRING; it has no anchors, so it also matches
        /// inside WSTRING(10).
        /// </summary>
        public const string StringRegex = "STRING\\(\\d{1,}\\)";
        
        public const string Bool = "BOOL";

        public const string Time = "TIME";

        public const string TimeOfDay = "TIME_OF_DAY";
        
        public const string Date = "DATE";

        public const string DateAndTime = "DATE_AND_TIME";

        public const string Bit = "BIT";

        public const string Ltime = "LTIME";

        public const string Wstring = "WSTRING";

        public const string Uxint = "__UXINT";

        public const string Xword = "__XWORD";

        public const string Pointer = "POINTER";

        /// <summary>
        /// Unlike the other constants, this value is a dotted, qualified name rather than a bare
        /// type keyword.
        /// </summary>
        [SuppressMessage("Microsoft.Naming", "CA1707:IdentifiersShouldNotContainUnderscores", Justification = "Identifier name is correct")]
        [SuppressMessage("Microsoft.StyleCop.CSharp.NamingRules", "SA1310:FieldNamesMustNotContainUnderscore", Justification = "TODO: Fix and remove this when possible.")]
        public const string TyIec61850_at_Int32 = "IEC61850ServerXtorm.TYIEC61850_AT_INT32";
    }
}
