/*
 * Opens the trend recording editor in a frame and drives the storage configurator of a trend
 * recording. The recording is created below a manager built by TrendRecordingTests.AddManager.
 * Each instance creates its own project in a fresh temporary folder and deletes it on Dispose. The
 * configurator's dialog blocks, so it is answered from a timer tick.
 */
using System;
using System.IO;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Host;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.RuntimeStorage;
using PELTELOR.ElreVia.TrendRecordingEditors.TrendStorage;
using PELTELOR.ElreVia.TrendRecordingObjects;
using Xunit;

namespace Tests.P109
{
    /// <summary>The editor and the storage configurator of the trend recordings of a project.</summary>
    [Collection("Projects of the engine")]
    public class TrendRecordingEditorsTests : IDisposable
    {
        /// <summary>
        /// The object factory guid is the same one TrendRecordingTests uses to create recordings.
        /// </summary>
        const string OBJECT_FACTORY = "{C0276A0A-2E1D-4017-8519-63C88BE435FB}";
        const string VIEW_FACTORY = "{B92DA5F2-BDE1-4AFC-9DE9-2BAA3E23CAD4}";
        const string CONFIGURATOR = "{B6A246FF-EA70-4361-80F0-F4ED65C5A4C3}";
        /// <summary>
        /// xunit builds a new instance for each test, so each test gets its own folder and project.
        /// </summary>
        readonly string _folder = Path.Combine(Path.GetTempPath(), "109-" + Guid.NewGuid().ToString("N"));
        readonly IObjectManager _om = SystemInstances.ObjectMgr;
        readonly IProject _project;
        readonly Guid _trend;

        public TrendRecordingEditorsTests()
        {
            SystemInstances.Engine.Initialize();
            Directory.CreateDirectory(_folder);
            _project = SystemInstances.Engine.Projects.CreateProject(_folder, "Test.project", new Guid[0]);
            Guid manager = Tests.P110.TrendRecordingTests.AddManager(_project.Handle);
            var factory = (IObjectFactory)ComponentManager.Singleton.CreateInstance(new Guid(OBJECT_FACTORY));
            // The recording is created from an empty argument list, so every setting keeps the
            // factory default.
            _trend = _om.AddObject(_project.Handle, manager, Guid.NewGuid(), factory.Create(new string[0]), "Trend", -1);
        }

        public void Dispose()
        {
            _project.Close();
            Directory.Delete(_folder, true);
        }

        [Fact]
        public void TheEditorOpensOnATrendRecordingInTheFrame()
        {
            var frame = new Frame();
            // The editor opens through the frame set on the engine. The finally block clears it
            // again so that later tests run without a frame.
            SystemInstances.Engine.Frame = frame;
            try
            {
                IMetaObjectStub stub = _om.GetMetaObjectStub(_project.Handle, _trend);
                IEditorView view = frame.OpenEditorView(stub, Guid.Empty, null);
                // The view edits the requested object and becomes the view in front.
                Assert.Equal(_trend, view.Editor.ObjectGuid);
                Assert.Same(view, frame.EditorViewInFront);
            }
            finally
            {
                SystemInstances.Engine.Frame = null;
                frame.Dispose();
            }
        }

        [Fact]
        public void TheStorageConfiguratorPutsTheLimitConfirmedInItsDialogIntoTheObject()
        {
            var trend = (ITrendRecordingObject2)_om.GetObjectToRead(_project.Handle, _trend).Object;
            var configurator = (ITrendStorageConfigurator2)ComponentManager.Singleton.CreateInstance(new Guid(CONFIGURATOR));
            configurator.Initialize(trend);
            // Polls every 50 ms. Ticks run on the UI thread inside the modal loop, and setting
            // DialogResult on the modal form closes it.
            var timer = new Timer { Interval = 50 };
            timer.Tick += (s, e) =>
            {
                Form dialog = Application.OpenForms.Count > 0 ? Application.OpenForms[Application.OpenForms.Count - 1] : null;
                if (dialog is TrendStorageConfigDialog)
                {
                    timer.Stop();
                    dialog.DialogResult = DialogResult.OK;
                }
            };
            timer.Start();
            // Blocks until the timer has confirmed the dialog.
            configurator.OpenTrendStorageDialog(null);
            timer.Dispose();
            // Confirming unchanged leaves the default limit of 16 MByte in the object.
            var limit = Assert.IsAssignableFrom<IStorageSizeLimit>(trend.Limit);
            Assert.Equal(16UL, limit.Size);
            Assert.Equal(StorageSizeUnit.MByte, limit.Unit);

            trend.Limit = APEnvironmentLimits.CountRecords(500);
            // The dialog reads a record count limit from the object and rebuilds it with the same
            // count of 500.
            using (var dialog = new TrendStorageConfigDialog(trend))
                Assert.Equal(500UL, Assert.IsAssignableFrom<ICountRecordsLimit>(dialog.CreateLimit()).CountRecords);
        }
    }

    static class APEnvironmentLimits
    {
        /// <summary>A record count limit of 110, created by its type guid as the editor creates it.</summary>
        public static IFileLimit CountRecords(ulong ulCount)
        {
            // Created from its guid, so the configured instance comes from the component manager
            // and not from a constructor.
            var limit = (ICountRecordsLimit)ComponentManager.Singleton.CreateInstance(new Guid("{c8240798-5e24-4ecb-bb4f-b7c7a766c414}"));
            limit.CountRecords = ulCount;
            return limit;
        }
    }
}
