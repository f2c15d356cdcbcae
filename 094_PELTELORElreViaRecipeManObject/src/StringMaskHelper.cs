/*
 * Escapes and unescapes recipe value text with "$" sequences so that a value fits on one line of a
 * textual recipe file. MaskString first doubles existing "$" signs. It then replaces form feed,
 * tab and both quote characters with "$P", "$T", "$\"" and "$'", while a matching pair of outer
 * quotes is kept as it is. UnmaskString reverses these mappings.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Diagnostics;

namespace PELTELOR.ElreVia.RecipeManObject
{
  internal static class StringMaskHelper
  {
    private static Dictionary<string, string> s_dictMaskedStrings;
    private const string MaskingChar = "$";

    static StringMaskHelper()
    {
      s_dictMaskedStrings = new Dictionary<string,string>();
      s_dictMaskedStrings.Add("\f", "P");
      s_dictMaskedStrings.Add("\t", "T");

      s_dictMaskedStrings.Add("\"", "\"");
      s_dictMaskedStrings.Add("'", "'");
    }

    public static string MaskString(string st, bool bMaskLineBreaksToo)
    {
      if (string.IsNullOrEmpty(st))
        return st;
      char chOuterQuote = '\0';
      if ((st.StartsWith("'") && st.EndsWith("'")) || (st.StartsWith("\"") && st.EndsWith("\"")))
      {
        chOuterQuote = st[0];
        st = st.Substring(1, st.Length - 2);
      }
      // The doubling must run before the replacements below; otherwise the "$" signs they insert
      // would be doubled as well.
      SafeReplaceMaskChars(ref st, bMaskLineBreaksToo);
      foreach (KeyValuePair<string, string> kvp in s_dictMaskedStrings)
      {
        st = st.Replace(kvp.Key, MaskingChar + kvp.Value);
      }
      if (chOuterQuote != '\0')
        st = chOuterQuote + st + chOuterQuote;
      return st;
    }

    private static void SafeReplaceMaskChars(ref string st, bool bMaskLineBreaksToo)
    {
      Debug.Assert(st != null);
      StringBuilder sb = new StringBuilder(st.Length);
      int firstIndexNotAppended = -1;
      while (true)
      {
        int maskCharIndex = st.IndexOf(MaskingChar, firstIndexNotAppended + 1);
        if (maskCharIndex >= 0)
        {
          sb.Append(st.Substring(firstIndexNotAppended + 1, maskCharIndex - firstIndexNotAppended - 1));
          // Each "$" is doubled unless it is followed by n, N, r or R while line breaks are not
          // being masked. For example, "a$b$n" becomes "a$$b$n".
          if ((maskCharIndex == st.Length - 1) || bMaskLineBreaksToo || (st[maskCharIndex + 1] != 'n' && st[maskCharIndex + 1] != 'N'
            && st[maskCharIndex + 1] != 'r' && st[maskCharIndex + 1] != 'R'))
            sb.Append(MaskingChar).Append(MaskingChar);
          else
            sb.Append(MaskingChar    );
        }
        else
        {
          sb.Append(st.Substring(firstIndexNotAppended + 1));
          break;
        }
        firstIndexNotAppended = maskCharIndex;
      }
      st = sb.ToString();
    }

    public static string UnmaskString(string st)
    {
      if (string.IsNullOrEmpty(st))
        return st;
      StringBuilder sb = new StringBuilder(st.Length);
      for (int i = 0; i < st.Length; i++)
      {
        // "$$" yields "$", and "$P", "$T", "$\"" and "$'" yield their characters. Any other "$x"
        // and a trailing "$" are copied unchanged, so "a$$b$Tc" becomes "a$b", a tab, then "c".
        if (st[i] == MaskingChar[0] && i + 1 < st.Length)
        {
          string stNext = st.Substring(i + 1, 1);
          string stUnmasked = stNext == MaskingChar ? MaskingChar : null;
          foreach (KeyValuePair<string, string> kvp in s_dictMaskedStrings)
            if (kvp.Value == stNext)
              stUnmasked = kvp.Key;
          if (stUnmasked != null)
          {
            sb.Append(stUnmasked);
            i++;
            continue;
          }
        }
        sb.Append(st[i]);
      }
      return sb.ToString();
    }

  } // class StringMaskHelper
} // namespace
