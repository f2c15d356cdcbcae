// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public class AddressNotTranslatableException : System.Exception
    {
        public AddressNotTranslatableException() { }

        public AddressNotTranslatableException(string message) : base(message) { }

        public AddressNotTranslatableException(string message, System.Exception innerException) : base(message, innerException) { }
    }
}
