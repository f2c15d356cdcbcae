// Stand-in for the platform (declared from what its callers use).
using System;
using System.Globalization;
using System.IO;

namespace PELTELOR.ElreVia.Core.Views
{
    public class DirectoryOperation
    {
        public static string LocalizedFilesPath { get; set; }

        public static void DeleteFileSync(string targetFile)
        {
            throw new NotImplementedException();
        }

        public static string CreateLocalizedFilesDirectory(string id)
        {
            throw new NotImplementedException();
        }

        public static string CopyLocalizedFile(object key, string id, string value)
        {
            throw new NotImplementedException();
        }

        public static string GetRelativePath(object baseDirectory, string id)
        {
            throw new NotImplementedException();
        }

        public static void MoveDirectory(string stOldIdDirectory, string stNewIdDirectory)
        {
            throw new NotImplementedException();
        }

        public static void DeleteUnusedLocalizedFilesDirectories(object arg0)
        {
            throw new NotImplementedException();
        }

        public static void DeleteCultureFiles(object arg0, CultureInfo culture, object localizedFilesPath)
        {
            throw new NotImplementedException();
        }

        public static void CopyAll(DirectoryInfo directory, DirectoryInfo arg1)
        {
            throw new NotImplementedException();
        }

        public static void CopyFolder(string stSource, string stDestination)
        {
            throw new NotImplementedException();
        }

        public static void FileCopy(string stRevisionsFile, string stRelativeFilePath, bool arg2)
        {
            throw new NotImplementedException();
        }

        public static void CreateDirectory(string stVersionPath)
        {
            throw new NotImplementedException();
        }

        public static void FileCopy(string stOriginFilename, string stNewDirectory)
        {
            throw new NotImplementedException();
        }

        public static void DeleteDirectorySync(string stParentFolderPath, bool arg1)
        {
            throw new NotImplementedException();
        }

        public static void DeleteEmptyDirectories(object baseDirectory)
        {
            throw new NotImplementedException();
        }

        public static bool IsDirectory(string filename)
        {
            throw new NotImplementedException();
        }

        public static bool DeleteDirectoryIfEmpty(string stDeletableDir)
        {
            throw new NotImplementedException();
        }

        public static void DeleteDirectorySync(string stDeletableDir)
        {
            throw new NotImplementedException();
        }
    }
}
