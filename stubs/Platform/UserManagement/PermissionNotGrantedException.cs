// Stand-in for the platform (declared from what its callers use).
using System;

namespace PELTELOR.ElreVia.UserManagement
{
    public class PermissionNotGrantedException : Exception
    {
        public PermissionNotGrantedException() { }

        public PermissionNotGrantedException(string message) : base(message) { }

        public PermissionNotGrantedException(string message, Exception innerException) : base(message, innerException) { }
    }
}
