/*
 * A Windows Forms dialog that collects a user name and a password, with an optional confirmation
 * field and a live password-strength indicator. After construction, Initialize sets the caption
 * and the name, and two flags: whether the name can be edited and whether the password must be
 * confirmed. Those flags decide which controls are active, how the TextChanged handlers enable OK,
 * and which help page GetOnlineHelpUrl returns. CheckPasswordStrength gives a rating from 0 to 5
 * that indexes two parallel arrays of localized labels and colors. After OK, callers read the
 * trimmed UserName and the Password.
 */
using System.Text.RegularExpressions;
using System.Windows.Forms;

using System;
using System.Drawing;

using PELTELOR.ElreVia.Core.OnlineHelp;

namespace PELTELOR.ElreVia.OnlineCommands
{
	public class OnlineUserDialog : System.Windows.Forms.Form, IHasAssociatedOnlineHelpTopic
    {		
        #region constants
        /// <summary>
        /// When the trimmed name equals this value, the name handler enables OK whatever the
        /// passwords are. The password handler then only requires the password and the confirmation
        /// to match, so an empty password is accepted.
        /// </summary>
        const string GROUP_EVERYONE = "Everyone";
        #endregion

        #region members
        /// <summary>
        /// Holds the password box text as it was right after InitializeComponent. Password compares
        /// against it so that an unedited box reads as empty.
        /// </summary>
        private string _stInitialPasswordText;
        /// <summary>
        /// Six localized labels, one for each rating 0 to 5 from CheckPasswordStrength, in the same
        /// order as _passwordStrengthColor.
        /// </summary>
        private string[] _passwordStrengthText;


		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;
        private TextBox _nameTextBox;
        private Button _cancelButton;
        private Button _okButton;
        private TextBox _passwordTextBox;
        private CheckBox _hidePassword;
        private TextBox _passwordStrength;
        private Label _passwordStrengthLabel;
        private Label _confirmPasswordLabel;
        private TextBox _confirmPasswordTextBox;
        private bool _bPasswordConfirmation = true;
        private bool _bNameEditable = true;
        /// <summary>
        /// Background colors indexed by the same 0 to 5 rating as _passwordStrengthText. The two
        /// arrays must keep the same length and order.
        /// </summary>
        private Color[] _passwordStrengthColor = new Color[] {Color.Red, Color.OrangeRed, Color.Yellow, Color.White, Color.YellowGreen, Color.LightGreen};
        #endregion
		public OnlineUserDialog()
		{
			InitializeComponent();
            // Captured before any user input, so it reflects only the resource-applied text.
            _stInitialPasswordText = _passwordTextBox.Text;
            _passwordStrengthText = new string[6] { 
                APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "OnlineUser_PasswordStrength_VeryWeak"),
                APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "OnlineUser_PasswordStrength_Weak"),
                APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "OnlineUser_PasswordStrength_Better"),
                APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "OnlineUser_PasswordStrength_Medium"),
                APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "OnlineUser_PasswordStrength_Good"),
                APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "OnlineUser_PasswordStrength_VeryGood")
            };
		}

        /// <summary>
        /// In non-confirmation mode, the strength display and the confirmation field are disabled
        /// and OK is enabled at once. In confirmation mode, they are made visible and OK stays
        /// disabled until the TextChanged handlers see valid input.
        /// </summary>
        internal void Initialize(string stCaption, string stUserName, bool bNameEditable, bool bPasswordConfirmation)
        {
            this.Text = stCaption;
            _nameTextBox.Text = stUserName;
            _nameTextBox.ReadOnly = !bNameEditable;
            _nameTextBox.Enabled = bNameEditable;
            _hidePassword.Checked = true;
            _bPasswordConfirmation = bPasswordConfirmation;
            _bNameEditable = bNameEditable;
            if (!bPasswordConfirmation)
            {
                _passwordStrength.BackColor = SystemColors.Control;
                _passwordStrength.Text = string.Empty;
                _passwordStrengthLabel.Enabled = false;
                _passwordStrength.Enabled = false;
                _confirmPasswordTextBox.Enabled = false;
                _confirmPasswordLabel.Enabled = false;
                _okButton.Enabled = true;
            }
            else
            {
                _passwordStrengthLabel.Visible = true;
                _passwordStrength.Visible = true;
                _confirmPasswordTextBox.Visible = true;
                _confirmPasswordLabel.Visible = true;
                _okButton.Enabled = false;
            }
            // Focus skips to the password box when the name is fixed or prefilled. With an
            // editable empty name, for example a call of (caption, "", true, true), focus is not
            // moved.
            if (!bNameEditable || stUserName != "")
                _passwordTextBox.Focus();
        }

        internal string UserName
        {
            // Trimmed here, matching the trimmed checks that enable OK.
            get { return _nameTextBox.Text.Trim(); }
        }

        internal string Password
        {
            get 
            {
                // Returns the text untrimmed, unlike the strength rating, which trims it first.
                if (_passwordTextBox.Text == _stInitialPasswordText)
                    return string.Empty;
                else
                    return _passwordTextBox.Text; 
            }
        }

        /// <summary>
        /// Runs two independent scans and needs at least one uppercase and one lowercase character.
        /// Char.IsUpper and Char.IsLower also accept non-ASCII letters.
        /// </summary>
        private bool ContainsUpperAndLowerCase(string password)
        {
            bool bContainsUpperCase = false;
            foreach (char ch in password)
                if (Char.IsUpper(ch))
                {
                    bContainsUpperCase = true;
                    break;
                }
            bool bContainsLowerCase = false;
            foreach (char ch in password)
                if (Char.IsLower(ch))
                {
                    bContainsLowerCase = true;
                    break;
                }
            return bContainsUpperCase && bContainsLowerCase;
        }

        /// <summary>
        /// Char.IsNumber counts any Unicode numeric character, not just 0 to 9.
        /// </summary>
        private bool ContainsNumbers(string password)
        {
            foreach (char ch in password)
                if (Char.IsNumber(ch))
                    return true;
            return false;
        }

        private bool ContainsSpecialCharacters(string password)
        {
            // Anything outside ASCII letters and digits matches, including spaces and non-ASCII
            // letters. For example, 'é' counts both as lowercase and as special.
            return Regex.IsMatch(password, @"[^a-zA-Z0-9]");
        }

        /// <summary>
        /// Determines the strength of a password
        /// </summary>
        /// <param name="password"></param>
        /// <returns>0...VeryWeak, 1...Weak, 2...Better, 3...Medium, 4...Good, 5...VeryGood</returns>
        private int CheckPasswordStrength(string password)
        {
            // Long passwords (8 or more) earn one point for length and one for each character
            // class. Short ones earn at most one point, and 12 or more characters adds one more,
            // so the result is always 0 to 5. Examples: "abc" gives 0; "Abcdefg1" gives 1+1+1 = 3
            // (Medium); "Abcdefgh1!xyz" gives 1+1+1+1+1 = 5.
            int iStrength = 0;
            if (password.Length >= 8)
            {
                //at least eight characters
                iStrength++;
                if (ContainsUpperAndLowerCase(password))
                    iStrength++;
                if (ContainsNumbers(password))
                    iStrength++;
                if (ContainsSpecialCharacters(password))
                    iStrength++;
            }
            else
            {
                // The else-if chain stops at the first class found, so a short password scores 0
                // or 1.
                if (ContainsUpperAndLowerCase(password))
                    iStrength++;
                else if (ContainsNumbers(password))
                    iStrength++;
                else if (ContainsSpecialCharacters(password))
                    iStrength++;
            }
            if (password.Length >= 12)
                iStrength++; //strong length 
            return iStrength;
        }

        private void _nameTextBox_TextChanged(object sender, EventArgs e)
        {
            // Otherwise, OK needs a non-blank name, a non-blank password and an exact match with
            // the confirmation.
            if(_nameTextBox.Text.Trim() == GROUP_EVERYONE)
                _okButton.Enabled = true;
            else
                _okButton.Enabled = _nameTextBox.Text.Trim().Length > 0 && _passwordTextBox.Text.Trim().Length > 0 && _passwordTextBox.Text == _confirmPasswordTextBox.Text;
        }

        private void _passwordTextBox_TextChanged(object sender, EventArgs e)
        {
            // Without confirmation, OK stays enabled and the strength display is not updated.
            if (!_bPasswordConfirmation)
            {
                _okButton.Enabled = true;
                return;
            }
            else
            {
                if(_nameTextBox.Text.Trim() == GROUP_EVERYONE)
                    _okButton.Enabled = _passwordTextBox.Text == _confirmPasswordTextBox.Text;
                else
                    _okButton.Enabled = _nameTextBox.Text.Trim().Length > 0 && _passwordTextBox.Text.Trim().Length > 0 && _passwordTextBox.Text == _confirmPasswordTextBox.Text;
            }

            // Rated on the trimmed text, so spaces at the ends do not count. The 0 to 5 result
            // indexes both arrays.
            int iStrength = CheckPasswordStrength(_passwordTextBox.Text.Trim());
            _passwordStrength.Text = _passwordStrengthText[iStrength];
            _passwordStrength.BackColor = _passwordStrengthColor[iStrength];
        }

        private void _confirmPasswordTextBox_TextChanged(object sender, EventArgs e)
        {
            // Applies only the general rule, with no special case for the Everyone name.
            _okButton.Enabled = _nameTextBox.Text.Trim().Length > 0 && _passwordTextBox.Text.Trim().Length > 0 && _passwordTextBox.Text == _confirmPasswordTextBox.Text;
        }

        private void _confirmPasswordTextBox_Enter(object sender, EventArgs e)
        {
            try
            {
                // When focus enters the confirmation field and the clipboard holds exactly the
                // password, the clipboard is cleared, so the password cannot simply be pasted in.
                // Any exception from clipboard access is swallowed.
                string clipboardData = Clipboard.GetData(DataFormats.StringFormat) as string;
                if (clipboardData != null)
                    if (clipboardData == _passwordTextBox.Text)
                        Clipboard.Clear();
            }
            catch { }
        
        }

        /// <summary>
        /// The designer gives the OK button DialogResult.OK, and it is also the AcceptButton, so
        /// Enter ends up here.
        /// </summary>
        private void _okButton_Click(object sender, EventArgs e)
        {
            if (_bPasswordConfirmation)
                if (_passwordTextBox.Text != _confirmPasswordTextBox.Text)
                {
                    // Setting None keeps the form open when confirmation is required and the two
                    // entries differ.
                    this.DialogResult = DialogResult.None;
                    return;
                }
            this.DialogResult = DialogResult.OK;
        }

        private void _hidePassword_CheckedChanged(object sender, EventArgs e)
        {
            // Masks or shows both password boxes together.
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

        #region IHasAssociatedOnlineHelpTopic Members

        public string GetOnlineHelpKeyword()
        {
            // No keyword is given; help is found through GetOnlineHelpUrl.
            return null;
        }

        public string GetOnlineHelpUrl()
        {
            // Picks one of three pages by mode: confirmation with an editable name, confirmation
            // with a fixed name, or no confirmation.
            if (_bPasswordConfirmation && _bNameEditable)
                return "elrevia.chm::/_cds_cmd_add_online_user.htm";
            else if (_bPasswordConfirmation && !_bNameEditable)
                return "elrevia.chm::/_cds_cmd_remove_online_user.htm";
            else
                return "elrevia.chm::/_cds_cmd_change_password_online_user.htm";
        }

        #endregion

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				// components holds designer-created components and is disposed only on explicit
				// disposal.
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}
		#region Vom Windows Form-Designer generierter Code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(OnlineUserDialog));
            this._nameTextBox = new System.Windows.Forms.TextBox();
            this._cancelButton = new System.Windows.Forms.Button();
            this._okButton = new System.Windows.Forms.Button();
            this._passwordTextBox = new System.Windows.Forms.TextBox();
            this._hidePassword = new System.Windows.Forms.CheckBox();
            this._passwordStrength = new System.Windows.Forms.TextBox();
            this._passwordStrengthLabel = new System.Windows.Forms.Label();
            this._confirmPasswordLabel = new System.Windows.Forms.Label();
            this._confirmPasswordTextBox = new System.Windows.Forms.TextBox();
            System.Windows.Forms.Label label1 = new System.Windows.Forms.Label();
            System.Windows.Forms.Label label2 = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // label1
            // 
            resources.ApplyResources(label1, "label1");
            label1.Name = "label1";
            // 
            // label2
            // 
            resources.ApplyResources(label2, "label2");
            label2.Name = "label2";
            // 
            // _nameTextBox
            // 
            resources.ApplyResources(this._nameTextBox, "_nameTextBox");
            this._nameTextBox.Name = "_nameTextBox";
            this._nameTextBox.TextChanged += new System.EventHandler(this._nameTextBox_TextChanged);
            // 
            // _cancelButton
            // 
            this._cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            resources.ApplyResources(this._cancelButton, "_cancelButton");
            this._cancelButton.Name = "_cancelButton";
            this._cancelButton.UseVisualStyleBackColor = true;
            // 
            // _okButton
            // 
            this._okButton.DialogResult = System.Windows.Forms.DialogResult.OK;
            resources.ApplyResources(this._okButton, "_okButton");
            this._okButton.Name = "_okButton";
            this._okButton.UseVisualStyleBackColor = true;
            this._okButton.Click += new System.EventHandler(this._okButton_Click);
            // 
            // _passwordTextBox
            // 
            resources.ApplyResources(this._passwordTextBox, "_passwordTextBox");
            this._passwordTextBox.Name = "_passwordTextBox";
            this._passwordTextBox.UseSystemPasswordChar = true;
            this._passwordTextBox.TextChanged += new System.EventHandler(this._passwordTextBox_TextChanged);
            // 
            // _hidePassword
            // 
            resources.ApplyResources(this._hidePassword, "_hidePassword");
            this._hidePassword.Name = "_hidePassword";
            this._hidePassword.UseVisualStyleBackColor = true;
            this._hidePassword.CheckedChanged += new System.EventHandler(this._hidePassword_CheckedChanged);
            // 
            // _passwordStrength
            // 
            this._passwordStrength.BackColor = System.Drawing.Color.Red;
            this._passwordStrength.ForeColor = System.Drawing.SystemColors.WindowText;
            resources.ApplyResources(this._passwordStrength, "_passwordStrength");
            this._passwordStrength.Name = "_passwordStrength";
            this._passwordStrength.ReadOnly = true;
            // 
            // _passwordStrengthLabel
            // 
            resources.ApplyResources(this._passwordStrengthLabel, "_passwordStrengthLabel");
            this._passwordStrengthLabel.Name = "_passwordStrengthLabel";
            // 
            // _confirmPasswordLabel
            // 
            resources.ApplyResources(this._confirmPasswordLabel, "_confirmPasswordLabel");
            this._confirmPasswordLabel.Name = "_confirmPasswordLabel";
            // 
            // _confirmPasswordTextBox
            // 
            resources.ApplyResources(this._confirmPasswordTextBox, "_confirmPasswordTextBox");
            this._confirmPasswordTextBox.Name = "_confirmPasswordTextBox";
            this._confirmPasswordTextBox.UseSystemPasswordChar = true;
            this._confirmPasswordTextBox.TextChanged += new System.EventHandler(this._confirmPasswordTextBox_TextChanged);
            this._confirmPasswordTextBox.Enter += new System.EventHandler(this._confirmPasswordTextBox_Enter);
            // 
            // OnlineUserDialog
            // 
            this.AcceptButton = this._okButton;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this._cancelButton;
            this.Controls.Add(this._confirmPasswordLabel);
            this.Controls.Add(this._passwordStrengthLabel);
            this.Controls.Add(this._passwordStrength);
            this.Controls.Add(this._hidePassword);
            this.Controls.Add(this._confirmPasswordTextBox);
            this.Controls.Add(label2);
            this.Controls.Add(this._passwordTextBox);
            this.Controls.Add(this._okButton);
            this.Controls.Add(this._cancelButton);
            this.Controls.Add(label1);
            this.Controls.Add(this._nameTextBox);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "OnlineUserDialog";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.ResumeLayout(false);
            this.PerformLayout();

		}
		#endregion
	}
}
