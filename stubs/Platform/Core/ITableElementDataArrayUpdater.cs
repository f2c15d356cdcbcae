// Stand-in for the platform (declared from what its callers use).
using System;
using PELTELOR.ElreVia.VisualElem;

namespace PELTELOR.ElreVia.Core
{
    public interface ITableElementDataArrayUpdater
    {
        void UpdateDataArray(IVisualElem visualElem, Guid guidOwningObject);

        bool HasArrayDeclarationChanged(IVisualElem visualElem, Guid guidOwningObject);
    }
}
