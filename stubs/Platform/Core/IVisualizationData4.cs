// Stand-in for the platform (declared from what its callers use).
using PELTELOR.ElreVia.VisualEditor.Styles;

namespace PELTELOR.ElreVia.Core
{
    public interface IVisualizationData4 : IVisualizationData3
    {
        IVisualizationStyleProvidesFontInfo VisualizationStyle { get; set; }
    }
}
