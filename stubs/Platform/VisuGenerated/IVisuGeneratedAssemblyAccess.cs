// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.VisuGenerated
{
    public interface IVisuGeneratedAssemblyAccess
    {
        PELTELOR.ElreVia.VisuGenerated.IGeneratedElementObjectFactory ElementFactory { get; }

        PELTELOR.ElreVia.VisuGenerated.IGeneratedVisualizationInstance CreateVisualizationInstance(System.Collections.Generic.Dictionary<string, object> dicParams);
    }
}
