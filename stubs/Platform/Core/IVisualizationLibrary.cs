// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public interface IVisualizationLibrary
    {
        System.Version Version { get; }

        string Title { get; }

        object Company { get; }
    }
}
