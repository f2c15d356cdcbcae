// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public class LoginForm
    {
        public LoginForm(string formStartProject)
        {
        }
        public void GetFormData(out string stUser, out string stPassword, out string stSerialNumber)
        {
            throw new System.NotImplementedException();
        }

        public System.Windows.Forms.DialogResult ShowDialog()
        {
            throw new System.NotImplementedException();
        }

        public void SetFormData(string stUser, string empty, string stSlaveSerial, bool bUserReadOnly)
        {
            throw new System.NotImplementedException();
        }
    }
}
