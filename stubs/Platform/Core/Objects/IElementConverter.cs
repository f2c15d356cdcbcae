// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.Objects
{
    public interface IElementConverter
    {
        PELTELOR.ElreVia.Core.Objects.IUndoableAction ReplaceElements(PELTELOR.ElreVia.Core.Objects.IMetaObject moVisu, PELTELOR.ElreVia.VisualElem.IVisualElemList visualElemList);
    }
}
