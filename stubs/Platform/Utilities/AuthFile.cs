// Stand-in for the platform's Utilities assembly: file access (the platform signs what it writes;
// here the files are plain). Declared from what its callers use; the members the object manager
// uses work on the file system, with names matched regardless of case as the platform's file
// system matches them. The callers write paths for Windows: a backslash separates folders here too.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace PELTELOR.ElreVia.Utilities
{
    public class AuthFile
    {
        /// <summary>The path of the file whose name matches regardless of case, else the path as given.</summary>
        static string Resolve(string stPath)
        {
            stPath = stPath.Replace('\\', Path.DirectorySeparatorChar);
            if (File.Exists(stPath))
                return stPath;
            string stFolder = Path.GetDirectoryName(stPath);
            if (string.IsNullOrEmpty(stFolder) || !Directory.Exists(stFolder))
                return stPath;
            string stName = Path.GetFileName(stPath);
            foreach (string stFile in Directory.GetFiles(stFolder))
            {
                if (string.Equals(Path.GetFileName(stFile), stName, StringComparison.OrdinalIgnoreCase))
                    return stFile;
            }
            return stPath;
        }

        public static bool Exists(string targetFile)
        {
            return File.Exists(Resolve(targetFile));
        }

        public static void WriteAllText(string stTempFile, string stWebReply)
        {
            throw new NotImplementedException();
        }

        public static AuthFileStream Create(string targetFile)
        {
            return new AuthFileStream(Resolve(targetFile), FileMode.Create, FileAccess.ReadWrite, FileShare.None);
        }

        public static AuthFileStream OpenRead(string fileName)
        {
            return new AuthFileStream(Resolve(fileName), FileMode.Open, FileAccess.Read, FileShare.Read);
        }

        public static Stream Open(string sourceFile, FileMode open)
        {
            throw new NotImplementedException();
        }

        public static void Delete(string stFile)
        {
            File.Delete(Resolve(stFile));
        }

        public static AuthFileStream OpenWrite(string fileName)
        {
            throw new NotImplementedException();
        }

        public static void PackIntoZip(object arg0, string[] arg1, string[] arg2, int arg3)
        {
            throw new NotImplementedException();
        }

        public static string ReadAllText(string contextFile, Encoding aSCII)
        {
            throw new NotImplementedException();
        }

        public static void Move(string filename, string filenameTarget)
        {
            throw new NotImplementedException();
        }

        public static string[] ReadAllLines(string stPath, Encoding uTF8)
        {
            throw new NotImplementedException();
        }

        public static string ReadAllText(string stTempFile)
        {
            throw new NotImplementedException();
        }

        public static void AppendAllText(string stTempFile, string arg1)
        {
            throw new NotImplementedException();
        }

        public static void Copy(string file, string dest, bool arg2)
        {
            File.Copy(Resolve(file), Resolve(dest), arg2);
        }

        /// <summary>Writes a zip file of the files, each under its entry name.</summary>
        public static void PackIntoZip(string fileName, string[] stFiles, string[] stNames)
        {
            using (var zip = new System.IO.Compression.ZipArchive(new FileStream(Resolve(fileName), FileMode.Create), System.IO.Compression.ZipArchiveMode.Create))
            {
                for (int i = 0; i < stFiles.Length; i++)
                {
                    using (Stream entry = zip.CreateEntry(stNames[i]).Open())
                    using (Stream file = File.OpenRead(Resolve(stFiles[i])))
                        file.CopyTo(entry);
                }
            }
        }

        public static void WriteAllText(string arg0, string lmObject, UnicodeEncoding arg2)
        {
            throw new NotImplementedException();
        }

        public static object ReadAllBytes(string stFile)
        {
            throw new NotImplementedException();
        }

        public static object Open(string stTmpFileName, FileMode create, FileAccess write, FileShare none)
        {
            throw new NotImplementedException();
        }

        public static void WriteAllBytes(string fileName, object arg1)
        {
            throw new NotImplementedException();
        }

        public static string GetSignatureFileName(string stProjectPath)
        {
            return stProjectPath + ".sig";
        }

        public static DateTime GetLastWriteTime(string stPath)
        {
            throw new NotImplementedException();
        }

        public static FileAttributes GetAttributes(object path)
        {
            return File.GetAttributes(Resolve(Convert.ToString(path)));
        }

        public static void SetAttributes(object path, object attributes)
        {
            File.SetAttributes(Resolve(Convert.ToString(path)), (FileAttributes)attributes);
        }
        public static string[] ReadAllLines(string progressFile)
        {
            throw new NotImplementedException();
        }

        public static void SetLastAccessTime(string file, object dateTime)
        {
            throw new NotImplementedException();
        }

        public static void SetLastWriteTime(string file, object dateTime)
        {
            throw new NotImplementedException();
        }

        public static void SetCreationTime(string file, object dateTime)
        {
            throw new NotImplementedException();
        }

        public static void WriteAllLines(string stMetaInfoFilePath, IList<string> lines, Encoding uTF8)
        {
            throw new NotImplementedException();
        }

        public static AuthFileStream Open(string fullfileNam, FileMode open, FileAccess read)
        {
            throw new NotImplementedException();
        }

        public static void WriteAllLines(string stDependenciesFile, LList<string> libraryManagerDependencies)
        {
            throw new NotImplementedException();
        }

        public static void SetLastWriteTimeUtc(string stFile, DateTime time)
        {
            throw new NotImplementedException();
        }

        public static DateTime GetLastWriteTimeUtc(string path)
        {
            throw new NotImplementedException();
        }

        public static void SetLastAccessTimeUtc(string stFile, DateTime time)
        {
            throw new NotImplementedException();
        }

        public static DateTime GetLastAccessTimeUtc(string path)
        {
            throw new NotImplementedException();
        }

        public static void SetCreationTimeUtc(string stFile, DateTime time)
        {
            throw new NotImplementedException();
        }

        public static DateTime GetCreationTimeUtc(string path)
        {
            throw new NotImplementedException();
        }

        public static void WriteAllSignatureBytes(string arg0, byte[] bytesSignature)
        {
            throw new NotImplementedException();
        }
    }
}
