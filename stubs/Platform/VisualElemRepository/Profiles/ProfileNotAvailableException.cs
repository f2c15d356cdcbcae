// Stand-in for the platform (declared from what its callers use).
using System;

namespace PELTELOR.ElreVia.VisualElemRepository.Profiles
{
    public class ProfileNotAvailableException : Exception
    {
        public ProfileNotAvailableException() { }

        public ProfileNotAvailableException(string message) : base(message) { }

        public ProfileNotAvailableException(string message, Exception innerException) : base(message, innerException) { }
    }
}
