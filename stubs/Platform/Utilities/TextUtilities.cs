// Stand-in for the platform (declared from what its callers use).
using System;

namespace PELTELOR.ElreVia.Utilities
{
    public class TextUtilities
    {
        /// <summary>The number of white space characters that begin the line.</summary>
        public static int GetLeadingWhitespace(string line)
        {
            return line.Length - line.TrimStart().Length;
        }

        /// <summary>The number of white space characters that end the line behind its leading ones.</summary>
        public static int GetTrailingWhitespace(string line)
        {
            return line.TrimStart().Length - line.Trim().Length;
        }

        /// <summary>As FindWordStart, with the characters of stWordChars counted as word characters too.</summary>
        public static int FindWordStart(string lineText, int nColumn, string stWordChars)
        {
            int i = nColumn;
            while (i > 0 && IsWordChar(lineText[i - 1], stWordChars))
                i--;
            return i;
        }

        /// <summary>As FindWordEnd, with the characters of stWordChars counted as word characters too.</summary>
        public static int FindWordEnd(string lineText, int nColumn, string stWordChars)
        {
            int i = nColumn;
            while (i < lineText.Length && IsWordChar(lineText[i], stWordChars))
                i++;
            return i;
        }

        static bool IsWordChar(char c, string stWordChars)
        {
            return IsWordChar(c) || (stWordChars != null && stWordChars.IndexOf(c) >= 0);
        }
        /// <summary>The offset behind the word characters (letters, digits, '_') from the position on.</summary>
        public static int FindWordEnd(string stLine, int nTextPosition)
        {
            int i = nTextPosition;
            while (i < stLine.Length && IsWordChar(stLine[i]))
                i++;
            return i;
        }

        /// <summary>The offset of the first of the word characters that directly precede the position.</summary>
        public static int FindWordStart(string stLine, int nTextPosition)
        {
            int i = nTextPosition;
            while (i > 0 && IsWordChar(stLine[i - 1]))
                i--;
            return i;
        }

        static bool IsWordChar(char c)
        {
            return char.IsLetterOrDigit(c) || c == '_';
        }

        public static string SpacesToTabs(string spaces, int indentSize)
        {
            throw new NotImplementedException();
        }
    }
}
