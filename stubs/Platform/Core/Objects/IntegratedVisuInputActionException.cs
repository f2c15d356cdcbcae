// Stand-in for the platform (declared from what its callers use).
using System;

namespace PELTELOR.ElreVia.Core.Objects
{
    public class IntegratedVisuInputActionException : Exception
    {
        public IntegratedVisuInputActionException() { }

        public IntegratedVisuInputActionException(string message) : base(message) { }

        public IntegratedVisuInputActionException(string message, Exception innerException) : base(message, innerException) { }
    }
}
