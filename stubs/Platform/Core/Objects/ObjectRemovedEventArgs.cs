// Stand-in for the platform (declared from what its callers use).
using System;

namespace PELTELOR.ElreVia.Core.Objects
{
    public class ObjectRemovedEventArgs : ObjectEventArgs
    {
        public ObjectRemovedEventArgs(int nProjectHandle, Guid objectGuid, IMetaObject metaObject)
            : base(nProjectHandle, objectGuid)
        {
            MetaObject = metaObject;
        }

        /// <summary>The removed object, as it was.</summary>
        public IMetaObject MetaObject { get; private set; }
    }
}
