// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    [System.Flags]
    public enum IdentifierInfoFlags
    {
        Variable = 1,
        Signature = 2,
        InVarIdentifier = 4,
        InSignatureIdentifier = 8
    }
}
