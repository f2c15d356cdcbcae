using System.Windows.Forms;
using PELTELOR.ElreVia.OnlineCommands;
using Xunit;

namespace Tests.P080
{
    public class OnlineUserDialogTests
    {
        /// <summary>
        /// Adding a user: the strength of the password is rated as it is typed, and OK is enabled
        /// once name and password are given and the confirmation matches; the group "Everyone"
        /// may go without a password.
        /// </summary>
        [Fact]
        public void ThePasswordIsRatedAndConfirmed()
        {
            using (OnlineUserDialog dialog = new OnlineUserDialog())
            {
                dialog.Initialize("Add user", string.Empty, true, true);
                Control name = dialog.Controls["_nameTextBox"], password = dialog.Controls["_passwordTextBox"];
                Control confirm = dialog.Controls["_confirmPasswordTextBox"], strength = dialog.Controls["_passwordStrength"];
                Control ok = dialog.Controls["_okButton"];

                name.Text = "Operator";
                password.Text = "secret";
                Assert.Equal("Very weak", strength.Text);
                password.Text = "Secret12";
                Assert.Equal("Medium", strength.Text);
                password.Text = "Secret12!abc";
                Assert.Equal("Very good", strength.Text);
                Assert.False(ok.Enabled);
                confirm.Text = "Secret12!abc";
                Assert.True(ok.Enabled);
                Assert.Equal("Secret12!abc", dialog.Password);

                password.Text = string.Empty;
                confirm.Text = string.Empty;
                Assert.False(ok.Enabled);
                name.Text = "Everyone";
                Assert.True(ok.Enabled);
            }
        }
    }
}
