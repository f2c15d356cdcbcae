// Stand-in for the platform (declared from what its callers use).
using System;

namespace PELTELOR.ElreVia.Core.Objects
{
    /// <summary>A pasted object whose name is taken by an existing object below the same parent.</summary>
    public class PasteConflict
    {
        public PasteConflict(string stName, Guid existingObjectGuid, Guid newParentObjectGuid, Guid newObjectGuid, IObject newObject, IObjectProperty[] newProperties, object context)
        {
            Name = stName;
            ExistingObjectGuid = existingObjectGuid;
            NewParentObjectGuid = newParentObjectGuid;
            NewObjectGuid = newObjectGuid;
            NewObject = newObject;
            NewProperties = newProperties;
            Context = context;
        }

        public string Name { get; private set; }

        public Guid ExistingObjectGuid { get; private set; }

        public Guid NewParentObjectGuid { get; private set; }

        public Guid NewObjectGuid { get; private set; }

        public IObject NewObject { get; private set; }

        public IObjectProperty[] NewProperties { get; private set; }

        /// <summary>What the paste keeps with the conflict to find the pasted object again.</summary>
        public object Context { get; private set; }

        /// <summary>Follows a pasted object that got another guid.</summary>
        public void Redirect(Guid originalObjectGuid, Guid newObjectGuid)
        {
            if (NewObjectGuid == originalObjectGuid)
                NewObjectGuid = newObjectGuid;
            if (NewParentObjectGuid == originalObjectGuid)
                NewParentObjectGuid = newObjectGuid;
        }
    }
}
