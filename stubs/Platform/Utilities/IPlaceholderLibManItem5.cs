// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Utilities
{
    public interface IPlaceholderLibManItem5 : PELTELOR.ElreVia.LibManObject.IPlaceholderLibManItem4
    {
        System.Collections.Generic.IDictionary<System.Guid, string> GetDeviceResolutions(PELTELOR.ElreVia.Core.ILibraryResolutionContext ctx);
    }
}
