// Stand-in for the platform (declared from what its callers use).
using System;

namespace PELTELOR.ElreVia.Core.Objects
{
    public class ObjectModifiedEventArgs : EventArgs
    {
        public ObjectModifiedEventArgs(object projectHandle, object objectGuid, ITransactionObjectData arg2)
        {
        }
        public int ProjectHandle { get; set; }

        public Guid ObjectGuid { get; set; }
    }
}
