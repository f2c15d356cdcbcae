// Stand-in for the platform (declared from what its callers use): an element that needs more
// libraries than the one it is installed from.
namespace PELTELOR.ElreVia.Utilities
{
    public interface INeedsAdditionalLibraries
    {
        string[] AdditionalLibrariesToLoad { get; }
    }
}
