// Stand-in for the platform (declared from what its callers use).
using System;
using System.Drawing;

namespace PELTELOR.ElreVia.Controls.Controls
{
    public class NamedColorHelper
    {
        /// <summary>A named colour is held as { colour, name, ... }.</summary>
        public static bool IsNamedColor(object namedColor)
        {
            object[] entry = namedColor as object[];
            return entry != null && entry.Length >= 2 && entry[0] is Color && !string.IsNullOrEmpty(entry[1] as string);
        }

        public static Color GetColor(object namedColor)
        {
            return (Color)((object[])namedColor)[0];
        }

        public static object[] CreateNamedColor(Color color, object key, object localizedKey)
        {
            throw new NotImplementedException();
        }

        public static string GetCanonicalName(object[] namedColor)
        {
            throw new NotImplementedException();
        }
    }
}
