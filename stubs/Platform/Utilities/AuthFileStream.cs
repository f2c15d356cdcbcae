// Stand-in for the platform's Utilities assembly: a file stream (the platform signs what it writes;
// the stand-in writes the plain file).
namespace PELTELOR.ElreVia.Utilities
{
    public class AuthFileStream : System.IO.FileStream
    {
        public static object ActionCreateSignatureFile { get; set; }

        public static object FuncSignBytes { get; set; }

        public static object ActionVerifyBytes { get; set; }

        public AuthFileStream(string path, System.IO.FileMode mode) : base(path, mode)
        {
        }

        public AuthFileStream(string path, System.IO.FileMode mode, System.IO.FileAccess access) : base(path, mode, access)
        {
        }

        public AuthFileStream(string path, System.IO.FileMode mode, System.IO.FileAccess access, System.IO.FileShare share) : base(path, mode, access, share)
        {
        }

        public AuthFileStream(string path, System.IO.FileMode mode, System.IO.FileAccess access, System.IO.FileShare share, object arg4) : base(path, mode, access, share)
        {
        }

        public AuthFileStream(string path, System.IO.FileMode mode, System.IO.FileAccess access, System.IO.FileShare share, int bufferSize, System.IO.FileOptions options) : base(path, mode, access, share, bufferSize, options)
        {
        }
    }
}
