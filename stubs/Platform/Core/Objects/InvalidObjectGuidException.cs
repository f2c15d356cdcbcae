// Stand-in for the platform (declared from what its callers use).
using System;

namespace PELTELOR.ElreVia.Core.Objects
{
    /// <summary>
    /// The handle-and-guid constructor sets a fixed message and keeps both values.
    /// </summary>
    public class InvalidObjectGuidException : Exception
    {
        public InvalidObjectGuidException() { }

        public InvalidObjectGuidException(string message) : base(message) { }

        public InvalidObjectGuidException(string message, Exception innerException) : base(message, innerException) { }

        public InvalidObjectGuidException(int nProjectHandle, Guid objectGuid)
            : base("The project has no object of that guid.")
        {
            ProjectHandle = nProjectHandle;
            ObjectGuid = objectGuid;
        }

        public int ProjectHandle { get; private set; }

        public Guid ObjectGuid { get; private set; }
    }
}
