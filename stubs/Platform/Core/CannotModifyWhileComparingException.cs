// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public class CannotModifyWhileComparingException : System.Exception
    {
        public CannotModifyWhileComparingException() { }

        public CannotModifyWhileComparingException(string message) : base(message) { }

        public CannotModifyWhileComparingException(string message, System.Exception innerException) : base(message, innerException) { }
    }
}
