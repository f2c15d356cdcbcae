/*
 * Provides the dialog for adding a user or for changing an existing user's password, group and
 * password-change flags. The caller runs Initialize before showing the dialog and reads UserName,
 * Password, SelectedGroup and the two flags after OK. Three text handlers share one rule: OK is
 * enabled only while the name and password are non-blank and both password boxes match. The
 * password handler also scores the password from 0 to 5 and uses the score to index the strength
 * text and colour arrays. _bInitialized keeps the flag-dependency handler idle while Initialize
 * sets the check boxes.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core.OnlineHelp;


namespace PELTELOR.ElreVia.SecurityManager.UI
{
	[AssociatedOnlineHelpTopicAttribute("elrevia.chm::/_cds_edt_device_users_and_groups.htm")]
	public partial class UserConfigurationDialog : Form
	{
		#region private attributes

		/// <summary>
		/// Set only at the end of Initialize, so its own check-box assignments do not trigger
		/// _cbPwdCanBeChanged_CheckedChanged.
		/// </summary>
		bool _bInitialized;
		bool _bNameEditable = true;
		/// <summary>
		/// Captured right after InitializeComponent; Password compares against it to detect an
		/// unchanged box.
		/// </summary>
		string _stInitialPasswordText = string.Empty;
		string[] _passwordStrengthText = null;
		/// <summary>
		/// Indexed by the 0–5 strength score and paired entry by entry with _passwordStrengthText.
		/// </summary>
		Color[] _passwordStrengthColor = {Color.Red, Color.OrangeRed, Color.Yellow, Color.White, Color.YellowGreen, Color.LightGreen};

		#endregion

		public UserConfigurationDialog()
		{
			InitializeComponent();
			_stInitialPasswordText = _passwordTextBox.Text;
			_passwordStrengthText = new string[6];
			_passwordStrengthText[0] = Resources.OnlineUser_PasswordStrength_VeryWeak;
			_passwordStrengthText[1] = Resources.OnlineUser_PasswordStrength_Weak;
			_passwordStrengthText[2] = Resources.OnlineUser_PasswordStrength_Better;
			_passwordStrengthText[3] = Resources.OnlineUser_PasswordStrength_Medium;
			_passwordStrengthText[4] = Resources.OnlineUser_PasswordStrength_Good;
			_passwordStrengthText[5] = Resources.OnlineUser_PasswordStrength_VeryGood;
		}

		internal void Initialize(string stCaption, string stUserName, string[] stGroups, bool bIsAddingNewUser, bool bUserCanChangeFlags, bool bUserCanChangePwd, bool bUserMustChangePwd)
		{
			Text = stCaption;
			_nameTextBox.Text = stUserName;
			// Existing users keep their name; only a new user's name can be typed.
			_nameTextBox.ReadOnly = !bIsAddingNewUser;
			_nameTextBox.Enabled = bIsAddingNewUser;
			_hidePassword.Checked = true;
			this._bNameEditable = bIsAddingNewUser;
			// OK starts disabled, and only the text-change handlers enable it.
			_okButton.Enabled = false;
			_cbPwdCanBeChanged.Checked = bUserCanChangePwd;
			_cbPwdMustBeChanged.Checked = bUserMustChangePwd;
			if (!bIsAddingNewUser)
			{
				_passwordTextBox.Focus();
				_lbDefaultGroup.Visible = false;
				_comboGroup.Visible = false;
				_comboGroup.Enabled = false;

				_cbPwdCanBeChanged.Enabled = bUserCanChangeFlags;
				// Must-change is editable only when the flags are editable and the user may change
				// the password.
				_cbPwdMustBeChanged.Enabled = bUserCanChangeFlags && bUserCanChangePwd;
			}
			else
			{
				// For a new user, must-change is available and kept checked only when can-change
				// is set.
				_cbPwdMustBeChanged.Enabled = bUserCanChangePwd;
				if (!bUserCanChangePwd)
					_cbPwdMustBeChanged.Checked = false;
			}

			// This runs in both modes, so given groups re-enable the combo even when edit mode hid
			// it, and SelectedGroup then reports the first group.
			if (stGroups != null && stGroups.Length > 0)
			{
				_comboGroup.Enabled = true;
				_comboGroup.Items.AddRange(stGroups);
				_comboGroup.SelectedIndex = 0;
			}
			else
			{
				// The "-" placeholder with the combo disabled makes SelectedGroup return null.
				_comboGroup.Items.Add("-");
				_comboGroup.Enabled = false;
			}
			_bInitialized = true;
		}

		internal string UserName
		{
			get { return _nameTextBox.Text.Trim(); }
		}

		internal string Password
		{
			// An unchanged box reads as an empty string, so the caller can tell that no new
			// password was entered.
			get { return (_passwordTextBox.Text != _stInitialPasswordText) ? _passwordTextBox.Text : ""; }
		}

		internal bool UserCanChangePwd
		{
			get { return _cbPwdCanBeChanged.Checked; }
		}

		internal bool UserMustChangePwd
		{
			get { return _cbPwdMustBeChanged.Checked; }
		}

        internal string SelectedGroup
        {
            get
            {
                // Returns null when the combo is disabled, as in the "-" placeholder case.
                return (_comboGroup.Enabled && _comboGroup.SelectedItem != null) ? _comboGroup.SelectedItem.ToString() : null;
            }
        }

        /// <summary>
        /// Returns true only if at least one upper-case and one lower-case letter appear anywhere:
        /// "abcD" passes, "abcd" fails.
        /// </summary>
        private bool ContainsUpperAndLowerCase(String password)
        {
            bool containsUpperCaseLetter = false;
            bool containsLowerCaseLetter = false;

            foreach (char c in password)
            {
                if (char.IsUpper(c))
                {
                    containsUpperCaseLetter = true;
                    break;
                }
            }
            foreach (char c in password)
            {
                if (char.IsLower(c))
                {
                    containsLowerCaseLetter = true;
                    break;
                }
            }

            return containsUpperCaseLetter && containsLowerCaseLetter;
        }

        private bool ContainsNumbers(String password)
        {
            foreach (char c in password)
            {
                // char.IsNumber accepts any Unicode numeric character, not only 0–9.
                if (char.IsNumber(c))
                {
                    return true;
                }
            }
            return false;
        }

        private bool ContainsSpecialCharacters(String password)
        {
            // Anything outside ASCII letters and digits counts, including spaces and accented
            // letters.
            return System.Text.RegularExpressions.Regex.IsMatch(password, "[^a-zA-Z0-9]");
        }

        /// <summary>
        /// Scoring works as follows: 8 or more characters give 1 plus 1 each for mixed case, a
        /// digit and a special character, and 12 or more add 1 more. "Abcdef1!" scores 4 and
        /// "Abcdefgh123!" scores 5. Shorter passwords score at most 1, because the else-if chain
        /// stops at the first match, so "Ab1!" scores 1 and "" scores 0.
        /// </summary>
        private int CheckPasswordStrength(String password)
        {
            int passwordStrength = 0;

            if (password.Length >= 8)
            {
                passwordStrength++;
                if (ContainsUpperAndLowerCase(password))
                {
                    passwordStrength++;
                }
                if (ContainsNumbers(password))
                {
                    passwordStrength++;
                }
                if (ContainsSpecialCharacters(password))
                {
                    passwordStrength++;
                }
            }
            else if (ContainsUpperAndLowerCase(password))
            {
                passwordStrength++;
            }
            else if (ContainsNumbers(password))
            {
                passwordStrength++;
            }
            else if (ContainsSpecialCharacters(password))
            {
                passwordStrength++;
            }

            if (password.Length >= 12)
            {
                passwordStrength++;
            }

            return passwordStrength;
        }


		private void _nameTextBox_TextChanged(object sender, EventArgs e)
		{
			// The name and password are trimmed for the blank test, but the match compares the
			// untrimmed texts.
			_okButton.Enabled =
				_nameTextBox.Text.Trim().Length > 0 &&
				_passwordTextBox.Text.Trim().Length > 0 &&
				_passwordTextBox.Text == _confirmPasswordTextBox.Text;
		}

        private void _passwordTextBox_TextChanged(object sender, EventArgs e)
		{
			_okButton.Enabled =
				_nameTextBox.Text.Trim().Length > 0 &&
				_passwordTextBox.Text.Trim().Length > 0 &&
				_passwordTextBox.Text == _confirmPasswordTextBox.Text;

            // The score uses the trimmed text, so leading or trailing spaces do not raise it.
            int passwordStrengthIndex = CheckPasswordStrength(_passwordTextBox.Text.Trim());
            _passwordStrength.Text = _passwordStrengthText[passwordStrengthIndex];
            _passwordStrength.BackColor = _passwordStrengthColor[passwordStrengthIndex];
        }

        private void _confirmPasswordTextBox_TextChanged(object sender, EventArgs e)
		{
			_okButton.Enabled =
				_nameTextBox.Text.Trim().Length > 0 &&
				_passwordTextBox.Text.Trim().Length > 0 &&
				_passwordTextBox.Text == _confirmPasswordTextBox.Text;
		}

		private void _confirmPasswordTextBox_Enter(object sender, EventArgs e)
		{
			try
			{
				// Entering the confirmation box clears the clipboard if it holds exactly the
				// password, for example after the password was copied for pasting, and any
				// clipboard exception is ignored so the focus change never fails.
				string confirmedPassword = Clipboard.GetData(DataFormats.StringFormat) as string;
				if (confirmedPassword != null && confirmedPassword == _passwordTextBox.Text)
				{
					Clipboard.Clear();
				}
			}
			catch
			{
			}

		}

		private void _okButton_Click(object sender, EventArgs e)
		{
			// Setting DialogResult to None keeps the dialog open even though the button's own
			// DialogResult is OK.
			if (_passwordTextBox.Text != _confirmPasswordTextBox.Text || _passwordTextBox.Text == string.Empty)
			{
				DialogResult = DialogResult.None;
				return;
			}
			DialogResult = DialogResult.OK;
		}

		private void _hidePassword_CheckedChanged(object sender, EventArgs e)
		{
			// Both password boxes are masked or shown together.
			if (_hidePassword.Checked)
			{
				_passwordTextBox.UseSystemPasswordChar = true;
				_confirmPasswordTextBox.UseSystemPasswordChar = true;
			}
			else
			{
				_passwordTextBox.UseSystemPasswordChar = false;
				_confirmPasswordTextBox.UseSystemPasswordChar = false;
			}
		}

		private void _cbPwdCanBeChanged_CheckedChanged(object sender, EventArgs e)
		{
			if (!_bInitialized)
				return;
			// Clearing can-change disables and unchecks must-change, so must-change never stays
			// set without can-change.
			_cbPwdMustBeChanged.Enabled = _cbPwdCanBeChanged.Checked;
			if (!_cbPwdCanBeChanged.Checked)
				_cbPwdMustBeChanged.Checked = false;
		}

    }
}
