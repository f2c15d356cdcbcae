// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.VisualElemRepository.Profiles
{
    public interface IVersionInfo
    {
        int MajorVersion { get; }

        int MinorVersion { get; }
        bool GE(int major, int minor);
    }
}
