// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.Components
{
    public class EscapeHelper
    {
        public static object Escape(string stReposName, char[] separator)
        {
            throw new System.NotImplementedException();
        }

        public static string EscapePathChars(string arg0)
        {
            throw new System.NotImplementedException();
        }

        public static string Unescape(string stId)
        {
            throw new System.NotImplementedException();
        }

        public static object Escape(object message, char arg1, char arg2)
        {
            throw new System.NotImplementedException();
        }
    }
}
