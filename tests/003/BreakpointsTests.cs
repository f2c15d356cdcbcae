using System;
using System.Linq;
using PELTELOR.ElreVia.Breakpoints;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Host;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Core.Views;
using Tests.P089;
using Xunit;

namespace Tests.P003
{
    /// <summary>
    /// The breakpoint manager as the host creates it, its views from their factories, and the
    /// breakpoint commands found by their batch words.
    /// </summary>
    [Collection("Projects of the engine")]
    public class BreakpointsTests
    {
        public BreakpointsTests()
        {
            SystemInstances.Engine.Initialize();
        }

        [Fact]
        public void ABreakpointSetThroughTheManagerIsListedInTheBreakpointViewUntilCleared()
        {
            using (var project = new TestProject())
            {
                var factory = (IViewFactory)ComponentManager.Singleton.CreateInstance(new Guid("{DF48A931-91FB-4e9e-B733-A80EEE0654BA}"));
                var view = (BreakpointView)factory.Create();
                var callstack = (CallstackView)((IViewFactory)ComponentManager.Singleton.CreateInstance(new Guid("{3060F8FC-A541-4840-A60F-3E4CF3FAB824}"))).Create();
                BPManager manager = APEnvironment.BPMgr;
                Assert.Empty(view.Items);
                Assert.Empty(callstack.Items);

                IBP bp = manager.CreateBreakpoint(Guid.NewGuid(), project.Handle, Guid.NewGuid(), 5, string.Empty, null, HitCountCondition.Always, -1);
                Assert.True(manager.SetBreakpoint(bp));
                Assert.Equal(new[] { bp }, manager.GetBreakpoints(bp.ApplicationGuid));
                Assert.Single(view.Items);
                Assert.Equal("5", view.Items[0].SubItems[1].Text);

                manager.DisableBreakpoint(bp);
                Assert.False(bp.IsEnabled);
                Assert.Equal("False", view.Items[0].SubItems[3].Text);
                manager.ClearBreakpoint(bp);
                Assert.Empty(manager.GetBreakpoints());
                Assert.Empty(view.Items);
                view.Dispose();
                callstack.Dispose();
            }
        }

        [Fact]
        public void TheBreakpointCommandsAreFoundByTheirWordsAndAreDisabledWithoutAnOnlineEditor()
        {
            foreach (string words in new[] { "breakpoints enable", "breakpoints disable", "breakpoints toggle" })
            {
                string[] arguments;
                IStandardCommand command = ((CommandManager)SystemInstances.Engine.CommandManager).FindBatchCommand(words.Split(' '), out arguments);
                Assert.NotNull(command);
                Assert.False(command.Enabled);
                Assert.Throws<BatchInteractiveException>(() => command.ExecuteBatch(new string[0]));
            }
        }
    }
}
