// Stand-in for the platform (declared from what its callers use).
using System;
using System.ComponentModel;
using PELTELOR.ElreVia.PackageManagement;

namespace PELTELOR.ElreVia.Controls.Controls
{
    public class AsyncOperationCallManager
    {
        public AsyncOperationCallManager()
        {
        }
        public event AsyncCompletedEventHandler GetLicenseStateCompleted;

        public void GetLicenseStateAsync(IPackageInstallationInfo2 pi2)
        {
            throw new NotImplementedException();
        }
    }
}
