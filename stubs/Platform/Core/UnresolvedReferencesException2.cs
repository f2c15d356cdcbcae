// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public class UnresolvedReferencesException2 : System.Exception
    {
        public UnresolvedReferencesException2(string message, string[] unresolvedReferences, PELTELOR.ElreVia.Core.SignatureMismatch[] signatureMismatches, PELTELOR.ElreVia.Core.VersionMismatch[] versionMismatches)
        {
        }
    }
}
