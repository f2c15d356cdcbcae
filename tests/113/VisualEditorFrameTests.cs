using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Host;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.VisualEditor;
using PELTELOR.ElreVia.VisualElem;
using PELTELOR.ElreVia.VisualElemRepository;
using PELTELOR.ElreVia.VisualElemRepository.Profiles;
using PELTELOR.ElreVia.VisualObject;
using PELTELOR.ElreVia.WorkspaceObject;
using Tests.P115;
using Xunit;

namespace Tests.P113
{
    /// <summary>The visualization editor in the frame, on a visualization of a project.</summary>
    [Collection("Projects of the engine")]
    public class VisualEditorFrameTests : IDisposable
    {
        readonly string _folder = Path.Combine(Path.GetTempPath(), "113-" + Guid.NewGuid().ToString("N"));
        readonly IProject _project;
        readonly Frame _frame = new Frame();
        readonly IVisualElementRepository4 _repository;
        readonly RepositorySource _source;
        readonly Guid _visu;

        /// <summary>A project with an element installed in its active profile and a visualization with two of them.</summary>
        public VisualEditorFrameTests()
        {
            SystemInstances.Engine.Initialize();
            Directory.CreateDirectory(_folder);
            _repository = (IVisualElementRepository4)ComponentManager.Singleton.GetSystemInstance<IVisualElementRepository>();
            _repository.Sources.AddRepositorySource("Tests113", _folder, false);
            _source = (RepositorySource)_repository.Sources.Single(s => s.Name == "Tests113");
            VisualElementRepositoryTests.WriteProfile(_source, "Tests", "VisuFbElemLamp");
            _project = SystemInstances.Engine.Projects.CreateProject(_folder, "Visu.project", new[] { ProjectAttributes.Primary });
            SystemInstances.ObjectMgr.AddObject(_project.Handle, Guid.Empty, WorkspaceObject.ObjectGuid, new WorkspaceObject(), "Workspace", -1);
            VisualProfileManager.Singleton.ActiveProfile = _source.AvailableProfiles.Single().Profile;

            var visu = (VisualObject)ComponentManager.Singleton.CreateInstance(TypeGuidAttribute.FromType(typeof(VisualObject)).Guid);
            _visu = Guid.NewGuid();
            for (int i = 0; i < 2; i++)
            {
                var lamp = (IVisualElem)ComponentManager.Singleton.CreateInstance(TypeGuidAttribute.FromType(typeof(GenericVisualElem)).Guid);
                ((GenericVisualElem)lamp).Init(new PELTELOR.ElreVia.VisualElem.VisualElemInitDataWithRepository("VisuFbElemLamp", visu.UniqueIdentifier, _visu, true, null));
                lamp.SetRect(20 + 40 * i, 10 + 50 * i, 30, 20);
                visu.VisualElemList.Add(lamp);
            }
            SystemInstances.ObjectMgr.AddObject(_project.Handle, Guid.Empty, _visu, visu, "Visu", -1);
            SystemInstances.Engine.Frame = _frame;
        }

        public void Dispose()
        {
            _frame.Dispose();
            SystemInstances.Engine.Frame = null;
            _project.Close();
            _repository.Sources.RemoveRepositorySource(_source, false);
            Directory.Delete(_folder, true);
        }

        static int[] Lefts(IVisualObject visu)
        {
            var rect = new Rectangle();
            return visu.VisualElemList.Cast<IVisualElem>().Select(e => { e.GetRect(ref rect, true, true); return rect.Left; }).ToArray();
        }

        [Fact]
        public void TheFrameOpensAVisualizationInTheEditorWhoseCommandsChangeItsElements()
        {
            _frame.Show();
            IEditorView view = _frame.OpenEditorView(SystemInstances.ObjectMgr.GetMetaObjectStub(_project.Handle, _visu), Guid.Empty, null);
            var editor = Assert.IsType<CompoundVisualEditor>(view);
            var visualEditor = (VisualEditor)editor.VisualEditor;
            Assert.Equal(2, visualEditor.CurrentVisualElemList.Count);
            using (var bitmap = new Bitmap(200, 200))
                visualEditor.DrawToBitmap(bitmap, new Rectangle(0, 0, 200, 200));
            Application.DoEvents();

            foreach (string stWords in new[] { "visual selectall", "visual alignleft" })
            {
                string[] arguments;
                IStandardCommand command = ((CommandManager)SystemInstances.Engine.CommandManager).FindBatchCommand(stWords.Split(' '), out arguments);
                Assert.True(command.Enabled, stWords);
                command.ExecuteBatch(arguments);
            }
            Assert.Equal(new[] { 20, 20 }, Lefts(visualEditor.CurrentVisualObject));
        }
    }
}
