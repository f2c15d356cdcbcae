// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.Objects
{
    public class AlarmClassNotFoundException : System.Exception
    {
        public AlarmClassNotFoundException() { }

        public AlarmClassNotFoundException(string message) : base(message) { }

        public AlarmClassNotFoundException(string message, System.Exception innerException) : base(message, innerException) { }
    }
}
