// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.VisualElemRepository
{
    public interface IVisualElementIdentification7 : PELTELOR.ElreVia.VisualObject.IVisualElementIdentification6
    {
        string LocalizedName { get; }

        string TypeName { get; }

        System.Drawing.Icon[] SmallIcons { get; }

        bool IsInterfaceImplemented(string stInterface);
    }
}
