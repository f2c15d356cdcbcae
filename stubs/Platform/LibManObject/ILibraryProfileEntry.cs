// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.LibManObject
{
    public interface ILibraryProfileEntry
    {
        System.Version CompilerVersion { get; }

        string PlaceholderName { get; }

        string Resolution { get; }

        string GroupName { get; }
    }
}
