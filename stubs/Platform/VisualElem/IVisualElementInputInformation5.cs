// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.VisualElem
{
    public interface IVisualElementInputInformation5 : PELTELOR.ElreVia.Core.IVisualElementInputInformation4
    {
        string Description { get; }

        string LocalizedName { get; }
    }
}
