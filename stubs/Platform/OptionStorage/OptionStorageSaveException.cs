// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.OptionStorage
{
    public class OptionStorageSaveException : System.Exception
    {
        public OptionStorageSaveException() { }

        public OptionStorageSaveException(string message) : base(message) { }

        public OptionStorageSaveException(string message, System.Exception innerException) : base(message, innerException) { }
        public OptionStorageSaveException(PELTELOR.ElreVia.Core.Options.OptionRoot user, System.IO.Stream stream, System.Exception e)
        {
        }
    }
}
