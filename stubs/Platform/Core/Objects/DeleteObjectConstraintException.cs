// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.Objects
{
    public class DeleteObjectConstraintException : System.Exception
    {
        public DeleteObjectConstraintException() { }

        public DeleteObjectConstraintException(string message) : base(message) { }

        public DeleteObjectConstraintException(string message, System.Exception innerException) : base(message, innerException) { }
    }
}
