// Stand-in for the platform (declared from what its callers use).
using System.Drawing;
using PELTELOR.ElreVia.VisualElem;

namespace PELTELOR.ElreVia.VisualElemRepository
{
    public interface IVisualElementIdentification
    {
        string InstallationLibrary { get; }

        string Name { get; }

        string TypeName { get; }

        string ConfigId { get; }

        string[] SubElementTypes { get; set; }

        Icon[] SmallIcons { get; set; }

        IVisualElementInputInformation[] AvailableInputs { get; }

        ITypeNodeTree GenericElementTree { get; }

        string SubElementMember { get; }

        IRepositorySource Source { get; }

        VisualElementType ElementType { get; }

        Icon[] LargeIcons { get; set; }

        string Description { get; }

        string Category { get; }
    }
}
