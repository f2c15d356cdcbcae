// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public interface ITableElementDataArrayUpdater
    {
        void UpdateDataArray(PELTELOR.ElreVia.VisualElem.IVisualElem visualElem, System.Guid guidOwningObject);

        bool HasArrayDeclarationChanged(PELTELOR.ElreVia.VisualElem.IVisualElem visualElem, System.Guid guidOwningObject);
    }
}
