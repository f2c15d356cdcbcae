using System;

namespace PELTELOR.ElreVia.NWLObject
{
    /// <summary>
    /// A call whose signature was incomplete while the project loaded: after loading, the called
    /// object's language model is put again when its signature has EN or ENO.
    /// </summary>
    public class ObjectToCheckAfterProjectLoad
    {
        public ObjectToCheckAfterProjectLoad(Guid objectGuidToLoad, Guid objectGuidSignature, string stOrgName)
        {
            ObjectGuidToLoad = objectGuidToLoad;
            ObjectGuidSignature = objectGuidSignature;
            OrgName = stOrgName;
        }

        public Guid ObjectGuidToLoad { get; private set; }

        public Guid ObjectGuidSignature { get; private set; }

        public string OrgName { get; private set; }
    }
}
