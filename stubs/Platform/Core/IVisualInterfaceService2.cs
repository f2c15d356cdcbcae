// Stand-in for the platform (declared from what its callers use).
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.VisualObject;

namespace PELTELOR.ElreVia.Core
{
    public interface IVisualInterfaceService2 : IVisualInterfaceService
    {
        object GetDeclarationForLanguageModel();
    }
}
