// Stand-in for the platform (declared from what its callers use).
using System;

namespace PELTELOR.ElreVia.Core.Objects
{
    public class UpdateAnythingNecessaryException : Exception
    {
        public UpdateAnythingNecessaryException() { }

        public UpdateAnythingNecessaryException(string message) : base(message) { }

        public UpdateAnythingNecessaryException(string message, Exception innerException) : base(message, innerException) { }
    }
}
