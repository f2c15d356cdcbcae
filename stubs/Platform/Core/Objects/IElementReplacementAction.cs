// Stand-in for the platform (declared from what its callers use).
using System.Collections.Generic;
using PELTELOR.ElreVia.VisualElem;

namespace PELTELOR.ElreVia.Core.Objects
{
    public interface IElementReplacementAction : IUndoableAction
    {
        int CountReplacements { get; }

        void Initialize(IMetaObject moVisu, List<IVisualElem> lstElemToDelete, List<IVisualElem> lstElemToInsert);
    }
}
