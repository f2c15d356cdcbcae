// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.PackageManagement
{
    public interface IProfileSelectionList
    {
        string[] Profiles { get; set; }

        bool ActiveProfileOnly { get; }

        bool Hide { get; }
    }
}
