// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Controls.Controls
{
    public class PackageManagerControl : System.Windows.Forms.Control
    {
        public PackageManagerControl(PELTELOR.ElreVia.PackageManagement.InstallationMode mode)
        {
        }
        public bool Visible { get; set; }

        public System.Windows.Forms.DockStyle Dock { get; set; }

        public void SetStoreControlVisibility(bool storeConntrolVisiblity)
        {
            throw new System.NotImplementedException();
        }
    }
}
