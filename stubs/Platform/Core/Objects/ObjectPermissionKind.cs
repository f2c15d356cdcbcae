// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.Objects
{
    /// <summary>The kind of access to an object that a user's permission is checked for.</summary>
    public enum ObjectPermissionKind
    {
        Reading
    }
}
