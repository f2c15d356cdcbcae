// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public class SignatureRoutines
    {
        public static bool IsValidSignature(object handle, object arg1)
        {
            throw new System.NotImplementedException();
        }

        public static string Export(object handle, System.Guid guid, string empty, bool arg3)
        {
            throw new System.NotImplementedException();
        }

        public static string GetCorrectCodeAndAttributes(string textInfo)
        {
            throw new System.NotImplementedException();
        }

        public static string Import(string csvFileName, string line, int projectHandle, object objectGuid, string folderInCSV, bool arg5)
        {
            throw new System.NotImplementedException();
        }
    }
}
