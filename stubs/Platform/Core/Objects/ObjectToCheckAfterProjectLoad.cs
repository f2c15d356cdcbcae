// Stand-in for the platform (declared from what its callers use).
using System;

namespace PELTELOR.ElreVia.Core.Objects
{
    public class ObjectToCheckAfterProjectLoad
    {
        public ObjectToCheckAfterProjectLoad(Guid calledPouGuid, object objectGuid, object orgName)
        {
        }
        public object ObjectGuidToLoad { get; set; }

        public Guid ObjectGuidSignature { get; set; }
    }
}
