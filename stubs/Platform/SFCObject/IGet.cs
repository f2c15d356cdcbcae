// Stand-in for the platform (declared from what its callers use).
using System.Collections;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.SFCObject
{
    public interface IGet
    {
        object GetAvailableToolBoxItems(bool arg0, Hashtable htAvailableTargetVisualElements, Hashtable htNotAvailableTargetVisualElements, Hashtable htInverseAvailableTargetVisualElements, IMetaObject metaObject);

        void Accept(ISFCElementVisitor arg0);
    }
}
