// Stand-in for the platform (declared from what its callers use).
using System;

namespace PELTELOR.ElreVia.Core.Components
{
    /// <summary>
    /// Every method here throws NotImplementedException, unlike the platform's helper.
    /// </summary>
    public class EscapeHelper
    {
        public static object Escape(string stReposName, char[] separator)
        {
            throw new NotImplementedException();
        }

        public static string EscapePathChars(string arg0)
        {
            throw new NotImplementedException();
        }

        public static string Unescape(string stId)
        {
            throw new NotImplementedException();
        }

        public static object Escape(object message, char arg1, char arg2)
        {
            throw new NotImplementedException();
        }
    }
}
