// Stand-in for the platform (declared from what its callers use).
using System;

namespace PELTELOR.ElreVia.Core.Objects
{
    public class PasteConflict
    {
        public PasteConflict(object arg0, Guid existingObjectGuid, object parentSVNodeGuid, object objectGuid, object arg4, object properties, PastedObject context)
        {
        }
        public object NewObjectGuid { get; set; }

        public void Redirect(Guid originalObjectGuid, Guid newObjectGuid)
        {
            throw new NotImplementedException();
        }
    }
}
