// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.Objects
{
    public interface IElementReplacementAction : PELTELOR.ElreVia.Core.Objects.IUndoableAction
    {
        object CountReplacements { get; }

        void Initialize(PELTELOR.ElreVia.Core.Objects.IMetaObject moVisu, System.Collections.Generic.List<PELTELOR.ElreVia.VisualElem.IVisualElem> lstElemToDelete, System.Collections.Generic.List<PELTELOR.ElreVia.VisualElem.IVisualElem> lstElemToInsert);
    }
}
