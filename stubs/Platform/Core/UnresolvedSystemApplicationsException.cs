// Stand-in for the platform (declared from what its callers use).
using System;

namespace PELTELOR.ElreVia.Core
{
    public class UnresolvedSystemApplicationsException : Exception
    {
        public UnresolvedSystemApplicationsException() { }

        public UnresolvedSystemApplicationsException(string message) : base(message) { }

        public UnresolvedSystemApplicationsException(string message, Exception innerException) : base(message, innerException) { }
        public UnresolvedSystemApplicationsException(string message, string[] unresolvedApplications) : base(message) { UnresolvedApplications = unresolvedApplications; }
        public string[] UnresolvedApplications { get; private set; }
    }
}
