// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.VisualElemRepository.Profiles
{
    public interface IProfile
    {
        object Name { get; }
    }
}
