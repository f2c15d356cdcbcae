// Stand-in for the platform (declared from what its callers use).
using PELTELOR.ElreVia.VisualElem;

namespace PELTELOR.ElreVia.Core.Objects
{
    public interface IComplexInput
    {
        string ImplementationName { get; }

        ITypeNodeTree DescriptionTree { get; }

        string Name { get; }
    }
}
