// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.Objects
{
    public class ObjectNameInvalidException : System.Exception
    {
        public ObjectNameInvalidException() { }

        public ObjectNameInvalidException(string message) : base(message) { }

        public ObjectNameInvalidException(string message, System.Exception innerException) : base(message, innerException) { }
        public ObjectNameInvalidException(int handle, System.Guid objectGuid, string stName)
        {
        }

        public ObjectNameInvalidException(int handle, System.Guid objectGuid, string stName, string stReason)
        {
        }
    }
}
