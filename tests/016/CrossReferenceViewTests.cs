/*
 * Opens the cross reference and call tree views through batch commands, through a component
 * factory and directly, and runs symbol searches against a test project. Each test gets a fresh
 * Frame that becomes the engine's frame, and Dispose tears it down and clears stored user options.
 * Searches run asynchronously, so Search pumps the message loop until the view's model settles.
 */
using System;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Host;
using PELTELOR.ElreVia.Core.Options;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.CrossReferenceView;
using Xunit;

namespace Tests.P016
{
    /// <summary>The browse commands open the cross reference and call tree views; the views search through the language model.</summary>
    [Collection("Projects of the engine")]
    public class CrossReferenceViewTests : IDisposable
    {
        /// <summary>
        /// A new frame per test, so that GetViews counts only the views this test opened.
        /// </summary>
        readonly Frame _frame = new Frame();
        readonly CommandManager _commands;

        /// <summary>
        /// The engine must be initialized before its command manager is read and before it is given
        /// the frame.
        /// </summary>
        public CrossReferenceViewTests()
        {
            SystemInstances.Engine.Initialize();
            _commands = (CommandManager)SystemInstances.Engine.CommandManager;
            SystemInstances.Engine.Frame = _frame;
        }

        public void Dispose()
        {
            // Closing every view before the frame is detached and disposed lets each view shut
            // down while the frame still exists.
            foreach (IView view in _frame.GetViews())
                _frame.CloseView(view);
            SystemInstances.Engine.Frame = null;
            _frame.Dispose();
            // Deletes this sub key under the user option root so that settings stored by one test
            // do not carry into the next.
            SystemInstances.OptionStorage.GetRootKey(OptionRoot.User).DeleteSubKey("{2DB0A98A-C05D-41c7-99E6-B6D97D45AF55}");
        }

        void Run(params string[] words)
        {
            string[] arguments;
            // FindBatchCommand splits the words into the command and its leftover arguments;
            // ExecuteBatch then gets only the leftovers.
            _commands.FindBatchCommand(words, out arguments).ExecuteBatch(arguments);
        }

        [Fact]
        public void BrowseCrossReferencesOpensTheCrossReferenceView()
        {
            Run("browse", "crossreferences");
            Assert.IsType<CrossReferenceView>(_frame.GetViews(Common.GUID_CROSSREFERENCEVIEW).Single());
            // The command takes no arguments, so any extra word raises
            // BatchTooManyArgumentsException.
            Assert.Throws<BatchTooManyArgumentsException>(() => Run("browse", "crossreferences", "x"));
        }

        [Fact]
        public void BrowseCallTreeOpensTheCallTreeView()
        {
            Run("browse", "calltree");
            Assert.IsType<CallTreeView>(_frame.GetViews(Common.GUID_CALLTREEVIEW).Single());
            // With no frame attached, the command cannot open an interactive view and throws
            // BatchInteractiveException.
            SystemInstances.Engine.Frame = null;
            Assert.Throws<BatchInteractiveException>(() => Run("browse", "calltree"));
        }

        [Fact]
        public void TheLegacyViewFactoryCreatesTheCrossReferenceView()
        {
            // The view is created through its component GUID, by the same route as any other
            // component.
            var factory = (IViewFactory)ComponentManager.Singleton.CreateInstance(new Guid("{9642A0A0-11C3-4090-998F-03CB7E33B921}"));
            Assert.Equal("Cross References", factory.Name);
            Assert.IsType<CrossReferenceView>(factory.Create());
        }

        /// <summary>Searches the symbol in the view opened in the frame, as other parts (103) hand it one, and waits for the end.</summary>
        CrossReferenceView Search(string stSymbol)
        {
            // The frame is shown first so the view opened next is live and can update its status
            // as the search runs.
            _frame.Show();
            var view = (CrossReferenceView)_frame.OpenView(Common.GUID_CROSSREFERENCEVIEW, null);
            ((ICrossReferenceView)view).PerformSearchForSymbol(stSymbol);
            var watch = Stopwatch.StartNew();
            // Waits up to 10 seconds until the search has stopped and has either found items or
            // reported "Nothing found". The null-coalesce guards against a status text that is not
            // yet set.
            while ((view.Model.Progress.IsRunning || !(view.Model.ItemsFound() || (view.StatusText ?? "").Contains("Nothing found"))) && watch.ElapsedMilliseconds < 10000)
            {
                // Pumping messages lets the search's UI updates run on this thread. Without it the
                // loop could not observe progress.
                Application.DoEvents();
                Thread.Sleep(10);
            }
            // A short final pause and pump lets the last status and item updates land before the
            // test reads them.
            Thread.Sleep(50);
            Application.DoEvents();
            return view;
        }

        [Fact]
        public void ASearchListsTheAccessesToTheSymbolInThePOUsOfTheProject()
        {
            using (var project = new Tests.P089.TestProject())
            {
                Guid application = project.AddApplication();
                // Motor declares bStart, reads it in the IF, and writes it in the assignment,
                // which gives three accesses within Motor.
                project.AddPOU(application, "Motor", "FUNCTION_BLOCK Motor\nVAR_INPUT\n\tbStart : BOOL;\nEND_VAR\n", "IF bStart THEN\n\tbStart := FALSE;\nEND_IF");
                // PLC_PRG passes bStart as an input to its instance, and this counts as a write in
                // PLC_PRG.
                project.AddPOU(application, "PLC_PRG", "PROGRAM PLC_PRG\nVAR\n\tMotor_0 : Motor;\nEND_VAR\n", "Motor_0(bStart := TRUE);");
                // The blanks around the name are deliberate: the search still finds the accesses,
                // so surrounding whitespace does not affect it.
                CrossReferenceView view = Search("  bStart ");
                Assert.True(view.Model.ItemsFound(), view.StatusText);
                // Each row is the POU column joined to the access column, sorted so the comparison
                // does not depend on row order.
                Assert.Equal(new[] { "Motor Declaration", "Motor Read", "Motor Write", "PLC_PRG Write" },
                    view.Model.GetNodes(false).Select(n => n.GetStringValue((int)Common.COLUMN_INDEXES.POU, false) + " " + n.GetStringValue((int)Common.COLUMN_INDEXES.ACCESS, false)).OrderBy(t => t));
                // A name that nothing declares.
                view = Search("bStop");
                // The status quotes the searched name exactly when no access exists.
                Assert.Equal("Nothing found for \"bStop\".", view.StatusText);
                Assert.False(view.Model.ItemsFound());
            }
        }

        [Fact]
        public void TheCallTreeKeepsTheNamesSearchedLastFirst()
        {
            // The view is created directly, without a frame or project, so every search finds
            // nothing.
            var view = new CallTreeView();
            foreach (string stPou in new[] { "A", "B", "A" })
                view.ShowCallTree(stPou);
            // The status and caption reflect the last search, "A".
            Assert.Equal("Nothing found for \"A\".", view.StatusText);
            Assert.Equal("Call tree of \"A\"", view.Model.Caption);
            // After searching A, B and A, the shared recent list begins with B and then A.
            Assert.Equal(new[] { "B", "A" }, CallTreeModel.GetRecentPOUs().Take(2).ToArray());
        }
    }
}
