// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public enum ProfileExtensionResult
    {
        ProfileSaved,
        ProfileTemporarySaved,
        Cancel,
        ContinueWithoutMissingTypes,
        SaveRereferenced,
        Save
    }
}
