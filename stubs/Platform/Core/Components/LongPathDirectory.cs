// Stand-in for the platform (declared from what its callers use).
using System;
using System.IO;

namespace PELTELOR.ElreVia.Core.Components
{
    public class LongPathDirectory
    {
        public static void Delete(object locationUrl, bool arg1, bool arg2, bool arg3, bool arg4)
        {
            throw new NotImplementedException();
        }
        public static string[] GetFiles(string stPath, string ext, SearchOption allDirectories)
        {
            throw new NotImplementedException();
        }

        public static object[] GetDirectories(string localPath, string arg1, SearchOption topDirectoryOnly)
        {
            throw new NotImplementedException();
        }

        public static bool Exists(string localPath)
        {
            throw new NotImplementedException();
        }
    }
}
