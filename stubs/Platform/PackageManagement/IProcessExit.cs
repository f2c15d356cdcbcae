// Stand-in for the platform (declared from what its callers use).

namespace PELTELOR.ElreVia.PackageManagement
{
    public interface IProcessExit
    {
        ILocalizedString Message { get; set; }

        bool IsError { get; }

        int? Code { get; set; }
    }
}
