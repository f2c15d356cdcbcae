// Stand-in for the platform (declared from what its callers use).

namespace PELTELOR.ElreVia.VisualElem
{
    public interface IVisualElementIdentification3 : IVisualElementIdentification2
    {
        int NumberOfLanguageModelGuids { get; }
    }
}
