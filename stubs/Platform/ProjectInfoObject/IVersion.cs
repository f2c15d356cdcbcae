// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.ProjectInfoObject
{
    public interface IVersion
    {
        System.Version ToVersion();

        void FromString(string guess);
    }
}
