// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public class TypeNotSerializableException : System.Exception
    {
        public TypeNotSerializableException() { }

        public TypeNotSerializableException(string message) : base(message) { }

        public TypeNotSerializableException(string message, System.Exception innerException) : base(message, innerException) { }
        public System.Guid TypeGuid { get; set; }
    }
}
