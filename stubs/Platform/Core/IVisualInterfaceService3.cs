// Stand-in for the platform (declared from what its callers use).
using PELTELOR.ElreVia.VisualObject;

namespace PELTELOR.ElreVia.Core
{
    public interface IVisualInterfaceService3 : IVisualInterfaceService2
    {
        PELTELOR.ElreVia.Core.Messages.IVisualInterfaceErrorMessage[] GetErrorMessages();

        IVisualInterfaceVariable[] GetVariables(int arg0);
    }
}
