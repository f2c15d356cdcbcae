// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public class MissingVersionConstraintException : System.Exception
    {
        public MissingVersionConstraintException() { }

        public MissingVersionConstraintException(string message) : base(message) { }

        public MissingVersionConstraintException(string message, System.Exception innerException) : base(message, innerException) { }
    }
}
