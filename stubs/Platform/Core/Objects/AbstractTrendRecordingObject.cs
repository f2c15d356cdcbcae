// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.Objects
{
    public class AbstractTrendRecordingObject
    {
        public object _metaObject { get; set; }

        public PELTELOR.ElreVia.Core.Objects.ICodeGeneration CodeGeneration { get; set; }

        public PELTELOR.ElreVia.Core.Objects.IRelationType RelationType { get; set; }

        public void GetParentObjects(out System.Guid guidParentType, out PELTELOR.ElreVia.Core.Objects.IMetaObjectStub parentObject)
        {
            throw new System.NotImplementedException();
        }
        public PELTELOR.ElreVia.Core.Objects.IMetaObject MetaObject { get; set; }
    }
}
