// Stand-in for the platform's target mismatch exception: the device found on the network is not the
// device that the project describes.
using System;

namespace PELTELOR.ElreVia.Core
{
    public class TargetMismatchException : Exception
    {
        public TargetMismatchException() { }

        public TargetMismatchException(string message) : base(message) { }

        public TargetMismatchException(string message, Exception innerException) : base(message, innerException) { }

        public TargetMismatchException(string message, MismatchReason reason) : base(message)
        {
            Reason = reason;
        }

        /// <summary>What differs: the device type, its id or its version.</summary>
        [Flags]
        public enum MismatchReason
        {
            TypeMismatch = 1,
            IdMismatch = 2,
            VersionMismatch = 4
        }

        public MismatchReason Reason { get; private set; }

        public PELTELOR.ElreVia.Core.Device.IDeviceIdentification DeviceId { get; protected set; }

        public PELTELOR.ElreVia.Core.MismatchReason GetMismatchReason
        {
            get { return (PELTELOR.ElreVia.Core.MismatchReason)(int)Reason; }
        }
    }
}
