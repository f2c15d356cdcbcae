// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.Objects
{
    public class ObjectModifiedEventArgs : System.EventArgs
    {
        public ObjectModifiedEventArgs(object projectHandle, object objectGuid, PELTELOR.ElreVia.Core.Objects.ITransactionObjectData arg2)
        {
        }
        public int ProjectHandle { get; set; }

        public System.Guid ObjectGuid { get; set; }
    }
}
