// Stand-in for the platform (declared from what its callers use).
using System;

namespace PELTELOR.ElreVia.Core.Objects
{
    public class ObjectSetEventArgs : EventArgs
    {
        public ObjectSetEventArgs(MetaObject mo, bool arg1, object timeStamp, bool arg3, ITransactionObjectData arg4)
        {
        }
    }
}
