// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.LibManObject
{
    public interface IPlaceholderLibManItem4 : PELTELOR.ElreVia.DeviceObject.IPlaceholderLibManItem3, PELTELOR.ElreVia.LibManObject.ILibManItem
    {
        PELTELOR.ElreVia.LibManObject.IManagedLibrary EffectiveResolution { get; }

        string EffectiveResolutionIgnoreRedirection { get; }

        string ResolutionInfo { get; }

        string PlaceholderName { get; }

        bool RedirectedResolution { get; }
    }
}
