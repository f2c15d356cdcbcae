// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.VisualObject
{
    public interface IVisualInterfaceService
    {
        IVisualInterfaceVariable[] GetVariables(GetVariablesRequest request);

        void Initialize(IVisualObject visualObject);
    }
}
