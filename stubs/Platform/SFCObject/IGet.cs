// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.SFCObject
{
    public interface IGet
    {
        object GetAvailableToolBoxItems(bool arg0, System.Collections.Hashtable htAvailableTargetVisualElements, System.Collections.Hashtable htNotAvailableTargetVisualElements, System.Collections.Hashtable htInverseAvailableTargetVisualElements, PELTELOR.ElreVia.Core.Objects.IMetaObject metaObject);

        void Accept(PELTELOR.ElreVia.SFCObject.ISFCElementVisitor arg0);
    }
}
