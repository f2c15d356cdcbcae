// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.Objects
{
    public class ObjectToCheckAfterProjectLoad
    {
        public ObjectToCheckAfterProjectLoad(System.Guid calledPouGuid, object objectGuid, object orgName)
        {
        }
        public object ObjectGuidToLoad { get; set; }

        public System.Guid ObjectGuidSignature { get; set; }
    }
}
