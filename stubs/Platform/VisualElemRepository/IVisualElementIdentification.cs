// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.VisualElemRepository
{
    public interface IVisualElementIdentification
    {
        string InstallationLibrary { get; }

        string Name { get; }

        string TypeName { get; }

        string[] SubElementTypes { get; set; }

        System.Drawing.Icon[] SmallIcons { get; set; }

        PELTELOR.ElreVia.VisualElemRepository.IVisualElementInputInformation[] AvailableInputs { get; }

        PELTELOR.ElreVia.VisualElem.ITypeNodeTree GenericElementTree { get; }

        string ConfigId { get; }

        string SubElementMember { get; }

        PELTELOR.ElreVia.VisualElemRepository.IRepositorySource Source { get; }

        PELTELOR.ElreVia.VisualElemRepository.VisualElementType ElementType { get; }

        System.Drawing.Icon[] LargeIcons { get; set; }

        string Description { get; }

        string Category { get; }
    }
}
