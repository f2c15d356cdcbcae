/*
 * Character-class tests for scanning: ASCII letters, decimal and hexadecimal digits, blanks and
 * operator characters.
 */
using System;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.Core.Messages;

namespace PELTELOR.ElreVia.Composer
{
    internal static class ScanH
    {
        public static bool IsAlpha(char c)
        {
            // Only ASCII letters count; accented and other Unicode letters return false.
            return 'A' <= c && c <= 'Z'
                || 'a' <= c && c <= 'z';
        }
        public static bool IsDigit(char c)
        {
            return '0' <= c && c <= '9';
        }
        public static bool IsHexDigit(char c)
        {
            // Upper-casing first lets 'a' to 'f' match the same range as 'A' to 'F', and digits
            // are unchanged by it.
            char cUpper = char.ToUpperInvariant(c);
            return IsDigit(cUpper)
                || 'A' <= cUpper && cUpper <= 'F';
        }
        public static bool IsWhitespace(char c)
        {
            // Only space and tab count; line breaks do not.
            return c == ' '
                || c == '\t';
        }

        public static bool IsOpChar(char c)
        {
            // Operator characters are listed one by one; any other character, such as '_', '#',
            // ';' or a quote, returns false.
            switch(c) {
            case '!':
            case '%':
            case '(':
            case ')':
            case '*':
            case '+':
            case ',':
            case '-':
            case '.':
            case '/':
            case ':':
            case '<':
            case '=':
            case '>':
            case '?':
            case '@':
            case '[':
            case '\\':
            case ']':
            case '^':
            case '{':
            case '|':
            case '}':
            case '~':
            case '°': // degree sign
                return true;
            default:
                return false;
            }
        }
    }
}
