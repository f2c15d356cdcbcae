// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.LibManObject
{
    public interface IExtendedLibManItemAttributes
    {
        bool PublishSymbolsInContainer { get; set; }

        bool HideWhenReferencedAsDependency { get; set; }
    }
}
