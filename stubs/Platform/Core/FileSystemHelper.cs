// Stand-in for the platform (declared from what its callers use).
using System;

namespace PELTELOR.ElreVia.Core
{
    public class FileSystemHelper
    {
        public static void CreateDirectoryIfNotExisting(string stUnzipPath)
        {
            throw new NotImplementedException();
        }
    }
}
