// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.Objects
{
    public class IntegratedVisuInputActionException : System.Exception
    {
        public IntegratedVisuInputActionException() { }

        public IntegratedVisuInputActionException(string message) : base(message) { }

        public IntegratedVisuInputActionException(string message, System.Exception innerException) : base(message, innerException) { }
    }
}
