// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.Objects
{
    public class AddObjectConstraintException : System.Exception
    {
        public AddObjectConstraintException() { }

        public AddObjectConstraintException(string message) : base(message) { }

        public AddObjectConstraintException(string message, System.Exception innerException) : base(message, innerException) { }
        public AddObjectConstraintException(int nProjectHandle, string stName, System.Guid parentObjectGuid)
        {
        }
    }
}
