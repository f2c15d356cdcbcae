// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.VisualElem
{
    public interface IVisualElem4 : PELTELOR.ElreVia.VisualElem.IVisualElem3
    {
        System.Guid[] GetElementSpecificLanguageModelGuids();

        void UpdateElementSpecificLanguageModelGuids();
    }
}
