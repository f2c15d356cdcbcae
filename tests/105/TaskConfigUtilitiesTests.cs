/*
 * Tests how a component adds program calls to tasks. The component is created from a fixed guid
 * and initialized with the project handle and the application. Utilities builds a fresh instance
 * for every call, so each test checks state that lives in the project, not in one instance. Tasks
 * expects exactly one child under the application, requires it to be named "Task configuration",
 * and returns its tasks. The tests cover creating the configuration and task on first use,
 * ignoring a repeated program, refusing to create when the last argument forbids it, and how a
 * forced target setting changes where later calls go.
 */
using System;
using System.Linq;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.TargetSettings;
using PELTELOR.ElreVia.TargetSettings;
using PELTELOR.ElreVia.TaskConfig;
using PELTELOR.ElreVia.TaskConfigUtilities;
using Tests.P104;
using Xunit;

namespace Tests.P105
{
    /// <summary>The task configuration utilities as a part that needs a task calls them.</summary>
    [Collection("Projects of the engine")]
    public class TaskConfigUtilitiesTests : TaskProject
    {
        ITaskConfigUtilities2 Utilities()
        {
            var utilities = (ITaskConfigUtilities2)ComponentManager.Singleton.CreateInstance(new Guid("{2E14C805-0529-4776-A96F-EC7446113CB4}"));
            utilities.Initialize(_project.Handle, _app);
            return utilities;
        }

        ITaskObject[] Tasks()
        {
            // Single throws unless the application has exactly one child, so the test also fails
            // if a second configuration was created.
            Guid tc = _om.GetMetaObjectStub(_project.Handle, _app).SubObjectGuids.Single();
            Assert.Equal("Task configuration", _om.GetMetaObjectStub(_project.Handle, tc).Name);
            return Read<ITaskConfigObject>(tc).Tasks;
        }

        [Fact]
        public void AddingACallCreatesTheTaskConfigurationAndATaskOnce()
        {
            // The padded name is stored trimmed, as the POU assertion below checks.
            Utilities().AddTask(" DataServer_PRG ", "DataServerTask", "dataserver", 50, false);
            // A second call with the same program name in other case, another task name and
            // another interval adds neither a task nor a call. The first task keeps its name and
            // its 50 ms.
            Utilities().AddTask("dataserver_prg", "OtherTask", "dataserver", 10, false);

            ITaskObject task = Tasks().Single();
            Assert.Equal("DataServerTask", task.Name);
            Assert.Equal(new[] { "DataServer_PRG" }, task.POUs.Select(p => p.Name));
            Assert.Equal(KindOfTask.Cyclic, task.KindOf);
            Assert.Equal("50", task.Interval);
            Assert.Equal("ms", task.IntervalUnit);
            // The priority is not passed in; the utilities supply it.
            Assert.Equal("15", task.Priority);

            // With the last flag true, the same program is called a second time in the same task,
            // which gives two calls.
            Utilities().AddTask("DATASERVER_PRG", "DataServerTask", "dataserver", 50, true);
            Assert.Equal(2, Tasks().Single().POUs.Count);
        }

        [Fact]
        public void WithoutATaskConfigurationNothingIsAddedUnlessOneMayBeCreated()
        {
            // The trailing false forbids creating a configuration. With none present, nothing at
            // all is added under the application.
            Utilities().AddTask("Trend", "TrendTask", "trendrecording", 100, false, false);
            Assert.Empty(_om.GetMetaObjectStub(_project.Handle, _app).SubObjectGuids);
            Assert.Throws<ArgumentNullException>(() => Utilities().AddTask(null, "TrendTask", "trendrecording", 100, false));
        }

        [Fact]
        public void ASingleTaskingTargetCallsTheProgramsInItsOneTaskOthersGetATaskEach()
        {
            Utilities().AddTask("A_PRG", "TaskA", "a", 20, false);
            Utilities().AddTask("B_PRG", "TaskB", "b", 20, false);
            // Both programs land in the one existing task, in call order.
            Assert.Equal(new[] { "A_PRG", "B_PRG" }, Tasks().Single().POUs.Select(p => p.Name));

            var provider = (TargetSettingsProvider)ComponentManager.Singleton.GetSystemInstance<ITargetSettingsProvider>();
            // Forcing maxnumoftasks to 4 makes the next call get a task of its own. The finally
            // removes the override so later tests see the target's own value.
            provider.ForceOverrideSetting("taskconfiguration\\maxnumoftasks", 4);
            try
            {
                Utilities().AddTask("C_PRG", "TaskC", "c", 20, false);
            }
            finally
            {
                provider.UnforceOverrideSetting("taskconfiguration\\maxnumoftasks");
            }
            // TaskA keeps both earlier calls, and only C_PRG goes to the new TaskC, which is
            // listed after it.
            Assert.Equal(new[] { "TaskA", "TaskC" }, Tasks().Select(t => t.Name));
        }
    }
}
