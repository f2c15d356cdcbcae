// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.Components
{
    public class LongPathDirectory
    {
        public static void Delete(object locationUrl, bool arg1, bool arg2, bool arg3, bool arg4)
        {
            throw new System.NotImplementedException();
        }
        public static string[] GetFiles(string stPath, string ext, System.IO.SearchOption allDirectories)
        {
            throw new System.NotImplementedException();
        }

        public static object[] GetDirectories(string localPath, string arg1, System.IO.SearchOption topDirectoryOnly)
        {
            throw new System.NotImplementedException();
        }

        public static bool Exists(string localPath)
        {
            throw new System.NotImplementedException();
        }
    }
}
