// Stand-in for the platform (declared from what its callers use).
using System;

namespace PELTELOR.ElreVia.Core
{
    public class AddressNotTranslatableException : Exception
    {
        public AddressNotTranslatableException() { }

        public AddressNotTranslatableException(string message) : base(message) { }

        public AddressNotTranslatableException(string message, Exception innerException) : base(message, innerException) { }
    }
}
