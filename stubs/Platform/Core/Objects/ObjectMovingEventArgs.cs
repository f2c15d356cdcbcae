// Stand-in for the platform (declared from what its callers use).
using System;

namespace PELTELOR.ElreVia.Core.Objects
{
    public class ObjectMovingEventArgs : ObjectCancelEventArgs
    {
        public ObjectMovingEventArgs(int nProjectHandle, Guid objectGuid, Guid newParentObjectGuid, int nNewIndex)
            : base(nProjectHandle, objectGuid)
        {
            NewParentObjectGuid = newParentObjectGuid;
            NewIndex = nNewIndex;
        }

        public Guid NewParentObjectGuid { get; private set; }

        public int NewIndex { get; private set; }
    }
}
