// Stand-in for the platform (declared from what its callers use).
using System;

namespace PELTELOR.ElreVia.Core.Objects
{
    /// <summary>An object is being added by pasting.</summary>
    public class ObjectAddingEventArgs2 : ObjectAddingEventArgs
    {
        public ObjectAddingEventArgs2(int nProjectHandle, Guid parentObjectGuid, Guid objectGuid, IObject obj, string stName, IPastedObject pastedObject)
            : base(nProjectHandle, parentObjectGuid, objectGuid, obj, stName)
        {
            PastedObject = pastedObject;
        }

        public IPastedObject PastedObject { get; private set; }
    }
}
