/*
 * Tests the task configuration object and its tasks through the helpers of the project base class.
 * The tests cover adding, saving and reopening tasks with their programs, watchdog, group and
 * parameters. They also check the defaults of a new task and where tasks may be placed, the
 * generated language model, and the checker's rules for intervals, priorities, events and names.
 * The last tests evaluate an interval to a TimeSpan and read the target task info from device
 * settings or its defaults.
 */
using System;
using System.Linq;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.TargetSettings;
using PELTELOR.ElreVia.TaskConfig;
using PELTELOR.ElreVia.TaskConfigObject;
using Xunit;

namespace Tests.P104
{
    [Collection("Projects of the engine")]
    public class TaskConfigObjectTests : TaskProject
    {
        [Fact]
        public void ATaskConfigurationWithItsTasksIsAddedSavedAndReadBack()
        {
            Guid tc = Add(_app, "Task Configuration", TASK_CONFIG_FACTORY);
            Guid main = Add(tc, "MainTask", TASK_FACTORY);
            Guid fast = Add(tc, "FastTask", TASK_FACTORY);
            Modify<ITaskObject5>(main, task =>
            {
                task.POUs.Add(task.CreatePOU("PLC_PRG"));
                task.POUs.Add(task.CreatePOU("Logger"));
                task.Watchdog.Enabled = true;
                task.Watchdog.Time = "100";
                task.TaskGroup = "Group";
                IParamInstance parameter = task.CustomParameters.AddNewParameter();
                parameter.Name = "Stack";
                parameter.Value = "4096";
            });
            Modify<ITaskObject>(fast, task =>
            {
                task.KindOf = KindOfTask.External;
                task.ExternalEvent = "Sync";
            });
            Modify<ITaskConfigObject7>(tc, config =>
            {
                config.AddExternalEvent("Sync");
                // SYNC differs from Sync only in case, and after the reopen only Sync remains, so
                // the second add does not create a second event.
                config.AddExternalEvent("SYNC");
                ITaskGroup group = config.CreateTaskGroup();
                group.Groupname = "Group";
                group.Core = 1;
                config.SetTaskGroups(new[] { group });
                config.SystemEventList = new[] { new SysEvent("Start", "started", "Lib", "EVT", "1", "2") { FunctionToCallName = "OnStart", Active = true } }.ToList<ISysEvent>();
            });
            // The task guid is read before the save, so the reopened task can be checked against
            // it.
            Guid mainTaskGuid = Read<ITaskObject5>(main).TaskGuid;
            string path = _project.Path;
            Assert.True(_project.Save());
            _project.Close();

            // Reopening replaces _project, so the later reads go to the project loaded from disk.
            _project = SystemInstances.Engine.Projects.OpenProject(path);
            var config7 = Read<ITaskConfigObject7>(tc);
            Assert.IsType<TaskConfigObject>(config7);
            Assert.Equal(new[] { "MainTask", "FastTask" }, config7.Tasks.Select(t => t.Name));
            Assert.Equal(new[] { "Sync" }, config7.ExternalEvents);
            Assert.Equal(1, config7.GetTaskGroup("Group").Core);
            ISysEvent sysEvent = config7.SystemEventList.Single();
            Assert.Equal("OnStart", sysEvent.FunctionToCallName);
            // The events count as equal although the name differs in case and the three middle
            // texts are empty; only the last two values match.
            Assert.True(sysEvent.Active && sysEvent.IsEqualEvent(new SysEvent("START", "", "", "", "1", "2")));

            var readMain = Read<ITaskObject5>(main);
            Assert.Equal(new[] { "PLC_PRG", "Logger" }, readMain.POUs.Select(p => p.Name));
            // Each program call keeps its own id after the reopen, and a newly created call gets
            // an id that is not already in use.
            Assert.Equal(2, readMain.POUs.Select(p => p.Id).Distinct().Count());
            Assert.DoesNotContain(readMain.CreatePOU("X").Id, readMain.POUs.Select(p => p.Id));
            Assert.True(readMain.Watchdog.Enabled);
            Assert.Equal("100", readMain.Watchdog.Time);
            Assert.Equal("Group", readMain.TaskGroup);
            Assert.Equal(mainTaskGuid, readMain.TaskGuid);
            // The parameter saved as Stack is found under stack, so FindParameter ignores case.
            Assert.Equal("4096", readMain.CustomParameters.FindParameter("stack").Value);
            Assert.Equal(KindOfTask.External, Read<ITaskObject>(fast).KindOf);
            Assert.Equal("Sync", Read<ITaskObject>(fast).ExternalEvent);
        }

