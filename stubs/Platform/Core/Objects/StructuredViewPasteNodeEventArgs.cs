// Stand-in for the platform (declared from what its callers use).
using System;

namespace PELTELOR.ElreVia.Core.Objects
{
    /// <summary>An object was pasted, or failed to be (Exception).</summary>
    public class StructuredViewPasteNodeEventArgs : EventArgs
    {
        public StructuredViewPasteNodeEventArgs(string stName, Guid parentObjectGuid, Guid objectGuid, IObject obj, IObjectProperty[] properties, Exception exception)
        {
            Name = stName;
            Object = obj;
            ObjectGuid = objectGuid;
            ParentObjectGuid = parentObjectGuid;
            Properties = properties;
            Exception = exception;
        }

        public string Name { get; private set; }

        public IObject Object { get; private set; }

        public Guid ObjectGuid { get; private set; }

        public Guid ParentObjectGuid { get; private set; }

        public IObjectProperty[] Properties { get; private set; }

        public Exception Exception { get; private set; }
    }
}
