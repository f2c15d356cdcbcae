// Stand-in for the platform's login dialog of a device: when a device asks the online manager for
// credentials, the platform's handler (registered by the engine) shows it with the device's address
// as its subject, the user name, the password and the password manager button, and hands the dialog
// to the user management UI's password manager helper (111's PasswordManagerUIHelper, when that part
// is loaded); OK gives the credentials typed or filled in, Cancel cancels the device's request.
using System;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Core.Views;

namespace PELTELOR.ElreVia.UserManagementUI
{
    public class LoginDialog : Form, IPasswordManagerHost
    {
        class NameBox : TextBox, IUserNameTextBox
        {
        }

        class PasswordBox : TextBox, IPasswordTextBox
        {
        }

        readonly NameBox _user = new NameBox { Name = "_user" };
        readonly PasswordBox _password = new PasswordBox { Name = "_password", UseSystemPasswordChar = true };
        readonly Button _passwordManager = new Button { Name = "_passwordManager", Text = "...", Width = 30 };
        readonly string _stSubject;

        public LoginDialog(string stSubject)
        {
            _stSubject = stSubject;
            Text = "Login";
            ClientSize = new Size(360, 150);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterParent;
            var ok = new Button { Name = "_ok", Text = "OK", DialogResult = DialogResult.OK, Location = new Point(190, 112) };
            var cancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel, Location = new Point(275, 112) };
            Controls.Add(new Label { Text = "Device: " + stSubject, Location = new Point(10, 12), AutoSize = true });
            Controls.Add(new Label { Text = "User name:", Location = new Point(10, 45), AutoSize = true });
            Controls.Add(new Label { Text = "Password:", Location = new Point(10, 77), AutoSize = true });
            _user.SetBounds(100, 42, 210, 22);
            _password.SetBounds(100, 74, 210, 22);
            _passwordManager.Location = new Point(318, 41);
            Controls.AddRange(new Control[] { _user, _password, _passwordManager, ok, cancel });
            AcceptButton = ok;
            CancelButton = cancel;
            Type helper = ComponentManager.Singleton.Types.FirstOrDefault(t => t.FullName == "PELTELOR.ElreVia.UserManagementUI.PasswordManagerUIHelper");
            if (helper == null)
                _passwordManager.Visible = false;
            else
                Activator.CreateInstance(helper, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, new object[] { this }, null);
        }

        public Form Dialog
        {
            get { return this; }
        }

        public IPasswordTextBox PasswordTextBox
        {
            get { return _password; }
        }

        public IUserNameTextBox UserNameTextBox
        {
            get { return _user; }
        }

        public string Subject
        {
            get { return _stSubject; }
        }

        public Control PasswordManagerButton
        {
            get { return _passwordManager; }
        }

        /// <summary>The online manager's handler: asks the user for the device's credentials (only with a frame).</summary>
        public static void ProvideCredentials(object sender, IOnlineManagerProvideCredentialsArgs args)
        {
            var deviceArgs = args as IProvideDeviceCredentialsArgs;
            IFrame frame = SystemInstances.Engine.Frame;
            if (deviceArgs == null || frame == null)
                return;
            using (var dialog = new LoginDialog(deviceArgs.Address == null ? string.Empty : deviceArgs.Address.ToString()))
            {
                if (dialog.ShowDialog(frame as IWin32Window) == DialogResult.OK)
                    deviceArgs.Credentials = new UserPasswordCredentials { Username = dialog._user.Text, Password = dialog._password.Text };
                else
                    args.Cancel(new OperationCanceledException());
            }
        }
    }
}
