// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.Objects
{
    public class ObjectSaveException : System.Exception
    {
        public ObjectSaveException() { }

        public ObjectSaveException(string message) : base(message) { }

        public ObjectSaveException(string message, System.Exception innerException) : base(message, innerException) { }
        public ObjectSaveException(int nProjectHandle, System.Guid objectGuid, string message)
        {
        }
    }
}
