// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Controls.Controls
{
    public class AsyncOperationCallManager
    {
        public AsyncOperationCallManager()
        {
        }
        public event System.ComponentModel.AsyncCompletedEventHandler GetLicenseStateCompleted;

        public void GetLicenseStateAsync(PELTELOR.ElreVia.PackageManagement.IPackageInstallationInfo2 pi2)
        {
            throw new System.NotImplementedException();
        }
    }
}
