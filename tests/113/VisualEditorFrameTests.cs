using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Host;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.VisualEditor;
using PELTELOR.ElreVia.VisualElem;
using PELTELOR.ElreVia.VisualObject;
using Xunit;

namespace Tests.P113
{
    /// <summary>A visualization of a project (the visual object stand-in), in the editor in the frame and saved.</summary>
    [Collection("Projects of the engine")]
    public class VisualEditorFrameTests : IDisposable
    {
        readonly string _folder = Path.Combine(Path.GetTempPath(), "113-" + Guid.NewGuid().ToString("N"));
        IProject _project;
        readonly Guid _visu = Guid.NewGuid();

        public VisualEditorFrameTests()
        {
            SystemInstances.Engine.Initialize();
            Directory.CreateDirectory(_folder);
            _project = SystemInstances.Engine.Projects.CreateProject(_folder, "Visu.project", new Guid[0]);
            var factory = (IObjectFactory)ComponentManager.Singleton.CreateInstance(TypeGuidAttribute.FromType(typeof(VisualObjectFactory)).Guid);
            SystemInstances.ObjectMgr.AddObject(_project.Handle, Guid.Empty, _visu, factory.Create(), "Visu", -1);
        }

        public void Dispose()
        {
            _project.Close();
            Directory.Delete(_folder, true);
        }

        [Fact]
        public void TheFrameOpensAVisualizationInTheEditorAndTheVisualCommandsRunOnIt()
        {
            var frame = new Frame();
            SystemInstances.Engine.Frame = frame;
            try
            {
                frame.Show();
                IEditorView view = frame.OpenEditorView(SystemInstances.ObjectMgr.GetMetaObjectStub(_project.Handle, _visu), Guid.Empty, null);
                var editor = Assert.IsType<CompoundVisualEditor>(view);
                var visualEditor = (VisualEditor)editor.VisualEditor;
                Assert.Same(SystemInstances.ObjectMgr.GetObjectToRead(_project.Handle, _visu).Object, visualEditor.CurrentVisualObject);
                using (var bitmap = new Bitmap(100, 100))
                    visualEditor.DrawToBitmap(bitmap, new Rectangle(0, 0, 100, 100));
                Application.DoEvents();

                Assert.False(editor.IsTabPageShown(CompoundEditorTabPages.VisualElemList));
                foreach (string stWords in new[] { "visual selectall", "visual showelementlist" })
                {
                    string[] arguments;
                    IStandardCommand command = ((CommandManager)SystemInstances.Engine.CommandManager).FindBatchCommand(stWords.Split(' '), out arguments);
                    command.ExecuteBatch(arguments);
                }
                Assert.True(editor.IsTabPageShown(CompoundEditorTabPages.VisualElemList));
            }
            finally
            {
                frame.Dispose();
                SystemInstances.Engine.Frame = null;
            }
        }

        [Fact]
        public void AVisualizationIsSavedWithTheProjectAndReadBack()
        {
            IMetaObject mo = SystemInstances.ObjectMgr.GetObjectToModify(_project.Handle, _visu);
            var visu = (VisualObject)mo.Object;
            visu.ProfileCompatibilityId = 5;
            visu.Interface.Insert(0, "VAR_IN_OUT\n\tpValue : POINTER TO INT;\nEND_VAR\n");
            Assert.Equal(new[] { 0, 1 }, new[] { visu.UniqueId, visu.UniqueId });
            Assert.NotEqual(visu.UniqueIdentifier, visu.UniqueIdentifier);
            SystemInstances.ObjectMgr.SetObject(mo, true, null);
            Assert.True(_project.Save());
            string path = _project.Path;
            _project.Close();

            _project = SystemInstances.Engine.Projects.OpenProject(path);
            var read = Assert.IsType<VisualObject>(SystemInstances.ObjectMgr.GetObjectToRead(_project.Handle, _visu).Object);
            Assert.Equal(5, read.ProfileCompatibilityId);
            Assert.Equal(2, read.UniqueId);
            Assert.IsType<VisualElemList>(read.VisualElemList);
            Assert.Equal("\tpValue : POINTER TO INT;", read.Interface.GetLineText(1));
            Assert.Equal(Guid.Empty, read.ApplicationGuid);
        }
    }
}
