// Stand-in for the platform (declared from what its callers use).
using System.Collections.Generic;

namespace PELTELOR.ElreVia.VisuGenerated
{
    public interface IVisuGeneratedAssemblyAccess
    {
        IGeneratedElementObjectFactory ElementFactory { get; }

        IGeneratedVisualizationInstance CreateVisualizationInstance(Dictionary<string, object> dicParams);
    }
}
