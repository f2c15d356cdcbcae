/*
 * Tests the task editor and the task UI around it on a project built by TaskProject. It covers
 * opening a task in a frame, changing and saving it, the per-kind task limit, the compare tree of
 * two tasks with taking values over, the modal program-call editor and the time input's unit box.
 * The constructor puts a new frame into the engine, and Dispose takes it out again before
 * disposing the frame and the project.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Host;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.ProjectCompare;
using PELTELOR.ElreVia.TaskConfig;
using PELTELOR.ElreVia.TaskEditor;
using Tests.P104;
using Xunit;

namespace Tests.P106
{
    /// <summary>The task editor in the frame, on a task of a task configuration.</summary>
    [Collection("Projects of the engine")]
    public class TaskEditorTests : TaskProject
    {
        readonly Frame _frame = new Frame();

        public TaskEditorTests()
        {
            // Dispose clears this again before disposing the frame, so the engine never keeps a
            // disposed frame.
            SystemInstances.Engine.Frame = _frame;
        }

        public override void Dispose()
        {
            SystemInstances.Engine.Frame = null;
            _frame.Dispose();
            base.Dispose();
        }

        [Fact]
        public void TheFrameOpensATaskInTheTaskEditorWhichChangesAndSavesIt()
        {
            Guid tc = Add(_app, "Task Configuration", TASK_CONFIG_FACTORY);
            Guid task = Add(tc, "MainTask", TASK_FACTORY);
            // The frame is shown before the view opens. DoEvents then lets pending layout run
            // before any sizes are read.
            _frame.Show();
            IEditorView view = _frame.OpenEditorView(_om.GetMetaObjectStub(_project.Handle, task), Guid.Empty, null);
            var editor = Assert.IsType<TaskEditor>(view);
            Application.DoEvents();
            Assert.Equal("MainTask", editor.Caption);
            Assert.Equal(15, editor.TargetTaskInfo.MaxTaskPriority);
            Control type = editor.Controls.Find("cbType", true).Single(); // the kind of task lies within the editor
            // The type box's bottom, mapped into the editor's client coordinates, must fall
            // between 1 and the client height.
            Assert.InRange(editor.RectangleToClient(type.RectangleToScreen(type.ClientRectangle)).Bottom, 1, editor.ClientSize.Height);

            // The change made on the task from GetTaskToModify is what Save writes, as the read
            // back afterwards shows.
            editor.GetTaskToModify().POUs.Add(editor.GetTaskToModify().CreatePOU("PLC_PRG"));
            editor.Save(true);
            Assert.Equal("PLC_PRG", Read<ITaskObject>(task).POUs.Single().Name);
        }

        [Fact]
        public void AKindOfTaskCanBeChosenWhileTheTargetAllowsAnotherTaskOfIt()
        {
            Guid tc = Add(_app, "Task Configuration", TASK_CONFIG_FACTORY);
            Add(tc, "Cyclic", TASK_FACTORY);
            Guid task = Add(tc, "Other", TASK_FACTORY);
            // The first task keeps the kind its factory gives it, and the limit check below counts
            // that as Cyclic. Other becomes freewheeling.
            Modify<ITaskObject>(task, t => t.KindOf = KindOfTask.Freewheeling);
            using (var editor = (TaskEditor)ComponentManager.Singleton.CreateInstance<IModelessEditorViewFactory>(new Guid("{B87A9D29-C3C6-45af-BB46-0E848D4F33C9}")).Create())
            {
                editor.SetObject(_project.Handle, task);
                string stError;
                // With one cyclic task, Cyclic is full and the error names the limit of 1.
                // Freewheeling and External are not reported as reached.
                Assert.True(editor.MaxTasksOfTypeReached(KindOfTask.Cyclic, out stError));
                Assert.Equal("The target allows at most 1 tasks of the kind Cyclic", stError);
                Assert.False(editor.MaxTasksOfTypeReached(KindOfTask.Freewheeling, out stError));
                Assert.False(editor.MaxTasksOfTypeReached(KindOfTask.External, out stError));
            }
        }

        [Fact]
        public void TheCompareTreeOfATaskShowsItsSettingsAndTakesOverAValue()
        {
            Guid tc = Add(_app, "Task Configuration", TASK_CONFIG_FACTORY);
            Guid left = Add(tc, "Left", TASK_FACTORY);
            Guid right = Add(tc, "Right", TASK_FACTORY);
            // Only the right task gets priority 7 and a call of PLC_PRG, so the two trees differ
            // there.
            Modify<ITaskObject>(right, t =>
            {
                t.Priority = "7";
                t.POUs.Add(t.CreatePOU("PLC_PRG"));
            });
            var factory = (IEmbeddedDiffViewerFactory)ComponentManager.Singleton.CreateInstance(new Guid("{676FF53A-3635-4B9A-A31E-3D64EAE60A83}"));
            Assert.True(factory.AcceptsObjectType(typeof(PELTELOR.ElreVia.TaskConfigObject.TaskObject), null));
            var provider = new TaskDiffContentProvider(_project.Handle, left, _project.Handle, right);

            IDiffGenericNode rightTree = provider.GetRightTree();
            Assert.Equal("Right", rightTree.GetString());
            DiffNodeValue priority = Value(rightTree, "Priority");
            Assert.Equal("7", priority.GetString());
            Assert.False(priority.EqualsFlat(Value(provider.GetLeftTree(), "Priority")));
            var calls = rightTree.ChildNodes.OfType<DiffNodeList>().First(n => n.GetString() == "POUs");
            Assert.Equal(new[] { "PLC_PRG" }, calls.ChildNodes.Select(n => n.GetString()));

            // Values from the right tree are assigned onto the left task inside Modify, so they
            // are stored through the object manager.
            Modify<ITaskObject>(left, t =>
            {
                priority.AssignValue(t, priority.Value);
                // The watchdog time sits two levels down, under Watchdog and then Time, as the
                // first child.
                DiffNodeValue time = (DiffNodeValue)rightTree.ChildNodes.First(n => n.GetString() == "Watchdog").ChildNodes.First(n => n.GetString() == "Time").ChildNodes[0];
                time.AssignValue(t, "T#5ms");
            });
            Assert.Equal("7", Read<ITaskObject>(left).Priority);
            Assert.Equal("T#5ms", Read<ITaskObject>(left).Watchdog.Time);
        }

        /// <summary>
        /// Takes the first child with that label and casts its first child to a value node. It
        /// throws when no label matches.
        /// </summary>
        static DiffNodeValue Value(IDiffGenericNode tree, string stLabel)
        {
            return (DiffNodeValue)tree.ChildNodes.First(n => n.GetString() == stLabel).ChildNodes[0];
        }

        [Fact]
        public void TheEditorOfAProgramCallOpensAsADialogAndClosesItself()
        {
            var factory = (IModalEditorViewFactory)ComponentManager.Singleton.CreateInstance(new Guid("{D144CCD5-5EB5-405E-A754-13B242006641}"));
            using (var editor = (TaskPOUCallEditor)factory.Create())
            {
                editor.SetObject(_project.Handle, _app);
                // ShowDialog returns only once the form has closed itself, so the editor is no
                // longer visible afterwards.
                editor.ShowDialog();
                Assert.False(editor.Visible);
            }
        }

        [Fact]
        public void ACancelledChangeOfTheTimeUnitRestoresTheUnitWithoutAskingAgain()
        {
            using (var input = new IECTimeInput { SupportMicroseconds = true, Unit = "ms" })
            {
                int nCalls = 0;
                // The handler would cancel the first four calls. Only one call is seen, so
                // restoring the unit after the cancel raises no second event.
                input.TimeChangedEvent += (sender, e) => e.Cancel = ++nCalls < 5;
                input.comboBox.SelectedIndex = 1;
                Assert.Equal(1, nCalls);
                Assert.Equal("ms", input.Unit);
                Assert.Equal("ms", input.comboBox.Text);
            }
        }
    }
}
