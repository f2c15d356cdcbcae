/*
 * Drives PasswordManagerUIHelper against a small login form that implements IPasswordManagerHost,
 * together with the password manager instance held by the component manager. The helper's private
 * click handlers are called by reflection, and its modal dialogs are answered from a timer that is
 * registered before the call that shows them. The password manager is cleared on setup and
 * teardown. Teardown also resets the helper's private static MasterPassword, which otherwise
 * carries the unlocked master password into later tests. One test connects a simulated device
 * through a local gateway to see the password manager fill the device login dialog.
 */
using System;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.UserManagement;
using PELTELOR.ElreVia.UserManagementUI;
using Xunit;

namespace Tests.P111
{
    /// <summary>The password manager button of a login dialog (111) over the platform's password manager.</summary>
    [Collection("Projects of the engine")]
    public class PasswordManagerUITests : IDisposable
    {
        /// <summary>
        /// Empty subclasses that let plain text boxes satisfy the interfaces the host must expose.
        /// </summary>
        class NameBox : TextBox, IUserNameTextBox { }

        class PasswordBox : TextBox, IPasswordTextBox { }

        /// <summary>A login dialog of a caller, as the user management hands it to the helper.</summary>
        class LoginDialog : Form, IPasswordManagerHost
        {
            readonly NameBox _name = new NameBox();
            readonly PasswordBox _password = new PasswordBox();
            readonly Button _button = new Button();

            public LoginDialog()
            {
                Controls.AddRange(new Control[] { _name, _password, _button });
            }

            public Form Dialog { get { return this; } }
            public IPasswordTextBox PasswordTextBox { get { return _password; } }
            public IUserNameTextBox UserNameTextBox { get { return _name; } }
            /// <summary>
            /// Fixed subject under which credentials are saved and looked up, as
            /// GetPassword("PLC1", ...) below shows.
            /// </summary>
            public string Subject { get { return "PLC1"; } }
            public Control PasswordManagerButton { get { return _button; } }
        }

        readonly IPasswordManager _mgr;
        readonly LoginDialog _login = new LoginDialog();

        public PasswordManagerUITests()
        {
            SystemInstances.Engine.Initialize();
            _mgr = ComponentManager.Singleton.GetSystemInstance<IPasswordManager>();
            _mgr.Clear();
            // The form is shown so that it is open while the helper works on it.
            _login.Show();
        }