        [Fact]
        public void ANewTaskTakesTheDefaultsOfTheTargetAndTasksSitOnlyInATaskConfiguration()
        {
            Guid tc = Add(_app, "Task Configuration", TASK_CONFIG_FACTORY);
            Guid task = Add(tc, "Task", TASK_FACTORY);
            var read = Read<ITaskObject>(task);
            // A new task is cyclic at t#20ms with priority 0 and sensitivity 1, and its watchdog
            // is off.
            Assert.Equal(KindOfTask.Cyclic, read.KindOf);
            Assert.Equal("t#20ms", read.Interval);
            Assert.Equal("0", read.Priority);
            Assert.Equal("1", read.Watchdog.Sensitivity);
            Assert.False(read.Watchdog.Enabled);
            // A task may be added only under a task configuration, and a task configuration may
            // not be added under a task.
            Assert.Throws<AddObjectConstraintException>(() => Add(_app, "Task2", TASK_FACTORY));
            Assert.Throws<AddObjectConstraintException>(() => Add(task, "Task Configuration", TASK_CONFIG_FACTORY));
        }

        [Fact]
        public void TheLanguageModelCallsTheProgramUnitsOfEachTaskAndDescribesTheTasks()
        {
            Guid tc = Add(_app, "Task Configuration", TASK_CONFIG_FACTORY);
            Guid main = Add(tc, "MainTask", TASK_FACTORY);
            Guid idle = Add(tc, "Idle", TASK_FACTORY);
            Guid onEvent = Add(tc, "OnEvent", TASK_FACTORY);
            // The Empty task gets no program call, which makes the model carry a warning for it.
            Add(tc, "Empty", TASK_FACTORY);
            Modify<ITaskObject>(main, task => task.POUs.Add(task.CreatePOU("PLC_PRG")));
            Modify<ITaskObject>(idle, task =>
            {
                task.Interval = "T#0ms";
                task.POUs.Add(task.CreatePOU("Background"));
            });
            Modify<ITaskObject>(onEvent, task =>
            {
                task.KindOf = KindOfTask.Event;
                task.Event = "GVL.bTrigger";
                task.POUs.Add(task.CreatePOU("Handler"));
            });

            string model = ((TaskConfigObject)Read<ITaskConfigObject>(tc)).GetLanguageModel();

            Assert.Contains("application-id=\"" + _app + "\"", model);
            Assert.Contains("CallTask__MainTask", model);
            Assert.Matches(@"\{p 1\}\s*PLC_PRG\(\);", model);
            Assert.Contains("{warning 'Task $'Empty$' calls no program unit'}", model);
            Assert.Contains("{warning 'The interval of task $'Idle$' is 0'}", model);
            // All four tasks are counted, including the empty one.
            Assert.Contains("nNumOfTasks := 4", model);
            Assert.Contains("KindOf := _implicit_event", model);
            // The event task points to a generated function that returns TRUE.
            Assert.Contains("dwEventFunctionPointer := ADR(__Event__Function__OnEvent)", model);
            Assert.Contains("__Event__Function__OnEvent := TRUE", model);
            Assert.Contains("__sys__setup__tasks(_Implicit_Task_Config_Variables.ig_task_config_info);", model);
        }

        [Theory]
        [InlineData("T#10ms", "ms", 0u, 20000u, 0u, true, 10000ul)]
        [InlineData("T#30ms", "ms", 0u, 20000u, 0u, false, 30000ul)]
        [InlineData("500", "µs", 0u, 20000u, 250u, false, 500ul)]
        [InlineData("10", "ms", 0u, 20000u, 5u, true, 10000ul)]
        [InlineData("10", "s", 0u, 20000u, 0u, false, 0ul)]
        [InlineData("GVL.cInterval", "ms", 0u, 1u, 0u, true, 0ul)]
        [InlineData("10 ms", "ms", 0u, 20000u, 0u, false, 0ul)]
        public void AnIntervalIsATimeOrANumberInItsUnitWithinTheTargetsBounds(string stInterval, string stUnit, uint uiMin, uint uiMax, uint uiModulo, bool bValid, ulong ulExpected)
        {
            // Arguments are the interval, its unit, the minimum, maximum and modulo in µs, whether
            // it is valid, and the value it reports in µs. T#30ms gives 30000, above the maximum
            // of 20000, so it is invalid, yet the value is still reported. A constant name is
            // valid with 0. 10 s and 10 ms with a space both report 0 and fail.
            var checker = (ITaskChecker5)new TaskConfigObject().Checker;
            ulong ulInterval;
            Assert.Equal(bValid, checker.CheckInterval(stInterval, stUnit, uiMin, uiMax, uiModulo, out ulInterval));
            Assert.Equal(ulExpected, ulInterval);
        }

