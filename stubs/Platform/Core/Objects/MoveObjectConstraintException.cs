// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.Objects
{
    public class MoveObjectConstraintException : System.Exception
    {
        public MoveObjectConstraintException() { }

        public MoveObjectConstraintException(string message) : base(message) { }

        public MoveObjectConstraintException(string message, System.Exception innerException) : base(message, innerException) { }
        public MoveObjectConstraintException(int nProjectHandle, System.Guid objectGuid, System.Guid oldParentObjectGuid, System.Guid newParentObjectGuid)
        {
        }
    }
}
