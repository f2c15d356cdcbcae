// Stand-in for the platform (declared from what its callers use).
using System;

namespace PELTELOR.ElreVia.Utilities
{
    public class ActivationFailedException : Exception
    {
        public ActivationFailedException() { }

        public ActivationFailedException(string message) : base(message) { }

        public ActivationFailedException(string message, Exception innerException) : base(message, innerException) { }
    }
}
