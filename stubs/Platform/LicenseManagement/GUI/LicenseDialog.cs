// Stand-in for the platform (declared from what its callers use).
using System;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Core.Views;

namespace PELTELOR.ElreVia.LicenseManagement.GUI
{
    public class LicenseDialog
    {
        public LicenseDialog()
        {
        }
        public void ShowDialog(IWinFormWrapper frameForm)
        {
            throw new NotImplementedException();
        }

        public void Initialize(IOnlineDevice5 onlineDevice)
        {
            throw new NotImplementedException();
        }
    }
}
