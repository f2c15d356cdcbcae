// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public class UserRemovalDialog
    {
        public UserRemovalDialog()
        {
        }
        public string Password { get; set; }

        public string UserName { get; set; }

        public System.Windows.Forms.DialogResult ShowDialog(System.Windows.Forms.IWin32Window arg0)
        {
            throw new System.NotImplementedException();
        }

        public void Initialize(string stCaption, string[] stUserNames, bool bEnablePassword)
        {
            throw new System.NotImplementedException();
        }
    }
}
