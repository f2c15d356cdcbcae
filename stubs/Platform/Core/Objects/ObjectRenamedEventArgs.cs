// Stand-in for the platform (declared from what its callers use).
using System;

namespace PELTELOR.ElreVia.Core.Objects
{
    public class ObjectRenamedEventArgs : ObjectEventArgs
    {
        public ObjectRenamedEventArgs(int nProjectHandle, Guid objectGuid, string stOldName, string stNewName)
            : base(nProjectHandle, objectGuid)
        {
            OldName = stOldName;
            NewName = stNewName;
        }

        public string OldName { get; private set; }

        public string NewName { get; private set; }
    }
}
