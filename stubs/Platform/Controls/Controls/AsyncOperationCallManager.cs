// Stand-in for the platform's controls: asks asynchronously for the licence state of an installed
// package. There is no licence server here: a store package's licence is always missing (2); a
// package from elsewhere needs none (-1).
using System;
using System.ComponentModel;
using PELTELOR.ElreVia.PackageManagement;

namespace PELTELOR.ElreVia.Controls.Controls
{
    public class AsyncOperationCallManager
    {
        const int LICENSE_NOT_REQUIRED = -1, LICENSE_MISSING = 2;

        public event AsyncCompletedEventHandler GetLicenseStateCompleted;

        /// <summary>Raises GetLicenseStateCompleted on the caller's synchronization context.</summary>
        public void GetLicenseStateAsync(IPackageInstallationInfo2 package)
        {
            AsyncOperation operation = AsyncOperationManager.CreateOperation(package);
            int nState = package.StorePackage ? LICENSE_MISSING : LICENSE_NOT_REQUIRED;
            operation.PostOperationCompleted(state =>
            {
                if (GetLicenseStateCompleted != null)
                    GetLicenseStateCompleted(this, new LicenseStateAsyncCompletedEventArgs(nState, null, false, state));
            }, package);
        }
    }
}
