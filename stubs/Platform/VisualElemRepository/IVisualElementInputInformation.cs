// Stand-in for the platform (declared from what its callers use).
using PELTELOR.ElreVia.VisualElem;

namespace PELTELOR.ElreVia.VisualElemRepository
{
    public interface IVisualElementInputInformation
    {
        string TypeName { get; }

        string Description { get; }

        string Name { get; }

        ITypeNodeTree GenericInputTree { get; }

        string InstallationLibrary { get; }
    }
}
