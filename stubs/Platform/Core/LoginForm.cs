// Stand-in for the platform's login dialog of a safety terminal: the user (fixed when the caller
// says so), the password and the terminal's serial number, as the caller gives them and the user
// changes them.
using System.Drawing;
using System.Windows.Forms;

namespace PELTELOR.ElreVia.Core
{
    public class LoginForm : Form
    {
        readonly TextBox _user = new TextBox { Name = "_user" };
        readonly TextBox _password = new TextBox { Name = "_password", UseSystemPasswordChar = true };
        readonly TextBox _serialNumber = new TextBox { Name = "_serialNumber" };

        public LoginForm(string formStartProject)
        {
            Text = formStartProject;
            ClientSize = new Size(330, 150);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterParent;
            var ok = new Button { Name = "_ok", Text = "OK", DialogResult = DialogResult.OK, Location = new Point(160, 112) };
            var cancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel, Location = new Point(245, 112) };
            string[] labels = { "User:", "Password:", "Serial number:" };
            TextBox[] boxes = { _user, _password, _serialNumber };
            for (int i = 0; i < boxes.Length; i++)
            {
                Controls.Add(new Label { Text = labels[i], Location = new Point(10, 15 + 32 * i), AutoSize = true });
                boxes[i].SetBounds(130, 12 + 32 * i, 190, 22);
                Controls.Add(boxes[i]);
            }
            Controls.AddRange(new Control[] { ok, cancel });
            AcceptButton = ok;
            CancelButton = cancel;
        }

        public void GetFormData(out string stUser, out string stPassword, out string stSerialNumber)
        {
            stUser = _user.Text;
            stPassword = _password.Text;
            stSerialNumber = _serialNumber.Text;
        }

        public void SetFormData(string stUser, string stPassword, string stSlaveSerial, bool bUserReadOnly)
        {
            _user.Text = stUser;
            _password.Text = stPassword;
            _serialNumber.Text = stSlaveSerial;
            _user.ReadOnly = bUserReadOnly;
        }
    }
}
