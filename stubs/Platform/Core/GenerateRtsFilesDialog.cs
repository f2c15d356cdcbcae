// Stand-in for the platform's dialog of the runtime system files export: the folder and name of
// the files and which of them to write (M4 interface, C stubs, the library's types).
using System.Windows.Forms;

namespace PELTELOR.ElreVia.Core
{
    public class GenerateRtsFilesDialog : Form
    {
        readonly TextBox _directory = new TextBox { Dock = DockStyle.Top };
        readonly TextBox _name = new TextBox { Dock = DockStyle.Top };
        readonly CheckBox _m4 = new CheckBox { Text = "M4", Dock = DockStyle.Top };
        readonly CheckBox _c = new CheckBox { Text = "C", Dock = DockStyle.Top };
        readonly CheckBox _exportLibTypes = new CheckBox { Text = "Export library types", Dock = DockStyle.Top };

        public GenerateRtsFilesDialog()
        {
            Text = "Generate runtime system files";
            var ok = new Button { Text = "OK", DialogResult = DialogResult.OK, Dock = DockStyle.Bottom };
            var cancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel, Dock = DockStyle.Bottom };
            Controls.AddRange(new Control[] { _exportLibTypes, _c, _m4, _name, _directory, ok, cancel });
            AcceptButton = ok;
            CancelButton = cancel;
        }

        public void Initialize(string stProjectDir, string stProjectName, bool bGenerateM4, bool bGenerateC)
        {
            _directory.Text = stProjectDir;
            _name.Text = stProjectName;
            _m4.Checked = bGenerateM4;
            _c.Checked = bGenerateC;
        }

        public string Directory
        {
            get { return _directory.Text; }
        }

        public string ProjectName
        {
            get { return _name.Text; }
        }

        public bool GenerateM4
        {
            get { return _m4.Checked; }
        }

        public bool GenerateC
        {
            get { return _c.Checked; }
        }

        public bool ExportLibTypes
        {
            get { return _exportLibTypes.Checked; }
        }

        public DialogResult ShowDialog(PELTELOR.ElreVia.Core.Views.IWinFormWrapper owner)
        {
            return owner == null ? ShowDialog() : ShowDialog(owner as IWin32Window);
        }
    }
}
