// Stand-in for the platform (declared from what its callers use).
using System;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.PackageManagement;

namespace PELTELOR.ElreVia.PackageManagement
{
    public interface IPackageInstallationContext4 : IPackageInstallationContext3
    {
        event EventHandler<PostInstallActionProgressEventArgs> PostInstallActionProgress;

        bool NeedOptionProtection { get; }

        bool HideInUI { get; }

        int[] GetSelectedComponentsWhichRequireElevation();

        void SetSelectedComponents(int[] components);
    }
}
