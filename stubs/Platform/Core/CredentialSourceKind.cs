// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public enum CredentialSourceKind
    {
        NONE,
        All,
        DefaultContext,
        ProtectedProfile,
        UserInterfaceAndProfile,
        Profile
    }
}
