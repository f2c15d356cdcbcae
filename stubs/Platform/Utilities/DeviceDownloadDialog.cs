// Stand-in for the platform (declared from what its callers use).
using System;
using System.Windows.Forms;
using PELTELOR.ElreVia.DeviceObject;

namespace PELTELOR.ElreVia.Utilities
{
    public class DeviceDownloadDialog
    {
        public DeviceDownloadDialog(DeviceDownloadItem[] arg0, IRepositorySource selectedSource)
        {
        }
        public void ShowDialog(Form arg0)
        {
            throw new NotImplementedException();
        }

        public void ShowDialog()
        {
            throw new NotImplementedException();
        }
    }
}
