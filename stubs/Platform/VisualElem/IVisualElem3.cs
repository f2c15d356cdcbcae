// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.VisualElem
{
    public interface IVisualElem3 : PELTELOR.ElreVia.VisualElem.IVisualElem2
    {
        System.Guid[] GetElementSpecificLanguageModelGuids();
    }
}
