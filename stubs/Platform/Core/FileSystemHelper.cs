// Stand-in for the platform's file system helpers (those its callers use).
using System.IO;

namespace PELTELOR.ElreVia.Core
{
    public class FileSystemHelper
    {
        /// <summary>Creates the folder and the folders above it that are missing.</summary>
        public static void CreateDirectoryIfNotExisting(string stPath)
        {
            Directory.CreateDirectory(stPath);
        }
    }
}
