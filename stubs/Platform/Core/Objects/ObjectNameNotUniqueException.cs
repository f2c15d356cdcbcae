// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.Objects
{
    public class ObjectNameNotUniqueException : System.Exception
    {
        public ObjectNameNotUniqueException() { }

        public ObjectNameNotUniqueException(string message) : base(message) { }

        public ObjectNameNotUniqueException(string message, System.Exception innerException) : base(message, innerException) { }
        public ObjectNameNotUniqueException(int handle, System.Guid newObjectGuid, string stName)
        {
        }
    }
}
