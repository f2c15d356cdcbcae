// Stand-in for the platform (declared from what its callers use).
using System;

namespace PELTELOR.ElreVia.VisualElemRepository.Profiles
{
    public class LegacyProfileReadonlyException : Exception
    {
        public LegacyProfileReadonlyException() { }

        public LegacyProfileReadonlyException(string message) : base(message) { }

        public LegacyProfileReadonlyException(string message, Exception innerException) : base(message, innerException) { }
    }
}
