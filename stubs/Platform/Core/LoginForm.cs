// Stand-in for the platform (declared from what its callers use).
using System;
using System.Windows.Forms;

namespace PELTELOR.ElreVia.Core
{
    public class LoginForm
    {
        public LoginForm(string formStartProject)
        {
        }
        public void GetFormData(out string stUser, out string stPassword, out string stSerialNumber)
        {
            throw new NotImplementedException();
        }

        public DialogResult ShowDialog()
        {
            throw new NotImplementedException();
        }

        public void SetFormData(string stUser, string empty, string stSlaveSerial, bool bUserReadOnly)
        {
            throw new NotImplementedException();
        }
    }
}
