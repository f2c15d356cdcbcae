// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public interface IPackageInstallationContext4 : PELTELOR.ElreVia.Core.IPackageInstallationContext3
    {
        event System.EventHandler<PELTELOR.ElreVia.Core.Components.PostInstallActionProgressEventArgs> PostInstallActionProgress;

        PELTELOR.ElreVia.PackageManagement.InstallationMode Mode { get; }

        bool NeedOptionProtection { get; }

        bool HideInUI { get; }

        int[] GetSelectedComponentsWhichRequireElevation();

        void SetSelectedComponents(int[] components);
    }
}
