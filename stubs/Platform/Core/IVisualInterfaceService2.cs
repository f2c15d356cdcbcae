// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public interface IVisualInterfaceService2 : PELTELOR.ElreVia.Core.Objects.IVisualInterfaceService
    {
        object GetDeclarationForLanguageModel();

        void Initialize(PELTELOR.ElreVia.VisualObject.IVisualObject visu);

        PELTELOR.ElreVia.VisualObject.IVisualInterfaceVariable[] GetVariables(object local);
    }
}
