// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.VisualObject
{
    public interface IVisualElementForHotkeysProvider
    {
        PELTELOR.ElreVia.VisualElem.IVisualElem GetElementById(PELTELOR.ElreVia.Core.Objects.IObject obj, int elementId);

        System.Collections.Generic.ICollection<PELTELOR.ElreVia.VisualElem.IVisualElem> GetAllElements(PELTELOR.ElreVia.Core.Objects.IObject providingObject);
    }
}
