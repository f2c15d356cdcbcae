// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.Objects
{
    public interface IPlaceholderLibManItem2 : PELTELOR.ElreVia.LibManObject.IPlaceholderLibManItem
    {
        PELTELOR.ElreVia.LibManObject.IManagedLibrary EffectiveResolution { get; }

        System.Guid ResolverGuid { get; set; }

        string PlaceholderName { get; }
    }
}
