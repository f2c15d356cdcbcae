using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using EvreZo.Inverter.BrilaVia;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Views;
using Xunit;

namespace Tests.P088
{
    public class DriveToolTests
    {
        static readonly Guid MessageViewFactory = new Guid("{0EABD42C-7E07-400b-A13F-644ED86551BC}");

        // The main window as the program sets it up: the engine's frame, opening a view through its
        // view manager (the platform's view factory manager by its type guid), as Program opens
        // the drive view, and closing it again.
        [Fact]
        public void MainFormOpensAViewOnceThroughItsViewManagerAndClosesIt()
        {
            SystemInstances.Engine.Initialize();
            using (var main = new MainForm())
            {
                SystemInstances.Engine.Frame = main;
                try
                {
                    IView view = main.OpenView(MessageViewFactory, "");
                    Assert.NotNull(view);
                    Assert.Same(view, main.OpenView(MessageViewFactory, ""));
                    Assert.Equal(new[] { view }, main.GetViews(MessageViewFactory));

                    main.CloseView(view);
                    view.Control.Dispose();
                    Assert.Empty(main.GetViews());
                    Assert.Null(main.OpenView(Guid.NewGuid(), ""));
                }
                finally
                {
                    SystemInstances.Engine.Frame = null;
                }
            }
        }

        // The frame's message service writes into the log below the view, newest first, shows
        // the log only while it holds text, and answers prompts without a dialog.
        [Fact]
        public void MessagesGoToTheLogNewestFirstAndPromptsAreAnsweredWithoutADialog()
        {
            var log = new RichTextBox();
            var split = new SplitContainer { Orientation = Orientation.Horizontal, Size = new Size(300, 600) };
            var form = new Form { ClientSize = new Size(300, 600) };
            form.Controls.Add(split);
            split.Panel2.Controls.Add(log);
            IMessageService messages = new PDQMessageService(log, split);

            messages.Information("first");
            messages.Error("Not enough memory on device");
            Assert.StartsWith("Error: Not enough memory on deviceThe project device version", log.Text);
            Assert.Contains("Information: first", log.Text);
            Assert.Equal(split.Panel2.Parent.Height - 32, split.SplitterDistance);

            messages.Information("Clear Messages");
            Assert.Equal("", log.Text);

            Assert.Equal(PromptResult.OK, messages.Prompt("Do you want to upgrade the storage format for this project?", PromptChoice.OKCancel, PromptResult.Cancel));
            Assert.Equal(PromptResult.No, messages.Prompt("The current project has been changed. Do you want to save the changes?", PromptChoice.YesNo, PromptResult.Yes));
            Assert.Equal(PromptResult.Yes, messages.Prompt("The device version is newer.", PromptChoice.YesNo, PromptResult.No));
            Assert.Equal(PromptResult.No, messages.Prompt("Close the QuickTool?", PromptChoice.YesNo, PromptResult.No));
            form.Dispose();
        }

        // The recent projects: newest on top, a path listed again (in any case) moves up and keeps
        // its pin, at most sixteen kept (the oldest unpinned go first), and read back from the
        // option storage by a new list on the same key.
        [Fact]
        public void RecentProjectsKeepSixteenNewestFirstPinnedOnesStayAndAreReadBack()
        {
            SystemInstances.Engine.Initialize();
            string key = Guid.NewGuid().ToString("B");
            var list = new PickList(key);
            for (int i = 0; i < 17; i++)
                list.Add("/p/" + i + ".project", false);
            Assert.Equal(16, list.Count);
            Assert.Equal("/p/16.project", list.GetPath(0));
            Assert.Equal("/p/1.project", list.GetPath(15));

            list.SetPin(15, true);
            list.Add("/P/1.PROJECT", true);
            Assert.Equal("/p/1.project", list.GetPath(0));
            Assert.True(list.IsPinned(0));
            Assert.True(list.IsReadOnly(0));
            for (int i = 17; i < 40; i++)
                list.Add("/p/" + i + ".project", false);
            Assert.Contains("/p/1.project", Paths(list));

            // Read back, the pinned paths come first.
            var again = new PickList(key);
            Assert.Equal(Paths(list).OrderBy(p => p), Paths(again).OrderBy(p => p));
            Assert.Equal("/p/1.project", again.GetPath(0));
            Assert.True(again.IsPinned(0));
        }

        static string[] Paths(PickList list)
        {
            var paths = new string[list.Count];
            for (int i = 0; i < paths.Length; i++)
                paths[i] = list.GetPath(i);
            return paths;
        }

        // The start resets the plug-in cache after a change of the product version: the check
        // stores the new version, so the next start sees none.
        [Fact]
        public void AChangedProductVersionIsSeenOnce()
        {
            EvreZo.Inverter.BrilaVia.Properties.Settings.Default.LastVersion = "0.0.0.0";
            Assert.True(Program.VersionChanged());
            Assert.False(Program.VersionChanged());
        }
    }
}