        public void Dispose()
        {
            _login.Dispose();
            _mgr.Clear();
            // A null master password makes the next test start locked again.
            typeof(PasswordManagerUIHelper).GetProperty("MasterPassword", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
        }

        static void Run(PasswordManagerUIHelper helper, string stHandler, object sender = null)
        {
            // The handlers are private instance methods taking (sender, EventArgs); sender is null
            // unless a menu item is passed.
            typeof(PasswordManagerUIHelper).GetMethod(stHandler, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(helper, new[] { sender, EventArgs.Empty });
        }

        /// <summary>Answers the next modal dialog once it is shown.</summary>
        static void Answer(Action<Form> answer)
        {
            // The first tick that finds a modal form disposes the timer, so the answer runs once.
            // It must be registered before the blocking call that shows the dialog.
            var timer = new Timer { Interval = 50 };
            timer.Tick += (sender, e) =>
            {
                Form dialog = Application.OpenForms.Cast<Form>().LastOrDefault(f => f.Modal);
                if (dialog == null)
                    return;
                timer.Dispose();
                answer(dialog);
            };
            timer.Start();
        }

        static void Type(Form dialog, string stControl, string stText)
        {
            // Searches all nested controls. Single throws if the name is missing or appears twice.
            dialog.Controls.Find(stControl, true).Single().Text = stText;
        }

        /// <summary>
        /// PerformClick raises the button's click just as a user would.
        /// </summary>
        static void Click(Form dialog, string stButton)
        {
            ((Button)dialog.Controls.Find(stButton, true).Single()).PerformClick();
        }

        [Fact]
        public void SavedCredentialsFillTheNextLoginOfTheSubject()
        {
            // The credentials entered in the login dialog are what the save handler stores.
            _login.UserNameTextBox.Text = "admin";
            _login.PasswordTextBox.Text = "secret";
            var helper = new PasswordManagerUIHelper(_login);
            // No master password yet: the setup dialog asks for one twice and keeps a mismatch open.
            Answer(dialog =>
            {
                Type(dialog, "_masterPasswordTextBox", "m1");
                Type(dialog, "_confirmMasterPasswordTextBox", "m2");
                Click(dialog, "_okButton");
                // Different entries m1 and m2 keep the setup dialog open; OK only closes it once
                // the confirmation also reads m1.
                Assert.True(dialog.Visible);
                Type(dialog, "_confirmMasterPasswordTextBox", "m1");
                Click(dialog, "_okButton");
            });
            Run(helper, "OnSaveCredentialsClick");
            Assert.True(_mgr.CheckMasterPassword("m1"));
            // The password is stored under subject and user name and can be read back with the
            // master password.
            Assert.Equal("secret", _mgr.GetPassword("PLC1", "admin", "m1"));

            // The master password is kept: the next login of the subject is filled in.
            using (var next = new LoginDialog())
            {
                // The constructor alone fills both boxes when the subject has exactly one stored
                // user, because the master password is still remembered.
                new PasswordManagerUIHelper(next);
                Assert.Equal(new[] { "admin", "secret" }, new[] { next.UserNameTextBox.Text, next.PasswordTextBox.Text });
            }
            // With two users stored nothing is filled in; choosing one fills it and closes with OK.
            _mgr.SetPassword("PLC1", "guest", "g", "m1");
            using (var next = new LoginDialog())
            {
                var nextHelper = new PasswordManagerUIHelper(next);
                Assert.Equal("", next.UserNameTextBox.Text);
                // The menu item's Tag carries the user name to fill in.
                Run(nextHelper, "OnUseCredentialsClick", new ToolStripMenuItem { Tag = "guest" });
                Assert.Equal(new[] { "guest", "g" }, new[] { next.UserNameTextBox.Text, next.PasswordTextBox.Text });
                // Choosing a user also sets OK as the login form's result.
                Assert.Equal(DialogResult.OK, next.DialogResult);
            }
        }

        [Fact]
        public void ADeviceWithUsersAsksForCredentialsInTheLoginDialogWhichThePasswordManagerFillsIn()
        {
            _mgr.ChangeMasterPassword("", "m1");
            // The subject is the simulated device's address, which the shown login dialog needs in
            // order to find admin's password.
            _mgr.SetPassword("0000.0111", "admin", "secret", "m1");
            // Presetting the remembered master password means no master password prompt appears
            // before the login dialog.
            typeof(PasswordManagerUIHelper).GetProperty("MasterPassword", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, "m1");
            var onlineMgr = (PELTELOR.ElreVia.Core.Online.IOnlineManager3)SystemInstances.OnlineMgr;
            var driver = onlineMgr.GetGatewayDrivers().Single(d => d.DriverGuid == PELTELOR.ElreVia.Core.Online.GwClient.LocalGatewayDriver.DRIVER_GUID);
            var gateway = onlineMgr.AddGateway("Tests111", driver.DriverGuid, driver.CreateParams());
            var plc = PELTELOR.ElreVia.Core.Online.GwClient.SimulatedDevice.Add("0000.0111", "Plc111");
            var frame = new PELTELOR.ElreVia.Core.Host.Frame();
            SystemInstances.Engine.Frame = frame;
            try
            {
                var device = onlineMgr.CreateOnlineDevice("Tests111", driver.CreateDeviceAddress("0000.0111"));
                device.Connect();
                // The device's user management, as 020's page downloads it.
                var users = new PELTELOR.ElreVia.OnlineManager.DeviceUserManagement(device);
                var doc = new System.Xml.XmlDocument();
                doc.LoadXml("<DeviceUserManagement><UserList Flags='4'><User Name='admin' Flags='1'/></UserList><GroupList Flags='4'/></DeviceUserManagement>");
                users.Load(doc.DocumentElement);
                users.Download();
                device.Disconnect();
                Assert.Equal(new[] { "admin" }, plc.Users);

                string[] shown = null;
                // Registered before Connect, which shows the login dialog modally. The answer
                // records the prefilled fields and confirms.
                Answer(dialog =>
                {
                    shown = new[] { "_user", "_password" }.Select(n => dialog.Controls.Find(n, true).Single().Text).ToArray();
                    Assert.True(dialog.Controls.Find("_passwordManager", true).Single().Visible);
                    Click(dialog, "_ok");
                });
                device.Connect();
                // The fields were filled from the password manager, and the login with them
                // succeeded.
                Assert.Equal(new[] { "admin", "secret" }, shown);
                Assert.True(device.IsConnected);
                device.Disconnect();
            }
            finally
            {
                SystemInstances.Engine.Frame = null;
                frame.Dispose();
                // Removes the simulated device and the gateway even when an assertion fails.
                PELTELOR.ElreVia.Core.Online.GwClient.SimulatedDevice.Remove(plc);
                onlineMgr.RemoveGateway(gateway.GatewayGuid);
            }
        }

        [Fact]
        public void TheLoginAcceptsOnlyTheMasterPasswordAndAnEmptyUserIsNotSaved()
        {
            _mgr.ChangeMasterPassword("", "m1");
            var helper = new PasswordManagerUIHelper(_login);
            Answer(dialog =>
            {
                // OK stays disabled until the text equals the master password.
                Button ok = (Button)dialog.Controls.Find("_okButton", true).Single();
                Type(dialog, "_textBox", "wrong");
                Assert.False(ok.Enabled);
                Type(dialog, "_textBox", "m1");
                Assert.True(ok.Enabled);
                ok.PerformClick();
            });
            // _login has empty boxes in this test, so nothing is stored for PLC1.
            Run(helper, "OnSaveCredentialsClick");
            Assert.Empty(_mgr.GetUsers("PLC1"));

            // The list of the password manager shows the entries sorted, the password only when revealed.
            _mgr.SetPassword("b", "x", "pb", "m1");
            _mgr.SetPassword("A", "y", "pa", "m1");
            using (var list = new PasswordManagerDialog())
            {
                list.Initialize("m1");
                // Reads the entry nodes in display order from the sentinel of the list's model.
                var entries = Enumerable.Range(0, list.Model.Sentinel.ChildCount).Select(i => (PasswordManagerEntryNode)list.Model.Sentinel.GetChild(i)).ToList();
                Assert.Equal(new[] { "A", "b" }, entries.Select(e => e.Subject));
                // Column 2 holds the password, masked as ten asterisks until revealed.
                Assert.Equal("**********", entries[0].GetValue(2));
                // Clicking the reveal column of an entry shows its clear password.
                list.ClickCell(entries[0], PasswordManagerDialog.COLUMN_REVEAL);
                Assert.Equal("pa", entries[0].GetValue(2));
            }
        }
    }
}
