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
    public class CrossReferenceViewTests : IDisposable
    {
        readonly Frame _frame = new Frame();
        readonly CommandManager _commands;

        public CrossReferenceViewTests()
        {
            SystemInstances.Engine.Initialize();
            _commands = (CommandManager)SystemInstances.Engine.CommandManager;
            SystemInstances.Engine.Frame = _frame;
        }

        public void Dispose()
        {
            foreach (IView view in _frame.GetViews())
                _frame.CloseView(view);
            SystemInstances.Engine.Frame = null;
            _frame.Dispose();
            SystemInstances.OptionStorage.GetRootKey(OptionRoot.User).DeleteSubKey("{2DB0A98A-C05D-41c7-99E6-B6D97D45AF55}");
        }

        void Run(params string[] words)
        {
            string[] arguments;
            _commands.FindBatchCommand(words, out arguments).ExecuteBatch(arguments);
        }

        [Fact]
        public void BrowseCrossReferencesOpensTheCrossReferenceView()
        {
            Run("browse", "crossreferences");
            Assert.IsType<CrossReferenceView>(_frame.GetViews(Common.GUID_CROSSREFERENCEVIEW).Single());
            Assert.Throws<BatchTooManyArgumentsException>(() => Run("browse", "crossreferences", "x"));
        }

        [Fact]
        public void BrowseCallTreeOpensTheCallTreeView()
        {
            Run("browse", "calltree");
            Assert.IsType<CallTreeView>(_frame.GetViews(Common.GUID_CALLTREEVIEW).Single());
            SystemInstances.Engine.Frame = null;
            Assert.Throws<BatchInteractiveException>(() => Run("browse", "calltree"));
        }

        [Fact]
        public void TheLegacyViewFactoryCreatesTheCrossReferenceView()
        {
            var factory = (IViewFactory)ComponentManager.Singleton.CreateInstance(new Guid("{9642A0A0-11C3-4090-998F-03CB7E33B921}"));
            Assert.Equal("Cross References", factory.Name);
            Assert.IsType<CrossReferenceView>(factory.Create());
        }

        [Fact]
        public void ASearchTheLanguageModelKnowsNothingOfFindsNothing()
        {
            // As other parts (103) ask it: the view opened in the frame searches a symbol.
            var view = (CrossReferenceView)_frame.OpenView(Common.GUID_CROSSREFERENCEVIEW, null);
            ((ICrossReferenceView)view).PerformSearchForSymbol("  Motor ");
            var watch = Stopwatch.StartNew();
            while (!(view.StatusText ?? "").Contains("Nothing found") && watch.ElapsedMilliseconds < 10000)
            {
                Application.DoEvents();
                Thread.Sleep(10);
            }
            Assert.Equal("Nothing found for \"Motor\".", view.StatusText);
            Assert.Equal("Cross references of \"Motor\"", view.Model.Caption);
            Assert.False(view.Model.ItemsFound());
        }

        [Fact]
        public void TheCallTreeKeepsTheNamesSearchedLastFirst()
        {
            var view = new CallTreeView();
            foreach (string stPou in new[] { "A", "B", "A" })
                view.ShowCallTree(stPou);
            Assert.Equal("Nothing found for \"A\".", view.StatusText);
            Assert.Equal("Call tree of \"A\"", view.Model.Caption);
            Assert.Equal(new[] { "B", "A" }, CallTreeModel.GetRecentPOUs().Take(2).ToArray());
        }
    }
}