        [Fact]
        public void PrioritiesEventsAndTaskNamesAreChecked()
        {
            var checker = (ITaskChecker2)new TaskConfigObject().Checker;
            // The bounds are inclusive, so 15 passes and 16 fails for 0 to 15, and -5 passes for
            // -31 to 62. A constant name is accepted, while 1+ is rejected.
            Assert.True(checker.CheckPriority("15", 0, 15));
            Assert.False(checker.CheckPriority("16", 0, 15));
            Assert.True(checker.CheckPriority("-5", -31, 62));
            Assert.True(checker.CheckPriority("GVL.cPrio", 0, 15));
            Assert.False(checker.CheckPriority("1+", 0, 15));
            Assert.True(checker.CheckEvent("GVL.bStart"));
            Assert.False(checker.CheckEvent("GVL."));
            // A sensitivity of 10 is accepted and 11 is not.
            Assert.True(checker.CheckSensitivity("10"));
            Assert.False(checker.CheckSensitivity("11"));
            string stMessage;
            Assert.True(checker.CheckTaskName("MainTask", out stMessage));
            Assert.False(checker.CheckTaskName("Main Task", out stMessage));
            Assert.Equal("Identifier expected instead of 'Main Task'", stMessage);
            // Twenty characters is one more than the 19 allowed.
            Assert.False(checker.CheckTaskName(new string('T', 20), out stMessage));
            Assert.Equal("The name of a task may have at most 19 characters", stMessage);
            uint uiUs;
            Assert.True(((ITaskChecker3)checker).ScanDurationUs("LTIME#1ms1500ns", out uiUs));
            // 1 ms is 1000 µs, and 1500 ns adds 1.5 µs, truncated to 1, giving 1001.
            Assert.Equal(1001u, uiUs);
            // 3 ms is 3000 µs, a whole multiple of the 1000 µs tick, while 1500 µs is not a whole
            // multiple.
            Assert.True(((ITaskChecker3)checker).CheckSystemTick("T#3ms", "ms", 1000));
            Assert.False(((ITaskChecker3)checker).CheckSystemTick("1500", "µs", 1000));
        }

        [Theory]
        [InlineData("T#1s500ms", 15000000L, null)]
        [InlineData("LTIME#1ms1500ns", 10015L, null)]
        [InlineData("20", 200000L, null)]
        [InlineData("T#1d1h", 900000000000L, null)]
        [InlineData("20 x", 200000L, "Unexpected trailing characters")]
        [InlineData("-20", 0L, "Unexpected token: -")]
        public void ATasksIntervalIsEvaluated(string stInterval, long lTicks, string stExpectedError)
        {
            // Expected values are in 100 ns ticks. For example, T#1s500ms is 1.5 s, which is
            // 15,000,000 ticks, and a plain 20 in ms is 200,000. T#1d1h is 25 h, which is
            // 900,000,000,000 ticks. With trailing characters the value is still parsed but the
            // call fails. A leading minus gives 0 and an error.
            var task = new TaskObject { Interval = stInterval, IntervalUnit = "ms" };
            var checker = (ITaskChecker4)new TaskConfigObject().Checker;
            TimeSpan ts;
            string stError;
            Assert.Equal(stExpectedError == null, checker.EvaluateTaskInterval(task, out ts, out stError));
            Assert.Equal(lTicks, ts.Ticks);
            // On success the error is an empty string, not null.
            Assert.Equal(stExpectedError ?? "", stError);
        }

        [Fact]
        public void TheTargetTaskInfoReadsTheDevicesSettingsOrTheDefaults()
        {
            // Without a device, the info falls back to one task, no multicore and no application
            // defined tasks.
            var defaults = new NewTargetTaskInfo(null);
            Assert.Equal(1, defaults.MaxNumOfTasks);
            Assert.False(defaults.MultiCore);
            Assert.Null(defaults.GetApplicationDefinedTask("dataserver"));

            var device = new TargetSettings();
            device.SetValue("taskconfiguration\\maxnumoftasks", 8);
            // The range 0-2 is expanded, so -2, 0-2,5 becomes -2, 0, 1, 2, 5. Any core list makes
            // MultiCore true.
            device.SetValue("taskconfiguration\\multicore-cores", "-2, 0-2,5");
            // External events are split on semicolons and trimmed.
            device.SetValue("taskconfiguration\\externalevents", "Sync; Bus");
            device.SetValue("taskconfiguration\\applicationtasks\\dataserver\\defaulttaskpriority", 20);
            device.SetValue("taskconfiguration\\applicationtasks\\dataserver\\defaultkindoftask", "freewheeling");
            var info = new NewTargetTaskInfo(device);
            Assert.Equal(8, info.MaxNumOfTasks);
            Assert.True(info.MultiCore);
            Assert.Equal(new[] { -2, 0, 1, 2, 5 }, info.MultiCoreCores);
            Assert.Equal(new[] { "Sync", "Bus" }, info.ExternalEvents.Select(e => e.Name));
            var task = (IApplicationDefinedTask2)info.GetApplicationDefinedTask("dataserver");
            Assert.Equal(20, task.DefaultTaskPriority);
            Assert.Equal(KindOfTask.Freewheeling, task.DefaultKindOfTask);
            // Only the settings that were set are filled in, so the default cycle time stays null.
            Assert.Null(task.CycleTimeDefault);
        }
    }
}
