// Stand-in for the platform's page of the files to keep in step with the device in the device
// communication editor: it lists the files of the device object's project folder.
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.DeviceEditor;

namespace PELTELOR.ElreVia.Core
{
    public class SyncFilesPage : UserControl, IEditorPage
    {
        private readonly ListBox _list = new ListBox();
        private ICommunicationEditor _editor;

        public SyncFilesPage()
        {
            _list.Dock = DockStyle.Fill;
            Controls.Add(_list);
        }

        public void Initialize(ICommunicationEditor editor)
        {
            _editor = editor;
            _list.Items.Clear();
            IProject project = SystemInstances.Engine == null || SystemInstances.Engine.Projects == null ? null : SystemInstances.Engine.Projects.PrimaryProject;
            string stFolder = project == null || string.IsNullOrEmpty(project.Path) ? null : Path.GetDirectoryName(project.Path);
            if (stFolder != null && Directory.Exists(stFolder))
                foreach (string stFile in Directory.GetFiles(stFolder))
                    _list.Items.Add(Path.GetFileName(stFile));
        }

        public string PageName
        {
            get { return "Synchronized files"; }
        }

        public Icon Icon
        {
            get { return null; }
        }

        public Control Control
        {
            get { return this; }
        }
    }
}
