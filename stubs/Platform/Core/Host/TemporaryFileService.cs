// Stand-in for the platform's temporary file service: temporary files of the engine in a folder of
// this machine's temporary folder.
using System.IO;

namespace PELTELOR.ElreVia.Core.Host
{
    public class TemporaryFileService : ITemporaryFileService
    {
        private static string Folder
        {
            get
            {
                string folder = Path.Combine(Path.GetTempPath(), "ElreVia");
                Directory.CreateDirectory(folder);
                return folder;
            }
        }

        /// <summary>The path of a temporary file with the name.</summary>
        public string GetTempFile(string stName)
        {
            return Path.Combine(Folder, stName);
        }

        /// <summary>The path of a temporary file with the name and extension.</summary>
        public string GetTempFile(string stName, string stExtension)
        {
            return Path.Combine(Folder, stName + (stExtension.StartsWith(".") ? stExtension : "." + stExtension));
        }

        /// <summary>A new temporary folder with the name.</summary>
        public string GetTempFolder(string stName)
        {
            string folder = Path.Combine(Folder, stName);
            Directory.CreateDirectory(folder);
            return folder;
        }
    }
}
