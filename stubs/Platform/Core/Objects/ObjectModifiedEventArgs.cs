// Stand-in for the platform (declared from what its callers use).
using System;

namespace PELTELOR.ElreVia.Core.Objects
{
    public class ObjectModifiedEventArgs : ObjectEventArgs
    {
        /// <param name="editor">The editor that stored the object, or what else did; may be null.</param>
        public ObjectModifiedEventArgs(int nProjectHandle, Guid objectGuid, object editor)
            : base(nProjectHandle, objectGuid)
        {
            Editor = editor;
        }

        public object Editor { get; private set; }
    }
}
