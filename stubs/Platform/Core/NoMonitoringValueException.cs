// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public class NoMonitoringValueException : System.Exception
    {
        public NoMonitoringValueException() { }

        public NoMonitoringValueException(string message) : base(message) { }

        public NoMonitoringValueException(string message, System.Exception innerException) : base(message, innerException) { }
    }
}
