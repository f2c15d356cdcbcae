/*
 * Drives the message view through batch commands on a real, shown Frame. The first two tests
 * create a project in a temporary folder, set and show a Frame as the engine's frame, open the
 * view with "view messages" and add messages to the shared MessageStorage. They then pump Windows
 * messages until the view's TreeTableView has taken them in. Dispose clears the engine's frame
 * before disposing it, then closes the project and deletes the folder if one was created. The last
 * test runs with no frame, to show how the commands refuse wrong arguments.
 */
using System;
using System.IO;
using System.Linq;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Host;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.MessageView;
using Tests.P078;
using Xunit;

namespace Tests.P074
{
    /// <summary>
    /// The nested categories carry distinct type guids, so each test posts under its own category.
    /// </summary>
    public class MessageViewTests : IDisposable
    {
        [PELTELOR.ElreVia.Core.Components.TypeGuid("{3A5C7E9B-1D2F-4B6A-8C0E-2F4A6C8E0B1D}")]
        class Category : IMessageCategory
        {
            public string Text { get { return "Test"; } }
        }

        [PELTELOR.ElreVia.Core.Components.TypeGuid("{5B7D9FA1-3E4F-4C6B-9D1E-4A6C8E0B2D3F}")]
        class CountedCategory : IMessageCategory
        {
            public string Text { get { return "Counted"; } }
        }

        /// <summary>
        /// Every message has a fixed Length of 1 and a PositionOffset of 0; the tests set the other
        /// properties.
        /// </summary>
        class Message : IMessage
        {
            public string Text { get; set; }
            public Severity Severity { get; set; }
            public short Length { get { return 1; } }
            public short PositionOffset { get { return 0; } }
            public long Position { get; set; }
            public Guid ObjectGuid { get; set; }
            public int ProjectHandle { get; set; }
        }

        /// <summary>
        /// Only the tests that need a project create this folder, so Dispose checks that it exists
        /// before deleting it.
        /// </summary>
        readonly string _folder = Path.Combine(Path.GetTempPath(), "074-" + Guid.NewGuid().ToString("N"));
        readonly CommandManager _commands;
        /// <summary>
        /// Stays null in the test without a frame, and Dispose only touches the engine's frame when
        /// it is set.
        /// </summary>
        Frame _frame;
        IProject _project;

        public MessageViewTests()
        {
            SystemInstances.Engine.Initialize();
            _commands = (CommandManager)SystemInstances.Engine.CommandManager;
        }

        public void Dispose()
        {
            if (_frame != null)
            {
                // The engine's frame is cleared before the frame is disposed, so the engine never
                // points to a disposed frame.
                SystemInstances.Engine.Frame = null;
                _frame.Dispose();
            }
            if (_project != null)
                _project.Close();
            if (Directory.Exists(_folder))
                Directory.Delete(_folder, true);
        }

        /// <summary>
        /// Resolves the words to a command and runs it with whatever words the lookup left over.
        /// </summary>
        void Run(params string[] words)
        {
            string[] arguments;
            _commands.FindBatchCommand(words, out arguments).ExecuteBatch(arguments);
        }

        [Fact]
        public void NextAndPreviousMoveThroughTheMessagesOfTheViewedCategory()
        {
            Directory.CreateDirectory(_folder);
            _project = SystemInstances.Engine.Projects.CreateProject(_folder, "Test.project", new Guid[0]);
            // An object is added under the project root, and every message names it through
            // ObjectGuid and the project handle.
            Guid obj = SystemInstances.ObjectMgr.AddObject(_project.Handle, Guid.Empty, Guid.NewGuid(), new TestObject(), "POU", -1);
            _frame = new Frame();
            SystemInstances.Engine.Frame = _frame;
            _frame.Show();

            Run("view", "messages");
            // Single fails unless exactly one MessageView is open, so a second "view messages"
            // command elsewhere would break this lookup.
            var view = (MessageView)_frame.GetViews().Single(v => v is MessageView);
            var category = new Category();
            // Three error messages at positions 10, 20 and 30, all for the same object.
            foreach (int position in new[] { 10, 20, 30 })
                SystemInstances.MessageStorage.AddMessage(category, new Message { Text = "m" + position, Severity = Severity.Error, Position = position, ObjectGuid = obj, ProjectHandle = _project.Handle });
            TreeTableView list = view.Controls.OfType<TreeTableView>().Single();
            // The view takes queued messages in on its timer.
            for (int i = 0; i < 40 && list.Nodes.Count < 3; i++)
            {
                System.Threading.Thread.Sleep(50);
                System.Windows.Forms.Application.DoEvents();
            }
            Assert.Equal(3, list.Nodes.Count);

            // With node 0 focused, each "next" moves one node down.
            list.Nodes[0].Focus(0);
            Run("messages", "next");
            Assert.Same(list.Nodes[1], list.FocusedNode);
            Run("messages", "next");
            // The second "next" reaches node 2 and the third wraps round to node 0.
            Run("messages", "next");
            Assert.Same(list.Nodes[0], list.FocusedNode);
            // "prev" from node 0 wraps back to the last node, and only that node stays selected,
            // so moving replaces the selection.
            Run("messages", "prev");
            Assert.Same(list.Nodes[2], list.FocusedNode);
            Assert.Equal(1, list.SelectedNodes.Count);
        }

        [Fact]
        public void TheViewCountsTheSeveritiesThatTheHostWrites()
        {
            Directory.CreateDirectory(_folder);
            _project = SystemInstances.Engine.Projects.CreateProject(_folder, "Test.project", new Guid[0]);
            _frame = new Frame();
            SystemInstances.Engine.Frame = _frame;
            _frame.Show();

            Run("view", "messages");
            TreeTableView list = ((MessageView)_frame.GetViews().Single(v => v is MessageView)).Controls.OfType<TreeTableView>().Single();
            var category = new CountedCategory();
            // One message of each of four severities, with no object or position.
            foreach (Severity severity in new[] { Severity.FatalError, Severity.Error, Severity.Warning, Severity.Information })
                SystemInstances.MessageStorage.AddMessage(category, new Message { Text = severity.ToString(), Severity = severity, ProjectHandle = _project.Handle });
            // The same polling as above, this time waiting for four nodes.
            for (int i = 0; i < 40 && list.Nodes.Count < 4; i++)
            {
                System.Threading.Thread.Sleep(50);
                System.Windows.Forms.Application.DoEvents();
            }
            var model = (MessageListModel)list.Model;
            // Two errors means FatalError and Error are both counted as errors, while Information
            // ends up in MessageCount.
            Assert.Equal(new[] { 2, 1, 1 }, new[] { model.ErrorCount, model.WarningCount, model.MessageCount });
        }

        [Fact]
        public void MessageCommandsRefuseWrongArgumentsAndAMissingFrame()
        {
            string[] arguments;
            // The lookup leaves "extra" in arguments, so running the command with it fails on the
            // argument count.
            IStandardCommand next = _commands.FindBatchCommand(new[] { "messages", "next", "extra" }, out arguments);
            Assert.IsType<NextMessageCommand>(next);
            Assert.Throws<BatchTooManyArgumentsException>(() => next.ExecuteBatch(arguments));
            // With no arguments the command gets past the count check and then refuses to run
            // without a frame; "view messages" does the same.
            Assert.Throws<BatchInteractiveException>(() => next.ExecuteBatch(new string[0]));
            Assert.Throws<BatchInteractiveException>(() => _commands.FindBatchCommand(new[] { "view", "messages" }, out arguments).ExecuteBatch(arguments));
        }
    }
}
