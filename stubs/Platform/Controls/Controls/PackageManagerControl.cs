// Stand-in for the platform (declared from what its callers use).
using System;
using System.Windows.Forms;
using PELTELOR.ElreVia.PackageManagement;

namespace PELTELOR.ElreVia.Controls.Controls
{
    public class PackageManagerControl : Control
    {
        public PackageManagerControl(InstallationMode mode)
        {
        }
        public bool Visible { get; set; }

        public DockStyle Dock { get; set; }

        public void SetStoreControlVisibility(bool storeConntrolVisiblity)
        {
            throw new NotImplementedException();
        }
    }
}
