// Stand-in for the platform (declared from what its callers use).
using System;

namespace PELTELOR.ElreVia.Core.Objects
{
    public class ObjectPropertyEventArgs : ObjectEventArgs
    {
        public ObjectPropertyEventArgs(int nProjectHandle, Guid objectGuid, IObjectProperty oldProperty, IObjectProperty newProperty)
            : base(nProjectHandle, objectGuid)
        {
            OldProperty = oldProperty;
            NewProperty = newProperty;
        }

        /// <summary>Null when the property is added.</summary>
        public IObjectProperty OldProperty { get; private set; }

        /// <summary>Null when the property is removed.</summary>
        public IObjectProperty NewProperty { get; private set; }
    }
}
