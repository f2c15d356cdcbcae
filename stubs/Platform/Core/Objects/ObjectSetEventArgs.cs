// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.Objects
{
    public class ObjectSetEventArgs : System.EventArgs
    {
        public ObjectSetEventArgs(PELTELOR.ElreVia.Core.MetaObject mo, bool arg1, object timeStamp, bool arg3, PELTELOR.ElreVia.Core.Objects.ITransactionObjectData arg4)
        {
        }
    }
}
