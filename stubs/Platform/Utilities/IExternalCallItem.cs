// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Utilities
{
    public interface IExternalCallItem
    {
        PELTELOR.ElreVia.PackageManagement.IProcessInfo Uninstallation { get; set; }

        PELTELOR.ElreVia.PackageManagement.IProcessInfo Installation { get; set; }

        string GetKindText();
    }
}
