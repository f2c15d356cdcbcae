// Stand-in for the platform (declared from what its callers use).
using System;

namespace PELTELOR.ElreVia.Core.Objects
{
    public class AbstractTrendRecordingObject
    {
        public object _metaObject { get; set; }

        public ICodeGeneration CodeGeneration { get; set; }

        public IRelationType RelationType { get; set; }

        public void GetParentObjects(out Guid guidParentType, out IMetaObjectStub parentObject)
        {
            throw new NotImplementedException();
        }
        public IMetaObject MetaObject { get; set; }
    }
}
