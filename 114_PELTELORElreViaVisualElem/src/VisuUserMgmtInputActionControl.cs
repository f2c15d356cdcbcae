/*
 * Lets the user pick one of four user management dialog types with radio buttons and reports that
 * choice through TypeOf. The constructor builds the controls and checks Login, so a choice exists
 * from the start. The host sets ProjectHandle and ObjectGuid, and the TypeOf getter passes them
 * when it adds the libraries the chosen dialog needs. Reading TypeOf therefore changes the
 * project, and those two values should be set before it is read.
 */
using System;
using PELTELOR.ElreVia.Controls.Controls;
using System.Windows.Forms;
using PELTELOR.ElreVia.Controls;
using System.Drawing;
using PELTELOR.ElreVia.VisualElem;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.VisualObject;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.VisualElem
{
    public class VisuUserMgmtInputActionControl : UserControl, IInputActionControl
    {
        #region private Data

        private RadioButton _rbLogin;
        /// <summary>
        /// All four radio buttons sit in this one group box, so WinForms keeps at most one of them
        /// checked.
        /// </summary>
        private GroupBox groupBox1;
        private RadioButton _rbChangeUserPassword;
        private RadioButton _rbOpenUserConfiguration;
        private RadioButton _rbLogout;
        private Guid _gdObject = Guid.Empty;
        private int _nProjectHandle;

        #endregion 

        #region .ctors

        public VisuUserMgmtInputActionControl()
        {
            InitializeComponent();
            // Login is the default choice, the same value the TypeOf getter falls back to.
            _rbLogin.Checked = true;
            UpdateControlStates();
        }

        #endregion

        #region InitializerComponent

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(VisuUserMgmtInputActionControl));
            this._rbLogin = new System.Windows.Forms.RadioButton();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this._rbLogout = new System.Windows.Forms.RadioButton();
            this._rbChangeUserPassword = new System.Windows.Forms.RadioButton();
            this._rbOpenUserConfiguration = new System.Windows.Forms.RadioButton();
            this.groupBox1.SuspendLayout();
            this.SuspendLayout();
            // 
            // _rbLogin
            // 
            resources.ApplyResources(this._rbLogin, "_rbLogin");
            this._rbLogin.Name = "_rbLogin";
            this._rbLogin.CheckedChanged += new System.EventHandler(this.__rbLogin_CheckedChanged);
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this._rbLogout);
            this.groupBox1.Controls.Add(this._rbLogin);
            this.groupBox1.Controls.Add(this._rbChangeUserPassword);
            this.groupBox1.Controls.Add(this._rbOpenUserConfiguration);
            resources.ApplyResources(this.groupBox1, "groupBox1");
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.TabStop = false;
            // 
            // _rbLogout
            // 
            resources.ApplyResources(this._rbLogout, "_rbLogout");
            this._rbLogout.Name = "_rbLogout";
            this._rbLogout.CheckedChanged += new System.EventHandler(this._rbLogout_CheckedChanged);
            // 
            // _rbChangeUserPassword
            // 
            resources.ApplyResources(this._rbChangeUserPassword, "_rbChangeUserPassword");
            this._rbChangeUserPassword.Name = "_rbChangeUserPassword";
            this._rbChangeUserPassword.CheckedChanged += new System.EventHandler(this._rbChangeUserPassword_CheckedChanged);
            // 
            // _rbOpenUserConfiguration
            // 
            resources.ApplyResources(this._rbOpenUserConfiguration, "_rbOpenUserConfiguration");
            this._rbOpenUserConfiguration.Name = "_rbOpenUserConfiguration";
            this._rbOpenUserConfiguration.CheckedChanged += new System.EventHandler(this._rbOpenUserConfiguration_CheckedChanged);
            // 
            // VisuUserMgmtInputActionControl
            // 
            this.Controls.Add(this.groupBox1);
            this.Name = "VisuUserMgmtInputActionControl";
            resources.ApplyResources(this, "$this");
            this.groupBox1.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        #endregion

        #region IInputActionControl Members

        public VisuUserMgmtDialogType TypeOf
        {
            get
            {
                // Reading the type has side effects. The dialogs library is added when this
                // compiler version check holds, and the user management library is added for every
                // choice except Logout, using the current project handle and object guid.
                if (CompilerVersions.GE_V35_4)
                    InputUtilities.AddVisuDialogsLibrary(_nProjectHandle, _gdObject);
                if (_rbLogin.Checked)
                {
                    InputUtilities.AddVisuUserMgmtLibrary(_nProjectHandle, _gdObject);
                    return VisuUserMgmtDialogType.Login;
                }
                if (_rbLogout.Checked)
                    return VisuUserMgmtDialogType.Logout;
                if (_rbChangeUserPassword.Checked)
                {
                    InputUtilities.AddVisuUserMgmtLibrary(_nProjectHandle, _gdObject);
                    return VisuUserMgmtDialogType.ChangeUserPassword;
                }
                if (_rbOpenUserConfiguration.Checked)
                {
                    InputUtilities.AddVisuUserMgmtLibrary(_nProjectHandle, _gdObject);
                    return VisuUserMgmtDialogType.OpenUserConfiguration;
                }
                // Reached only when no button is checked; Login is then reported as the default.
                return VisuUserMgmtDialogType.Login;
            }
            set
            {
                // A value outside the four handled cases leaves the current selection unchanged.
                switch (value)
                {
                    case VisuUserMgmtDialogType.Login:
                        _rbLogin.Checked = true;
                        break;
                    case VisuUserMgmtDialogType.Logout:
                        _rbLogout.Checked = true;
                        break;
                    case VisuUserMgmtDialogType.ChangeUserPassword:
                        _rbChangeUserPassword.Checked = true;
                        break;
                    case VisuUserMgmtDialogType.OpenUserConfiguration:
                        _rbOpenUserConfiguration.Checked = true;
                        break;
                }
                UpdateControlStates();
            }
        }

        public Guid ObjectGuid
        {
            get { return _gdObject; }
            set { _gdObject = value; }
        }

        public int ProjectHandle
        {
            get { return _nProjectHandle; }
            set { _nProjectHandle = value; }
        }

        #endregion

        #region Methods

        private void UpdateControlStates()
        {
        } 

        #endregion

        /// <summary>
        /// Each button's CheckedChanged handler refreshes the control states through the same
        /// method.
        /// </summary>
        private void __rbLogin_CheckedChanged(object sender, EventArgs e)
        {
            this.UpdateControlStates();
        }

        private void _rbLogout_CheckedChanged(object sender, EventArgs e)
        {
            this.UpdateControlStates();
        }

        private void _rbChangeUserPassword_CheckedChanged(object sender, EventArgs e)
        {
            this.UpdateControlStates();
        }

        private void _rbOpenUserConfiguration_CheckedChanged(object sender, EventArgs e)
        {
            this.UpdateControlStates();
        }

        #region IInputActionControl Members

        public void InitializeBounds(Rectangle nodeBounds, Rectangle viewBounds)
        {
            // Position, size and border are fixed values and do not depend on the node and view
            // bounds passed in.
            Location = new Point(20, 30);
            Size = new Size(246, 231);
            BorderStyle = BorderStyle.FixedSingle;
        }

        public void SetPositionOffset(long lPositionOffset, Control control)
        {
            int left = 0;
            int top = 0;
            ControlPositionHelper.SplitPosition(lPositionOffset, out left, out top);
            Focus();
        }

        public long GetPositionOffset(Control control)
        {
            int nShiftLeft = 0;
            int nShiftTop = 0;
            return ControlPositionHelper.CombinePosition(nShiftLeft, nShiftTop);
        }

        #endregion
    }
}
