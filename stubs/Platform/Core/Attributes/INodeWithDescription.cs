// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.Attributes
{
    public interface INodeWithDescription
    {
        string DescriptionTextId { get; }

        bool UseParentDescription { get; }
    }
}
