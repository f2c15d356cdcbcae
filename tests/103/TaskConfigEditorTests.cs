/*
 * Tests the task configuration editor as the engine frame opens it. Each test gets a fresh Frame,
 * assigned to the engine in the constructor and detached and disposed in Dispose before the base
 * project is torn down. The base helpers add objects and modify them; Open shows the frame and
 * opens the editor for a task configuration, and Tabs lists its tab titles. The tests check the
 * editor caption and tabs, the target's task limit and how a system event is shown and reported
 * when the target does not define it.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Host;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.TaskConfig;
using PELTELOR.ElreVia.TaskConfigEditor;
using PELTELOR.ElreVia.TaskConfigObject;
using Tests.P104;
using Xunit;

namespace Tests.P103
{
    /// <summary>The task configuration editor in the frame, on a task configuration of a project.</summary>
    [Collection("Projects of the engine")]
    public class TaskConfigEditorTests : TaskProject
    {
        /// <summary>
        /// One frame per test instance, since xUnit creates a new instance for each test.
        /// </summary>
        readonly Frame _frame = new Frame();

        public TaskConfigEditorTests()
        {
            SystemInstances.Engine.Frame = _frame;
        }

        public override void Dispose()
        {
            // Detaches the frame from the engine before disposing it, so the engine never holds a
            // disposed frame.
            SystemInstances.Engine.Frame = null;
            _frame.Dispose();
            base.Dispose();
        }

        TaskConfigEditor Open(Guid tc)
        {
            _frame.Show();
            // Opens the view from the meta object stub of the task configuration. The empty guid
            // and null leave the choice of editor and its options to the frame.
            IEditorView view = _frame.OpenEditorView(_om.GetMetaObjectStub(_project.Handle, tc), Guid.Empty, null);
            // Pumps the message queue so the view is built before its controls are inspected.
            Application.DoEvents();
            return Assert.IsType<TaskConfigEditor>(view);
        }

        static string[] Tabs(TaskConfigEditor editor)
        {
            // Expects exactly one TabControl among the panes and returns its page titles in order.
            return editor.Panes.OfType<TabControl>().Single().TabPages.Cast<TabPage>().Select(p => p.Text).ToArray();
        }

        /// <summary>Each class of the task parts that carries a type guid is created by it, as the host does.</summary>
        [Theory]
        [InlineData(typeof(TaskConfigEditor))]
        [InlineData(typeof(TaskConfigObject))]
        [InlineData(typeof(PELTELOR.ElreVia.TaskConfigUtilities.TaskConfigUtilities))]
        [InlineData(typeof(PELTELOR.ElreVia.TaskEditor.TaskEditor))]
        public void TheComponentManagerCreatesEveryClassWithATypeGuid(Type typeOfPart)
        {
            // Scans every type in the assembly of each listed part. Each type with a type guid
            // must come back from the component manager as an instance of exactly that type.
            foreach (Type type in typeOfPart.Assembly.GetTypes().Where(t => TypeGuidAttribute.FromType(t) != null))
                Assert.IsType(type, ComponentManager.Singleton.CreateInstance(TypeGuidAttribute.FromType(type).Guid));
        }

        [Fact]
        public void TheFrameOpensATaskConfigurationWithWhatItsTargetAllows()
        {
            Guid tc = Add(_app, "Task Configuration", TASK_CONFIG_FACTORY);
            TaskConfigEditor editor = Open(tc);
            Assert.Equal("Task Configuration", editor.Caption);
            Assert.Equal(new[] { "Properties", "Monitor", "Variable usage" }, Tabs(editor));
            var root = ((TabControl)editor.Panes[0]).TabPages[0].Controls.OfType<TaskRootWindow>().Single();
            // The root window's single label must state a limit of one task for this application's
            // target.
            Assert.Contains("Max. number of tasks: 1", root.Controls.OfType<Label>().Single().Text);
        }

        [Fact]
        public void ASystemEventOfTheConfigurationShowsItsTabAndIsReportedUnlessTheTargetDefinesIt()
        {
            Guid tc = Add(_app, "Task Configuration", TASK_CONFIG_FACTORY);
            var sysEvent = new SysEvent("Start", "started", "Lib", "EVT", "1", "2") { FunctionToCallName = "OnStart", Active = true };
            // The event is stored in the configuration before the editor opens, so the System
            // events tab appears.
            Modify<ITaskConfigObject4>(tc, config => config.SystemEventList.Add(sysEvent));
            TaskConfigEditor editor = Open(tc);
            TabPage tab = ((TabControl)editor.Panes[0]).TabPages.Cast<TabPage>().Single(p => p.Text == "System events");
            var window = tab.Controls.OfType<SysEventsConfigWindow>().Single();
            // The target does not define the event, so it is neither supported nor does its
            // function count as present.
            Assert.False(window.IsSupportedEvent(sysEvent));
            Assert.False(window.EventFunctionExits(sysEvent));
            // The tooltip for column 1 reports that the target does not define the event.
            Assert.Equal("The target does not define event Start", new EventNode(sysEvent, window).GetToolTipText(1));
        }
    }
}
