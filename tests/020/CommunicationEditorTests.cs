using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Host;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.DeviceCommunicationEditor;
using PELTELOR.ElreVia.DeviceEditor;
using PELTELOR.ElreVia.DeviceObject;
using Xunit;

namespace Tests.Part020
{
    /// <summary>The communication editor of a controller in a project, opened in the frame, against the local gateway and its simulated device.</summary>
    [Collection("Projects of the engine")]
    public class CommunicationEditorTests : IDisposable
    {
        readonly string _folder = Path.Combine(Path.GetTempPath(), "020-" + Guid.NewGuid().ToString("N"));
        readonly IProject _project;
        readonly Frame _frame = new Frame();
        readonly Guid _plc;

        public CommunicationEditorTests()
        {
            SystemInstances.Engine.Initialize();
            Directory.CreateDirectory(_folder);
            _project = SystemInstances.Engine.Projects.CreateProject(_folder, "Test.project", new Guid[0]);
            SystemInstances.Engine.Frame = _frame;
            var plc = GenericDeviceObject.FromDescriptionText(
                "<DeviceDescription><Device><DeviceIdentification><Type>4102</Type><Id>0000 1234</Id><Version>3.5.15.0</Version></DeviceIdentification>"
                + "<DeviceInfo><Name>PLC</Name></DeviceInfo><Attributes><Attribute name='allows-direct-communication'>true</Attribute></Attributes></Device></DeviceDescription>", _folder);
            _plc = SystemInstances.ObjectMgr.AddObject(_project.Handle, Guid.Empty, Guid.NewGuid(), plc, "PLC", -1);
        }

        public void Dispose()
        {
            SystemInstances.Engine.Frame = null;
            _frame.Dispose();
            _project.Close();
            Directory.Delete(_folder, true);
        }

        DeviceEditorView Open()
        {
            IEditorView view = _frame.OpenEditorView(SystemInstances.ObjectMgr.GetMetaObjectStub(_project.Handle, _plc), Guid.Empty, null);
            Application.DoEvents();
            return Assert.IsType<DeviceEditorView>(view);
        }

        [Fact]
        public void TheEditorOpensOnTheControllerWithItsPages()
        {
            _frame.Show();
            DeviceEditorView view = Open();
            Assert.IsType<DeviceCommunicationEditor>(view.CommunicationEditor);
            Assert.IsType<CommunicationPage>(view.Pages[0]);
        }
    }
}
