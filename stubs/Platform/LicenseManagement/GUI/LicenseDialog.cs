// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.LicenseManagement.GUI
{
    public class LicenseDialog
    {
        public LicenseDialog()
        {
        }
        public void ShowDialog(PELTELOR.ElreVia.Core.Views.IWinFormWrapper frameForm)
        {
            throw new System.NotImplementedException();
        }

        public void Initialize(PELTELOR.ElreVia.Core.Online.IOnlineDevice5 onlineDevice)
        {
            throw new System.NotImplementedException();
        }
    }
}
