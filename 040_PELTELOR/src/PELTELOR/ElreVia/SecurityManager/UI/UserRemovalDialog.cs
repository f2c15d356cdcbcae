/*
 * Collects a user name from a fixed drop-down and, where asked for, a password, for a caller that
 * shows it modally and reads UserName and Password after OK. Initialize must run before the dialog
 * is shown: it sets the caption, fills the names, selects the first one and decides whether the
 * password row appears. Password returns null whenever that row was hidden, so a caller can tell a
 * password not asked for from an empty one.
 */
using System;
using System.Windows.Forms;

namespace PELTELOR.ElreVia.SecurityManager.UI
{
    /// <summary>
    /// Asks which user to remove and, where the device wants it, the password that allows it.
    /// </summary>
    public class UserRemovalDialog : Form
    {
        /// <summary>
        /// DropDownList allows only listed entries, so UserName is one of the names given to
        /// Initialize, or null when nothing is selected.
        /// </summary>
        private readonly ComboBox _comboUser = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList, Width = 260 };
        private readonly TextBox _passwordTextBox = new TextBox { UseSystemPasswordChar = true, Width = 260 };
        private readonly Label _passwordLabel = new Label { Text = Resources.UserRemoval_Password, AutoSize = true };
        private readonly Button _okButton = new Button { Text = Resources.Generic_OK, DialogResult = DialogResult.OK };
        private bool _bEnablePassword;

        public UserRemovalDialog()
        {
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterParent;
            var cancel = new Button { Text = Resources.Generic_Cancel, DialogResult = DialogResult.Cancel };
            var layout = new FlowLayoutPanel { Dock = DockStyle.Fill, FlowDirection = FlowDirection.TopDown, Padding = new Padding(8) };
            layout.Controls.Add(new Label { Text = Resources.UserRemoval_User, AutoSize = true });
            layout.Controls.Add(_comboUser);
            layout.Controls.Add(_passwordLabel);
            layout.Controls.Add(_passwordTextBox);
            var buttons = new FlowLayoutPanel { FlowDirection = FlowDirection.RightToLeft, Width = 260, Height = 32 };
            buttons.Controls.Add(cancel);
            buttons.Controls.Add(_okButton);
            layout.Controls.Add(buttons);
            Controls.Add(layout);
            ClientSize = new System.Drawing.Size(280, 170);
            AcceptButton = _okButton;
            CancelButton = cancel;
            // OK stays enabled only while a name is selected.
            _comboUser.SelectedIndexChanged += delegate { _okButton.Enabled = _comboUser.SelectedItem != null; };
        }

        internal void Initialize(string stCaption, string[] stUserNames, bool bEnablePassword)
        {
            Text = stCaption;
            _comboUser.Items.Clear();
            _comboUser.Items.AddRange(stUserNames);
            // Selecting index 0 requires at least one name; the change also raises
            // SelectedIndexChanged, which enables OK.
            _comboUser.SelectedIndex = 0;
            // Password checks this flag rather than the box's visibility.
            _bEnablePassword = bEnablePassword;
            _passwordLabel.Visible = bEnablePassword;
            _passwordTextBox.Visible = bEnablePassword;
        }

        /// <summary>The user chosen.</summary>
        internal string UserName
        {
            get { return _comboUser.SelectedItem as string; }
        }

        /// <summary>The password typed; null where none was asked for.</summary>
        internal string Password
        {
            get { return _bEnablePassword ? _passwordTextBox.Text : null; }
        }
    }
}
