// Stand-in for the platform (declared from what its callers use).
using System.Drawing;
using PELTELOR.ElreVia.VisualObject;

namespace PELTELOR.ElreVia.VisualElemRepository
{
    public interface IVisualElementIdentification7 : IVisualElementIdentification6
    {
        string LocalizedName { get; }

        string TypeName { get; }

        Icon[] SmallIcons { get; }

        bool IsInterfaceImplemented(string stInterface);
    }
}
