// Stand-in for the platform (declared from what its callers use).
using PELTELOR.ElreVia.VisualElemRepository;

namespace PELTELOR.ElreVia.VisualObject
{
    public interface IVisualElementIdentification6 : IVisualElementIdentification5
    {
        string LocalizedName { get; }

        string[] LocalizedSubElementTypes { get; }
    }
}
