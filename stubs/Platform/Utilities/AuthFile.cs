// Stand-in for the platform's Utilities assembly: file access (the platform signs what it writes;
// here the files are plain). Declared from what its callers use; the members the object manager
// uses work on the file system, with names matched regardless of case as the platform's file
// system matches them.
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
            if (string.IsNullOrEmpty(stPath) || File.Exists(stPath))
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
            File.WriteAllText(Resolve(stTempFile), stWebReply);
        }

        public static AuthFileStream Create(string targetFile)
        {
            return new AuthFileStream(Resolve(targetFile), FileMode.Create, FileAccess.ReadWrite, FileShare.None);
        }

        public static AuthFileStream OpenRead(string fileName)
        {
            return new AuthFileStream(Resolve(fileName), FileMode.Open, FileAccess.Read, FileShare.Read);
        }

        public static AuthFileStream Open(string sourceFile, FileMode mode)
        {
            return new AuthFileStream(Resolve(sourceFile), mode);
        }

        public static void Delete(string stFile)
        {
            File.Delete(Resolve(stFile));
        }

        public static AuthFileStream OpenWrite(string fileName)
        {
            return new AuthFileStream(Resolve(fileName), FileMode.OpenOrCreate, FileAccess.Write);
        }

        /// <summary>Writes the files into a new zip file under the entry names; level 0 stores them uncompressed.</summary>
        public static void PackIntoZip(string fileName, string[] stFiles, string[] stNames, int nCompressionLevel)
        {
            using (FileStream stream = File.Create(fileName))
            using (var archive = new System.IO.Compression.ZipArchive(stream, System.IO.Compression.ZipArchiveMode.Create))
            {
                for (int i = 0; i < stFiles.Length; i++)
                {
                    var entry = archive.CreateEntry(stNames[i].Replace('\\', '/'), nCompressionLevel == 0 ? System.IO.Compression.CompressionLevel.NoCompression : System.IO.Compression.CompressionLevel.Optimal);
                    using (Stream target = entry.Open())
                    using (FileStream source = File.OpenRead(Resolve(stFiles[i])))
                        source.CopyTo(target);
                }
            }
        }

        public static string ReadAllText(string contextFile, Encoding encoding)
        {
            return File.ReadAllText(Resolve(contextFile), encoding);
        }

        public static void Move(string filename, string filenameTarget)
        {
            File.Move(Resolve(filename), filenameTarget);
        }

        public static string[] ReadAllLines(string stPath, Encoding encoding)
        {
            return File.ReadAllLines(Resolve(stPath), encoding);
        }

        public static string ReadAllText(string stTempFile)
        {
            return File.ReadAllText(Resolve(stTempFile));
        }

        public static void AppendAllText(string stTempFile, string arg1)
        {
            File.AppendAllText(Resolve(stTempFile), arg1);
        }

        public static void Copy(string file, string dest, bool arg2)
        {
            File.Copy(Resolve(file), Resolve(dest), arg2);
        }

        public static void PackIntoZip(string fileName, string[] stFiles, string[] stNames)
        {
            PackIntoZip(fileName, stFiles, stNames, 6);
        }

        public static void WriteAllText(string arg0, string lmObject, UnicodeEncoding arg2)
        {
            File.WriteAllText(Resolve(arg0), lmObject, arg2);
        }

        public static byte[] ReadAllBytes(string stFile)
        {
            return File.ReadAllBytes(Resolve(stFile));
        }

        public static AuthFileStream Open(string stFile, FileMode mode, FileAccess access, FileShare share)
        {
            return new AuthFileStream(Resolve(stFile), mode, access, share);
        }

        public static void WriteAllBytes(string fileName, byte[] bytes)
        {
            File.WriteAllBytes(Resolve(fileName), bytes);
        }

        public static string GetSignatureFileName(string stProjectPath)
        {
            return stProjectPath + ".sig";
        }

        public static DateTime GetLastWriteTime(string stPath)
        {
            return File.GetLastWriteTime(Resolve(stPath));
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
            return File.ReadAllLines(Resolve(progressFile));
        }

        public static void SetLastAccessTime(string file, DateTime dateTime)
        {
            File.SetLastAccessTime(Resolve(file), dateTime);
        }

        public static void SetLastWriteTime(string file, DateTime dateTime)
        {
            File.SetLastWriteTime(Resolve(file), dateTime);
        }

        public static void SetCreationTime(string file, DateTime dateTime)
        {
            File.SetCreationTime(Resolve(file), dateTime);
        }

        public static void WriteAllLines(string stMetaInfoFilePath, IList<string> lines, Encoding encoding)
        {
            File.WriteAllLines(Resolve(stMetaInfoFilePath), lines, encoding);
        }

        public static AuthFileStream Open(string stFile, FileMode mode, FileAccess access)
        {
            return new AuthFileStream(Resolve(stFile), mode, access);
        }

        public static void WriteAllLines(string stDependenciesFile, LList<string> libraryManagerDependencies)
        {
            File.WriteAllLines(Resolve(stDependenciesFile), libraryManagerDependencies);
        }

        public static void SetLastWriteTimeUtc(string stFile, DateTime time)
        {
            File.SetLastWriteTimeUtc(Resolve(stFile), time);
        }

        public static DateTime GetLastWriteTimeUtc(string path)
        {
            return File.GetLastWriteTimeUtc(Resolve(path));
        }

        public static void SetLastAccessTimeUtc(string stFile, DateTime time)
        {
            File.SetLastAccessTimeUtc(Resolve(stFile), time);
        }

        public static DateTime GetLastAccessTimeUtc(string path)
        {
            return File.GetLastAccessTimeUtc(Resolve(path));
        }

        public static void SetCreationTimeUtc(string stFile, DateTime time)
        {
            File.SetCreationTimeUtc(Resolve(stFile), time);
        }

        public static DateTime GetCreationTimeUtc(string path)
        {
            return File.GetCreationTimeUtc(Resolve(path));
        }

        public static void WriteAllSignatureBytes(string arg0, byte[] bytesSignature)
        {
            throw new NotImplementedException();
        }
    }
}
