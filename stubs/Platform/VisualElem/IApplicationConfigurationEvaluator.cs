// Stand-in for the platform (declared from what its callers use).
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.VisualElem
{
    public interface IApplicationConfigurationEvaluator
    {
        IMetaObjectStub GetDataContainingApplication(IMetaObject moVisu, IVisualElem visuElem);

        string GetDataContainingApplication(IVisualElem visuElem);
    }
}
