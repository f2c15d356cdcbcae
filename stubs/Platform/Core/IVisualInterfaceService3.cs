// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public interface IVisualInterfaceService3 : PELTELOR.ElreVia.Core.IVisualInterfaceService2
    {
        object[] GetErrorMessages();

        PELTELOR.ElreVia.VisualObject.IVisualInterfaceVariable[] GetVariables(int arg0);

        void Initialize(PELTELOR.ElreVia.VisualObject.IVisualObject vo);
    }
}
