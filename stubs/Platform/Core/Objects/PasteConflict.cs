// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.Objects
{
    public class PasteConflict
    {
        public PasteConflict(object arg0, System.Guid existingObjectGuid, object parentSVNodeGuid, object objectGuid, object arg4, object properties, PELTELOR.ElreVia.Core.Objects.PastedObject context)
        {
        }
        public object NewObjectGuid { get; set; }

        public void Redirect(System.Guid originalObjectGuid, System.Guid newObjectGuid)
        {
            throw new System.NotImplementedException();
        }
    }
}
