// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.VisualElem.ElementCreation.Inputs
{
    public interface IComplexInputCreatorFactory
    {
        object CreateInstance(string arg0);
    }
}
