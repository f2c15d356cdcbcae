// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.Objects
{
    public interface IComplexInput
    {
        string ImplementationName { get; }

        PELTELOR.ElreVia.VisualElem.ITypeNodeTree DescriptionTree { get; }

        string Name { get; }
    }
}
