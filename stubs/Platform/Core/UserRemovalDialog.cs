// Stand-in for the platform (declared from what its callers use).
using System;
using System.Windows.Forms;

namespace PELTELOR.ElreVia.Core
{
    public class UserRemovalDialog
    {
        public UserRemovalDialog()
        {
        }
        public string Password { get; set; }

        public string UserName { get; set; }

        public DialogResult ShowDialog(IWin32Window arg0)
        {
            throw new NotImplementedException();
        }

        public void Initialize(string stCaption, string[] stUserNames, bool bEnablePassword)
        {
            throw new NotImplementedException();
        }
    }
}
