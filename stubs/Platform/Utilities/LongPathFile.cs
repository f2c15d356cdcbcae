// Stand-in for the platform's Utilities: file helpers for paths of any length.
using System.IO;

namespace PELTELOR.ElreVia.Utilities
{
    public static class LongPathFile
    {
        public static bool Exists(string path)
        {
            return File.Exists(LongPath.ToLocalPath(path));
        }

        /// <summary>
        /// Deletes the file if there is one; a read-only file is made writable first when
        /// bRemoveReadOnly is set, and with bIgnoreErrors a file that cannot be deleted stays.
        /// </summary>
        public static void Delete(string path, bool bRemoveReadOnly, bool bIgnoreErrors)
        {
            string stPath = LongPath.ToLocalPath(path);
            try
            {
                if (!File.Exists(stPath))
                    return;
                if (bRemoveReadOnly)
                    File.SetAttributes(stPath, File.GetAttributes(stPath) & ~FileAttributes.ReadOnly);
                File.Delete(stPath);
            }
            catch (IOException)
            {
                if (!bIgnoreErrors)
                    throw;
            }
        }
        /// <summary>Opens a scratch file for reading and writing; it is deleted when closed.</summary>
        public static PELTELOR.ElreVia.Utilities.AuthFileStream OpenTempFile(string stPath, int nBufferSize)
        {
            return new PELTELOR.ElreVia.Utilities.AuthFileStream(stPath, System.IO.FileMode.Create, System.IO.FileAccess.ReadWrite, System.IO.FileShare.None, nBufferSize, System.IO.FileOptions.DeleteOnClose);
        }
    }
}
