// Stand-in for the platform (declared from what its callers use).
using System;

namespace PELTELOR.ElreVia.Core
{
    public class X509UsageException : Exception
    {
        public X509UsageException() { }

        public X509UsageException(string message) : base(message) { }

        public X509UsageException(string message, Exception innerException) : base(message, innerException) { }

        public X509UsageException(PELTELOR.ElreVia.Core.Security.X509UseCase useCase, string message)
            : base(message)
        {
            UseCase = useCase;
        }

        public PELTELOR.ElreVia.Core.Security.X509UseCase UseCase { get; private set; }
    }
}
