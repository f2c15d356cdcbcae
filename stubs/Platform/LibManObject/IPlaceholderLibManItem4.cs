// Stand-in for the platform (declared from what its callers use).
using PELTELOR.ElreVia.DeviceObject;

namespace PELTELOR.ElreVia.LibManObject
{
    public interface IPlaceholderLibManItem4 : IPlaceholderLibManItem3, ILibManItem
    {
        IManagedLibrary EffectiveResolution { get; }

        string EffectiveResolutionIgnoreRedirection { get; }

        string ResolutionInfo { get; }

        string PlaceholderName { get; }

        bool RedirectedResolution { get; }
    }
}
