// Stand-in for the platform's Utilities: path helpers for paths of any length. A path may also be
// given as a file url (file:///...), which stands for its local path. The callers write paths for
// Windows: a backslash separates folders on this machine too.
using System;
using System.IO;

namespace PELTELOR.ElreVia.Utilities
{
    public static class LongPath
    {
        public static string Combine(string path1, string path2)
        {
            return Path.Combine(Local(path1), Local(path2));
        }

        public static string GetDirectoryName(string path)
        {
            return Path.GetDirectoryName(Local(path));
        }

        public static string GetFileName(string path)
        {
            return Path.GetFileName(Local(path));
        }

        static string Local(string path)
        {
            return path == null ? null : path.Replace('\\', Path.DirectorySeparatorChar);
        }

        /// <summary>The local path of a file url; any other path with its backslashes as separators.</summary>
        internal static string ToLocalPath(string path)
        {
            Uri uri;
            if (path != null && path.StartsWith("file:", StringComparison.OrdinalIgnoreCase) && Uri.TryCreate(path, UriKind.Absolute, out uri))
                return uri.LocalPath;
            return Local(path);
        }
    }
}
