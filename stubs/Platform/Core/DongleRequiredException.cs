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

        /// <summary>The project in the stream is encrypted for a dongle that is not present.</summary>
        public DongleRequiredException(string stStreamName, IDongleEncryption dongleEncryption)
            : base("The project " + stStreamName + " can only be opened with its dongle.")
        {
            DongleEncryption = dongleEncryption;
        }
        public IDongleEncryption DongleEncryption { get; set; }
    }
}
