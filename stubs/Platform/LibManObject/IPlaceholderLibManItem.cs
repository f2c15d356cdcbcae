// Stand-in for the platform (declared from what its callers use).

namespace PELTELOR.ElreVia.LibManObject
{
    public interface IPlaceholderLibManItem : ILibManItem
    {
        string DefaultResolution { get; set; }

        IManagedLibrary EffectiveResolution { get; }

        string PlaceholderName { get; }
    }
}
