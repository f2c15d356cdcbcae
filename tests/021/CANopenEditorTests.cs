using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Host;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.DeviceEditor;
using PELTELOR.ElreVia.DeviceEditorCANbus;
using PELTELOR.ElreVia.DeviceObject;
using Xunit;

namespace Tests.P021
{
    /// <summary>The CANopen editors in the frame, on devices of a project.</summary>
    [Collection("Projects of the engine")]
    public class CANopenEditorTests : IDisposable
    {
        internal static readonly string DataFolder = Path.Combine(Path.GetDirectoryName(typeof(CANopenEditorTests).Assembly.Location), "021", "Data");
        readonly string _folder = Path.Combine(Path.GetTempPath(), "021-" + Guid.NewGuid().ToString("N"));
        readonly IProject _project;
        readonly Frame _frame = new Frame();

        public CANopenEditorTests()
        {
            SystemInstances.Engine.Initialize();
            Directory.CreateDirectory(_folder);
            _project = SystemInstances.Engine.Projects.CreateProject(_folder, "Test.project", new Guid[0]);
            SystemInstances.Engine.Frame = _frame;
        }

        public void Dispose()
        {
            SystemInstances.Engine.Frame = null;
            _frame.Dispose();
            _project.Close();
            Directory.Delete(_folder, true);
        }

        Guid AddDevice(Guid parent, string stName, string stDescription)
        {
            var device = GenericDeviceObject.FromDescription(Path.Combine(DataFolder, stDescription));
            return SystemInstances.ObjectMgr.AddObject(_project.Handle, parent, Guid.NewGuid(), device, stName, -1);
        }

        [Fact]
        public void TheRemoteDeviceOpensInTheFrameWithItsCANopenPages()
        {
            Guid remote = AddDevice(Guid.Empty, "IO", "Remote.devdesc.xml");
            _frame.Show();
            IEditorView view = _frame.OpenEditorView(SystemInstances.ObjectMgr.GetMetaObjectStub(_project.Handle, remote), Guid.Empty, null);
            var editor = Assert.IsType<DeviceEditorView>(view);
            Application.DoEvents();
            Assert.IsType<CANopenRemoteDeviceConnectorEditor>(editor.ConnectorEditors.Single());
            Assert.Contains(editor.Pages, page => page is RemoteDeviceEditorPage);
        }
    }
}
