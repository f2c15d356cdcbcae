// Stand-in for the platform (declared from what its callers use).
using System;

namespace PELTELOR.ElreVia.Core.Objects
{
    public class ObjectAddingEventArgs : EventArgs
    {
        public ObjectAddingEventArgs(int nProjectHandle, Guid parentObjectGuid, Guid objectGuid, IObject obj, string stName)
        {
            ProjectHandle = nProjectHandle;
            ParentObjectGuid = parentObjectGuid;
            ObjectGuid = objectGuid;
            Object = obj;
            Name = stName;
        }

        public int ProjectHandle { get; private set; }

        public Guid ParentObjectGuid { get; private set; }

        public Guid ObjectGuid { get; private set; }

        public IObject Object { get; private set; }

        public string Name { get; private set; }

        public Exception Exception { get; private set; }

        public void Cancel(Exception ex)
        {
            Exception = ex ?? new OperationCanceledException();
        }
    }
}
