// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public class FontArrayListHelper
    {
        public static System.Collections.ArrayList CreateArrayListFont(object newFontConfiguration)
        {
            throw new System.NotImplementedException();
        }

        public static bool IsArrayListFontConfiguration(System.Collections.ArrayList explictFontConfiguration)
        {
            throw new System.NotImplementedException();
        }

        public static object CreateFontDescription(System.Collections.ArrayList explictFontConfiguration)
        {
            throw new System.NotImplementedException();
        }
    }
}
