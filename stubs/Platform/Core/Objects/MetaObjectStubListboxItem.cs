// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.Objects
{
    public class MetaObjectStubListboxItem
    {
        public MetaObjectStubListboxItem(PELTELOR.ElreVia.Core.Objects.IMetaObjectStub mosCurrentObject, System.Drawing.Icon associatedIcon)
        {
        }
        public PELTELOR.ElreVia.Core.Objects.ITextToDisplay TextToDisplay { get; set; }

        public PELTELOR.ElreVia.Core.Objects.IMetaObjectStub MetaObjectStub { get; set; }
    }
}
