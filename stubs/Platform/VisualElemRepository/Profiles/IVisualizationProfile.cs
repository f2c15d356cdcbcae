// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.VisualElemRepository.Profiles
{
    public interface IVisualizationProfile
    {
        string Name { get; }

        System.Collections.Generic.IEnumerable<PELTELOR.ElreVia.Core.IVisualizationLibrary> Libraries { get; }
    }
}
