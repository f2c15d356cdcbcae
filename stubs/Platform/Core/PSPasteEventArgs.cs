// Stand-in for the platform (declared from what its callers use).
using System;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.Core
{
    /// <summary>An object was pasted into the project structure, or failed to be (Exception).</summary>
    public class PSPasteEventArgs : EventArgs
    {
        public PSPasteEventArgs(string stName, IPSNode parentNode, Guid objectGuid, IObject obj, IObjectProperty[] properties, Exception exception)
        {
            Name = stName;
            ParentNode = parentNode;
            ObjectGuid = objectGuid;
            Object = obj;
            Properties = properties;
            Exception = exception;
        }

        public string Name { get; private set; }

        public IPSNode ParentNode { get; private set; }

        public Guid ObjectGuid { get; private set; }

        public IObject Object { get; private set; }

        public IObjectProperty[] Properties { get; private set; }

        public Exception Exception { get; private set; }
    }
}
