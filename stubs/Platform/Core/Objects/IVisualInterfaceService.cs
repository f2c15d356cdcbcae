// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.Objects
{
    public interface IVisualInterfaceService
    {
        PELTELOR.ElreVia.VisualObject.IVisualInterfaceVariable[] GetVariables(object localVariables);

        void Initialize(PELTELOR.ElreVia.VisualObject.IVisualObject visualObject);
    }
}
