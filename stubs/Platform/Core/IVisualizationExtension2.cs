// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public interface IVisualizationExtension2 : PELTELOR.ElreVia.VisualElemRepository.IVisualizationExtension
    {
        bool ActivatedByDevice { get; set; }
    }
}
