// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.VisualElem
{
    public interface IVisualElementIdentification3 : PELTELOR.ElreVia.VisualElem.IVisualElementIdentification2
    {
        int NumberOfLanguageModelGuids { get; }
    }
}
