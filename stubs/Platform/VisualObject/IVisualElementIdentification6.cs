// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.VisualObject
{
    public interface IVisualElementIdentification6 : PELTELOR.ElreVia.VisualElemRepository.IVisualElementIdentification5
    {
        string LocalizedName { get; }

        string SubElementMember { get; }

        string[] LocalizedSubElementTypes { get; }
    }
}
