// Stand-in for the platform (declared from what its callers use).
using System;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.Core
{
    /// <summary>A conflict of a paste into the project structure.</summary>
    public class PSPasteConflict
    {
        public PSPasteConflict(string stName, IPSNode existingNode, IPSNode newParentNode, Guid newObjectGuid, IObject newObject, IObjectProperty[] newProperties, object internalData)
        {
            Name = stName;
            ExistingNode = existingNode;
            NewParentNode = newParentNode;
            NewObjectGuid = newObjectGuid;
            NewObject = newObject;
            NewProperties = newProperties;
            InternalData = internalData;
        }

        public string Name { get; private set; }

        public IPSNode ExistingNode { get; private set; }

        public IPSNode NewParentNode { get; private set; }

        public Guid NewObjectGuid { get; private set; }

        public IObject NewObject { get; private set; }

        public IObjectProperty[] NewProperties { get; private set; }

        public object InternalData { get; private set; }
    }
}
