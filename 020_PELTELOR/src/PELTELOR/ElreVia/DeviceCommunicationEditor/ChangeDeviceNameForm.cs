using System.Windows.Forms;

namespace PELTELOR.ElreVia.DeviceCommunicationEditor
{
    /// <summary>
    /// The dialog that asks a device's new name. Initialized with the device's node, OK sets the
    /// node's NewName (the page writes it to the device); initialized with the old name, the caller
    /// reads NewName.
    /// </summary>
    public class ChangeDeviceNameForm : Form
    {
        readonly TextBox _tbName = new TextBox { Dock = DockStyle.Top };

        public ChangeDeviceNameForm()
        {
            OkCancelDialog.Layout(this, "Change Device Name", 80, _tbName);
        }

        /// <summary>The device's node (when initialized with one).</summary>
        public NetworkNode NetworkNode { get; set; }

        /// <summary>The name given.</summary>
        public string NewName
        {
            get { return _tbName.Text; }
            set { _tbName.Text = value; }
        }

        public DialogResult ShowDialog(object owner)
        {
            IWin32Window window = owner as IWin32Window;
            return window != null ? base.ShowDialog(window) : base.ShowDialog();
        }

        /// <summary>The device's node or its old name.</summary>
        public void Initialize(object nodeOrOldName)
        {
            NetworkNode = nodeOrOldName as NetworkNode;
            NewName = NetworkNode != null ? NetworkNode.Name : nodeOrOldName as string ?? string.Empty;
        }

        protected override void OnFormClosing(FormClosingEventArgs e)
        {
            base.OnFormClosing(e);
            if (e.Cancel || DialogResult != DialogResult.OK)
                return;
            if (NewName.Trim().Length == 0)
            {
                e.Cancel = true;
                return;
            }
            if (NetworkNode != null)
                NetworkNode.NewName = NewName;
        }
    }
}
