// Stand-in for the platform (declared from what its callers use).
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.VisualElem;

namespace PELTELOR.ElreVia.VisualObject
{
    public interface IVisualElementForHotkeysProvider
    {
        IVisualElem GetElementById(IObject obj, int elementId);

        ICollection<IVisualElem> GetAllElements(IObject providingObject);
    }
}
