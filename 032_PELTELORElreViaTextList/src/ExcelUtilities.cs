/*
 * Removes spreadsheet-style quote masking. A value longer than two characters that starts and ends
 * with a double quote loses those outer quotes, and each doubled quote inside it becomes a single
 * quote.
 */
using System;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.TextList
{
    static class ExcelUtilities
    {
        public static bool IsMasked(string st)
        {
            // Requires length greater than two, so an empty quoted value (just two quotes) counts
            // as unmasked and is returned unchanged.
            return (st != null) && (st.Length > 2) && st.StartsWith("\"") && st.EndsWith("\"");
        }

        public static string UnMask(string st)
        {
            System.Diagnostics.Debug.Assert(st != null);
            st = st.Remove(0, 1);
            st = st.Remove(st.Length - 1, 1);
            // Example: "a""b" (wrapped in outer quotes) becomes a"b.
            st = st.Replace("\"\"", "\"");

            return st;
        }

        public static string UnMaskIfNecessary(string st)
        {
            if (string.IsNullOrEmpty(st))
            {
                return st;
            }

            if (!IsMasked(st))
            {
                return st;
            }

            return UnMask(st);
        }
    }
}
