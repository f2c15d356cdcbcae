/*
 * Modal prompt for a profile name. It starts with the proposed name fully selected, so typing
 * replaces it, and the OK or Cancel buttons set DialogResult and close. Callers read the edited
 * text from ProfileName after ShowDialog returns OK.
 */
using System;
using System.Windows.Forms;

using PELTELOR.ElreVia.Core.OnlineHelp;

namespace PELTELOR.ElreVia.ObjectManagerUtilities
{
    [AssociatedOnlineHelpTopic("ELREVIA.chm::/_cds_cmd_save_project_as.htm")]
    public partial class EnterProfileNameDialog : Form
    {
        public EnterProfileNameDialog(string stProfileName)
        {
            InitializeComponent();
            _tbProfileName.Text = stProfileName;
            _tbProfileName.SelectAll();
        }

        public string ProfileName
        {
            get { return _tbProfileName.Text; }
        }

        private void OnProfileName_KeyPress(object sender, KeyPressEventArgs e)
        {
            // Pressing Enter marks the OK button as the OK result. Because OK is the AcceptButton,
            // it then acts on the key.
            if (e.KeyChar == '\r')
                _btnOK.DialogResult = DialogResult.OK;
        }

        private void OnBtnOK_Click(object sender, EventArgs e)
        {
            DialogResult = DialogResult.OK;
            Close();
        }

        private void OnCancel_Click(object sender, EventArgs e)
        {
            DialogResult = DialogResult.Cancel;
            Close();
        }
    }
}
