// Stand-in for the platform's Utilities assembly: typed copies and the emptying of a folder.
using System;
using System.IO;

namespace PELTELOR.ElreVia.Utilities
{
    public static class CloneExtensions
    {
        /// <summary>The object's own copy (ICloneable.Clone), typed.</summary>
        public static T Clone<T>(this T source) where T : ICloneable
        {
            return (T)source.Clone();
        }

        /// <summary>Deletes every file and folder in the folder, which stays.</summary>
        public static void ClearSync(this DirectoryInfo directory)
        {
            if (!directory.Exists)
                return;
            foreach (FileInfo file in directory.GetFiles())
                file.Delete();
            foreach (DirectoryInfo subDirectory in directory.GetDirectories())
                subDirectory.Delete(true);
        }
    }
}
