// Stand-in for the platform (declared from what its callers use).
using PELTELOR.ElreVia.VisuGenerated;

namespace PELTELOR.ElreVia.Core.Objects
{
    public interface IGeneratedElementObjectFactory2 : IGeneratedElementObjectFactory
    {
        void AddExtensionInstance(string arg0, object elementFactory);
    }
}
