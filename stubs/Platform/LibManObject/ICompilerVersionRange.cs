// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.LibManObject
{
    public interface ICompilerVersionRange
    {
        System.Version ToVersion { get; }

        System.Version FromVersion { get; }
    }
}
