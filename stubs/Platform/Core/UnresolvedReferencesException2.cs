// Stand-in for the platform (declared from what its callers use).
using System;

namespace PELTELOR.ElreVia.Core
{
    public class UnresolvedReferencesException2 : Exception
    {
        public UnresolvedReferencesException2(string message, string[] unresolvedReferences, SignatureMismatch[] signatureMismatches, VersionMismatch[] versionMismatches)
        {
        }
    }
}
