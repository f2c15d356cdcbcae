// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Utilities
{
    public class DeviceDownloadDialog
    {
        public DeviceDownloadDialog(PELTELOR.ElreVia.DeviceObject.DeviceDownloadItem[] arg0, PELTELOR.ElreVia.VisualElemRepository.IRepositorySource selectedSource)
        {
        }
        public void ShowDialog(System.Windows.Forms.Form arg0)
        {
            throw new System.NotImplementedException();
        }

        public void ShowDialog()
        {
            throw new System.NotImplementedException();
        }
    }
}
