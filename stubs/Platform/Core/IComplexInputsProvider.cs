// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public interface IComplexInputsProvider
    {
        PELTELOR.ElreVia.Core.Objects.IComplexInput[] DetermineComplexInputs(PELTELOR.ElreVia.VisualElem.IBasicTypeNode node);
    }
}
