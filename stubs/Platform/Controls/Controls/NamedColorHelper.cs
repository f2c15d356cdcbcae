// Stand-in for the platform (declared from what its callers use).
using System;
using System.Drawing;

namespace PELTELOR.ElreVia.Controls.Controls
{
    public class NamedColorHelper
    {
        public static bool IsNamedColor(object namedColor)
        {
            throw new NotImplementedException();
        }

        public static Color GetColor(object namedColor)
        {
            throw new NotImplementedException();
        }

        public static object[] CreateNamedColor(Color arg0, object key, object localizedKey)
        {
            throw new NotImplementedException();
        }

        public static string GetCanonicalName(object[] arg0)
        {
            throw new NotImplementedException();
        }
    }
}
