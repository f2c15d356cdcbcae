// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Utilities
{
    public class AuthFile
    {
        public static bool Exists(string targetFile)
        {
            throw new System.NotImplementedException();
        }

        public static void WriteAllText(string stTempFile, string stWebReply)
        {
            throw new System.NotImplementedException();
        }

        public static System.IO.Stream Create(string targetFile)
        {
            throw new System.NotImplementedException();
        }

        public static PELTELOR.ElreVia.Utilities.AuthFileStream OpenRead(string fileName)
        {
            throw new System.NotImplementedException();
        }

        public static System.IO.Stream Open(string sourceFile, System.IO.FileMode open)
        {
            throw new System.NotImplementedException();
        }

        public static void Delete(string stFile)
        {
            throw new System.NotImplementedException();
        }

        public static PELTELOR.ElreVia.Utilities.AuthFileStream OpenWrite(string fileName)
        {
            throw new System.NotImplementedException();
        }

        public static void PackIntoZip(object arg0, string[] arg1, string[] arg2, int arg3)
        {
            throw new System.NotImplementedException();
        }

        public static string ReadAllText(string contextFile, System.Text.Encoding aSCII)
        {
            throw new System.NotImplementedException();
        }

        public static void Move(string filename, string filenameTarget)
        {
            throw new System.NotImplementedException();
        }

        public static string[] ReadAllLines(string stPath, System.Text.Encoding uTF8)
        {
            throw new System.NotImplementedException();
        }

        public static string ReadAllText(string stTempFile)
        {
            throw new System.NotImplementedException();
        }

        public static void AppendAllText(string stTempFile, string arg1)
        {
            throw new System.NotImplementedException();
        }

        public static void Copy(string file, string dest, bool arg2)
        {
            throw new System.NotImplementedException();
        }

        public static void PackIntoZip(string fileName, string[] stFiles, string[] stNames)
        {
            throw new System.NotImplementedException();
        }

        public static void WriteAllText(string arg0, string lmObject, System.Text.UnicodeEncoding arg2)
        {
            throw new System.NotImplementedException();
        }

        public static object ReadAllBytes(string stFile)
        {
            throw new System.NotImplementedException();
        }

        public static object Open(string stTmpFileName, System.IO.FileMode create, System.IO.FileAccess write, System.IO.FileShare none)
        {
            throw new System.NotImplementedException();
        }

        public static void WriteAllBytes(string fileName, object arg1)
        {
            throw new System.NotImplementedException();
        }

        public static string GetSignatureFileName(string stProjectPath)
        {
            throw new System.NotImplementedException();
        }

        public static System.DateTime GetLastWriteTime(string stPath)
        {
            throw new System.NotImplementedException();
        }

        public static System.IO.FileAttributes GetAttributes(object path)
        {
            throw new System.NotImplementedException();
        }

        public static void SetAttributes(object path, object arg1)
        {
            throw new System.NotImplementedException();
        }
        public static string[] ReadAllLines(string progressFile)
        {
            throw new System.NotImplementedException();
        }

        public static void SetLastAccessTime(string file, object dateTime)
        {
            throw new System.NotImplementedException();
        }

        public static void SetLastWriteTime(string file, object dateTime)
        {
            throw new System.NotImplementedException();
        }

        public static void SetCreationTime(string file, object dateTime)
        {
            throw new System.NotImplementedException();
        }

        public static void WriteAllLines(string stMetaInfoFilePath, System.Collections.Generic.IList<string> lines, System.Text.Encoding uTF8)
        {
            throw new System.NotImplementedException();
        }

        public static PELTELOR.ElreVia.Utilities.AuthFileStream Open(string fullfileNam, System.IO.FileMode open, System.IO.FileAccess read)
        {
            throw new System.NotImplementedException();
        }

        public static void WriteAllLines(string stDependenciesFile, PELTELOR.ElreVia.Utilities.LList<string> libraryManagerDependencies)
        {
            throw new System.NotImplementedException();
        }

        public static void SetLastWriteTimeUtc(string stFile, System.DateTime time)
        {
            throw new System.NotImplementedException();
        }

        public static System.DateTime GetLastWriteTimeUtc(string path)
        {
            throw new System.NotImplementedException();
        }

        public static void SetLastAccessTimeUtc(string stFile, System.DateTime time)
        {
            throw new System.NotImplementedException();
        }

        public static System.DateTime GetLastAccessTimeUtc(string path)
        {
            throw new System.NotImplementedException();
        }

        public static void SetCreationTimeUtc(string stFile, System.DateTime time)
        {
            throw new System.NotImplementedException();
        }

        public static System.DateTime GetCreationTimeUtc(string path)
        {
            throw new System.NotImplementedException();
        }

        public static void WriteAllSignatureBytes(string arg0, byte[] bytesSignature)
        {
            throw new System.NotImplementedException();
        }
    }
}
