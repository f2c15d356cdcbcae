// Stand-in for the platform (declared from what its callers use).
using System;

namespace PELTELOR.ElreVia.Core.Objects
{
    public class ObjectPropertyCancelEventArgs : ObjectPropertyEventArgs
    {
        public ObjectPropertyCancelEventArgs(int nProjectHandle, Guid objectGuid, IObjectProperty oldProperty, IObjectProperty newProperty)
            : base(nProjectHandle, objectGuid, oldProperty, newProperty)
        {
        }

        public Exception Exception { get; private set; }

        public void Cancel(Exception ex)
        {
            Exception = ex ?? new OperationCanceledException();
        }
    }
}
