// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.Objects
{
    public interface IGeneratedElementObjectFactory2 : PELTELOR.ElreVia.VisuGenerated.IGeneratedElementObjectFactory
    {
        void AddExtensionInstance(string arg0, object elementFactory);
    }
}
