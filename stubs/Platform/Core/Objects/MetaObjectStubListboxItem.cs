// Stand-in for the platform (declared from what its callers use).

namespace PELTELOR.ElreVia.Core.Objects
{
    public class MetaObjectStubListboxItem
    {
        public MetaObjectStubListboxItem(IMetaObjectStub mosCurrentObject, System.Drawing.Icon associatedIcon)
        {
        }
        public ITextToDisplay TextToDisplay { get; set; }

        public IMetaObjectStub MetaObjectStub { get; set; }
    }
}
