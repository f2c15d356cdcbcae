// Stand-in for the platform (declared from what its callers use).
using System;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.Core
{
    public class DongleRequiredException : Exception
    {
        public DongleRequiredException() { }

        public DongleRequiredException(string message) : base(message) { }

        public DongleRequiredException(string message, Exception innerException) : base(message, innerException) { }
        public IDongleEncryption DongleEncryption { get; set; }
    }
}
