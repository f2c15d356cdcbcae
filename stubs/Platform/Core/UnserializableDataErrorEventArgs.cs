// Stand-in for the platform (declared from what its callers use).
using System;

namespace PELTELOR.ElreVia.Core
{
    public class UnserializableDataErrorEventArgs : EventArgs
    {
        public UnserializableDataErrorEventArgs(int nProjectHandle, Guid objectGuid, Type objectType)
        {
            ProjectHandle = nProjectHandle;
            ObjectGuid = objectGuid;
            ObjectType = objectType;
        }

        public int ProjectHandle { get; private set; }

        public Guid ObjectGuid { get; private set; }

        public Type ObjectType { get; private set; }
    }
}
