// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.VisualElemRepository
{
    public interface IVisualElementInputInformation
    {
        string TypeName { get; }

        string Description { get; }

        string Name { get; }

        PELTELOR.ElreVia.VisualElem.ITypeNodeTree GenericInputTree { get; }

        string InstallationLibrary { get; }
    }
}
