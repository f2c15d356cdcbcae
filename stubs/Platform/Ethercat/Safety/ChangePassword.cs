// Stand-in for the platform's dialog that sets the password of a user of the safety terminal: the
// user's name (given and fixed when an existing user's password changes, typed for a new user) and
// the new password, typed twice; OK only while a name is there and both passwords match.
using System.Drawing;
using System.Windows.Forms;

namespace PELTELOR.ElreVia.Ethercat.Safety
{
    public class ChangePassword : Form
    {
        readonly TextBox _user = new TextBox { Name = "_user" };
        readonly TextBox _password = new TextBox { Name = "_password", UseSystemPasswordChar = true };
        readonly TextBox _confirm = new TextBox { Name = "_confirm", UseSystemPasswordChar = true };
        readonly Button _ok = new Button { Name = "_ok", Text = "OK", DialogResult = DialogResult.OK };

        public ChangePassword(string stUser, bool bUserFixed)
        {
            Text = "Password";
            ClientSize = new Size(330, 150);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterParent;
            var cancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel, Location = new Point(245, 112) };
            _ok.Location = new Point(160, 112);
            string[] labels = { "User:", "New password:", "Confirm password:" };
            TextBox[] boxes = { _user, _password, _confirm };
            for (int i = 0; i < boxes.Length; i++)
            {
                Controls.Add(new Label { Text = labels[i], Location = new Point(10, 15 + 32 * i), AutoSize = true });
                boxes[i].SetBounds(130, 12 + 32 * i, 190, 22);
                boxes[i].TextChanged += delegate { _ok.Enabled = _user.Text.Length > 0 && _password.Text == _confirm.Text; };
                Controls.Add(boxes[i]);
            }
            Controls.AddRange(new Control[] { _ok, cancel });
            AcceptButton = _ok;
            CancelButton = cancel;
            _user.Text = stUser ?? string.Empty;
            _user.ReadOnly = bUserFixed;
            _ok.Enabled = _user.Text.Length > 0;
        }

        public string GetPassword
        {
            get { return _password.Text; }
        }

        public string GetUser
        {
            get { return _user.Text; }
        }
    }
}
