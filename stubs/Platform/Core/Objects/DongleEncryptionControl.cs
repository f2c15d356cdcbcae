// Stand-in for the platform (declared from what its callers use).
using System;
using System.Windows.Forms;

namespace PELTELOR.ElreVia.Core.Objects
{
    public class DongleEncryptionControl : Control
    {
        public DongleEncryptionControl()
        {
        }
        public bool Save(ref string stMessage, ref Control failedControl)
        {
            throw new NotImplementedException();
        }
    }
}
