// Stand-in for the platform (declared from what its callers use).
using System;

namespace PELTELOR.ElreVia.Core.Objects
{
    public class ObjectMovedEventArgs : ObjectEventArgs
    {
        public ObjectMovedEventArgs(int nProjectHandle, Guid objectGuid, Guid oldParentObjectGuid, Guid newParentObjectGuid)
            : base(nProjectHandle, objectGuid)
        {
            OldParentObjectGuid = oldParentObjectGuid;
            NewParentObjectGuid = newParentObjectGuid;
        }

        public Guid OldParentObjectGuid { get; private set; }

        public Guid NewParentObjectGuid { get; private set; }
    }
}
