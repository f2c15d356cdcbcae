// Stand-in for the platform (declared from what its callers use).
using System;

namespace PELTELOR.ElreVia.VisualElemRepository.Profiles
{
    public class ProfileOnlyWithNewerLibrariesException : Exception
    {
        public ProfileOnlyWithNewerLibrariesException() { }

        public ProfileOnlyWithNewerLibrariesException(string message) : base(message) { }

        public ProfileOnlyWithNewerLibrariesException(string message, Exception innerException) : base(message, innerException) { }
    }
}
