// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.OptionStorage
{
    public class OptionStorageLoadException : System.Exception
    {
        public OptionStorageLoadException() { }

        public OptionStorageLoadException(string message) : base(message) { }

        public OptionStorageLoadException(string message, System.Exception innerException) : base(message, innerException) { }
        public OptionStorageLoadException(PELTELOR.ElreVia.Core.Options.OptionRoot user, System.IO.Stream stream, System.Exception e)
        {
        }
    }
}
