// Stand-in for the platform (declared from what its callers use).
using System;

namespace PELTELOR.ElreVia.Core.Objects
{
    /// <summary>An object was added; PastedObject tells the pasted original when it came by pasting.</summary>
    public class ObjectAddedEventArgs : ObjectEventArgs
    {
        public ObjectAddedEventArgs(int nProjectHandle, Guid objectGuid, IPastedObject pastedObject)
            : base(nProjectHandle, objectGuid)
        {
            PastedObject = pastedObject;
        }

        public IPastedObject PastedObject { get; private set; }
    }
}
