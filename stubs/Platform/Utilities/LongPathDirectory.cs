// Stand-in for the platform's Utilities: directory helpers for paths of any length.
using System.IO;

namespace PELTELOR.ElreVia.Utilities
{
    public static class LongPathDirectory
    {
        public static bool Exists(string path)
        {
            return Directory.Exists(LongPath.ToLocalPath(path));
        }

        public static string[] GetFiles(string path, string searchPattern, SearchOption searchOption)
        {
            return Directory.GetFiles(LongPath.ToLocalPath(path), searchPattern, searchOption);
        }

        public static string[] GetDirectories(string path, string searchPattern, SearchOption searchOption)
        {
            return Directory.GetDirectories(LongPath.ToLocalPath(path), searchPattern, searchOption);
        }

        /// <summary>
        /// Deletes the directory if there is one (with its content when bRecursive is set);
        /// read-only files in it are made writable first when bRemoveReadOnly is set.
        /// </summary>
        public static void Delete(string path, bool bRecursive, bool bRemoveReadOnly, bool arg3, bool arg4)
        {
            string stPath = LongPath.ToLocalPath(path);
            if (!Directory.Exists(stPath))
                return;
            if (bRemoveReadOnly)
            {
                foreach (string stFile in Directory.GetFiles(stPath, "*", SearchOption.AllDirectories))
                    File.SetAttributes(stFile, File.GetAttributes(stFile) & ~FileAttributes.ReadOnly);
            }
            Directory.Delete(stPath, bRecursive);
        }
    }
}
