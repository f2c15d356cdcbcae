// Stand-in for the platform (declared from what its callers use).
using System;

namespace PELTELOR.ElreVia.Core
{
    public class SignatureRoutines
    {
        public static bool IsValidSignature(object handle, object arg1)
        {
            throw new NotImplementedException();
        }

        public static string Export(object handle, Guid guid, string empty, bool arg3)
        {
            throw new NotImplementedException();
        }

        public static string GetCorrectCodeAndAttributes(string textInfo)
        {
            throw new NotImplementedException();
        }

        public static string Import(string csvFileName, string line, int projectHandle, object objectGuid, string folderInCSV, bool arg5)
        {
            throw new NotImplementedException();
        }
    }
}
