// Stand-in for the platform (declared from what its callers use).
using System;
using System.Collections;

namespace PELTELOR.ElreVia.Core
{
    /// <summary>
    /// Each method of this stub throws NotImplementedException; the platform's helper returns a
    /// result instead.
    /// </summary>
    public class FontArrayListHelper
    {
        public static ArrayList CreateArrayListFont(object newFontConfiguration)
        {
            throw new NotImplementedException();
        }

        public static bool IsArrayListFontConfiguration(ArrayList explictFontConfiguration)
        {
            throw new NotImplementedException();
        }

        public static object CreateFontDescription(ArrayList explictFontConfiguration)
        {
            throw new NotImplementedException();
        }
    }
}
