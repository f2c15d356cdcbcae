// Stand-in for the platform (declared from what its callers use).
using System;

namespace PELTELOR.ElreVia.Core.Online
{
    public class ApplicationNotLoggedInException : Exception
    {
        public ApplicationNotLoggedInException() { }

        public ApplicationNotLoggedInException(string message) : base(message) { }

        public ApplicationNotLoggedInException(string message, Exception innerException) : base(message, innerException) { }
    }
}
