// Stand-in for the platform (declared from what its callers use): where a frame selection change
// is configured; its values line up with the visual element's FrameSelectionConfigurationType.
namespace PELTELOR.ElreVia.Core
{
    public enum FrameSelectionType
    {
        Locally = 0,
        Globally = 1
    }
}
