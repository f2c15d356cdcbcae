// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.UserManagement
{
    public class PermissionNotGrantedException : System.Exception
    {
        public PermissionNotGrantedException() { }

        public PermissionNotGrantedException(string message) : base(message) { }

        public PermissionNotGrantedException(string message, System.Exception innerException) : base(message, innerException) { }
    }
}
