// Stand-in for the platform (declared from what its callers use).
using System;

namespace PELTELOR.ElreVia.Core.Objects
{
    public class ObjectRenamingEventArgs : ObjectCancelEventArgs
    {
        public ObjectRenamingEventArgs(int nProjectHandle, Guid objectGuid, string stNewName)
            : base(nProjectHandle, objectGuid)
        {
            NewName = stNewName;
        }

        public string NewName { get; private set; }
    }
}
