// Stand-in for the platform (declared from what its callers use).
using System;

namespace PELTELOR.ElreVia.Utilities
{
    public class TextUtilities
    {
        public static int GetLeadingWhitespace(string line)
        {
            throw new NotImplementedException();
        }

        public static int GetTrailingWhitespace(string line)
        {
            throw new NotImplementedException();
        }

        public static int FindWordStart(string lineText, int nColumn, string empty)
        {
            throw new NotImplementedException();
        }

        public static int FindWordEnd(string lineText, int arg1, string empty)
        {
            throw new NotImplementedException();
        }
        public static int FindWordEnd(string stLine, int nTextPosition)
        {
            throw new NotImplementedException();
        }

        public static int FindWordStart(string stLine, int nTextPosition)
        {
            throw new NotImplementedException();
        }

        public static string SpacesToTabs(string spaces, int indentSize)
        {
            throw new NotImplementedException();
        }
    }
}
