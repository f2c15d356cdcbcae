// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.VisualElem
{
    public interface IApplicationConfigurationEvaluator
    {
        PELTELOR.ElreVia.Core.Objects.IMetaObjectStub GetDataContainingApplication(PELTELOR.ElreVia.Core.Objects.IMetaObject moVisu, PELTELOR.ElreVia.VisualElem.IVisualElem visuElem);
    }
}
