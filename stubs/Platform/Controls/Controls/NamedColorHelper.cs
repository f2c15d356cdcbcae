// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Controls.Controls
{
    public class NamedColorHelper
    {
        public static bool IsNamedColor(object namedColor)
        {
            throw new System.NotImplementedException();
        }

        public static System.Drawing.Color GetColor(object namedColor)
        {
            throw new System.NotImplementedException();
        }

        public static object[] CreateNamedColor(System.Drawing.Color arg0, object key, object localizedKey)
        {
            throw new System.NotImplementedException();
        }

        public static string GetCanonicalName(object[] arg0)
        {
            throw new System.NotImplementedException();
        }
    }
}
