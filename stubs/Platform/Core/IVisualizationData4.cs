// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public interface IVisualizationData4 : PELTELOR.ElreVia.Core.IVisualizationData3
    {
        PELTELOR.ElreVia.VisualEditor.Styles.IVisualizationStyleProvidesFontInfo VisualizationStyle { get; set; }
    }
}
