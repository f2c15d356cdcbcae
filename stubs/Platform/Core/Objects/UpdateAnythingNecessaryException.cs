// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.Objects
{
    public class UpdateAnythingNecessaryException : System.Exception
    {
        public UpdateAnythingNecessaryException() { }

        public UpdateAnythingNecessaryException(string message) : base(message) { }

        public UpdateAnythingNecessaryException(string message, System.Exception innerException) : base(message, innerException) { }
    }
}
