/*
 * Turns an assembly's CodeBase URI into a local file system path or folder.
 */
using System;
using System.IO;
using System.Reflection;

namespace CodeBase.Helper
{
    public static class AssemblyHelper
    {
        public static string GetFilePath(Assembly assembly)
        {
            Uri filePath = new Uri(assembly.CodeBase);
            return filePath.LocalPath;
        }

        public static string GetDirectoryName(Assembly assembly)
        {
            Uri filePath = new Uri(assembly.CodeBase);
            return Path.GetDirectoryName(filePath.LocalPath);
        }
    }
}
