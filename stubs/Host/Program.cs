// The start for the plug-ins (stand-in for the platform's host program). "Host.exe" opens the frame
// with the loaded parts; "Host.exe WORD WORD ..." runs the command with those batch words on the
// current project and prints its messages; several commands are separated by ";".
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Host;
using PELTELOR.ElreVia.Core.Messages;

namespace PELTELOR.ElreVia.Host
{
    static class Program
    {
        [STAThread]
        static int Main(string[] args)
        {
            IEngine engine = SystemInstances.Engine;
            engine.Initialize();
            ReportLoadedParts();
            // An exception that a window's handler lets through is shown, and the frame goes on (Mono
            // closed every window: 025's slave scan that cannot connect rethrows its error).
            Application.ThreadException += (sender, e) => engine.MessageService.Error(e.Exception.Message);
            if (args.Length == 0)
            {
                Application.EnableVisualStyles();
                var frame = new Core.Host.Frame();
                engine.Frame = frame;
                frame.OpenInitialViews();
                ((Engine)engine).ReportUIReady();
                Application.Run(frame);
                engine.Shutdown();
                return 0;
            }
            Core.Host.Frame shown = null;
            if (!string.IsNullOrEmpty(Environment.GetEnvironmentVariable("DISPLAY")))
            {
                // The frame shows, as for a user: the editors that the commands open have the focus there.
                shown = new Core.Host.Frame();
                engine.Frame = shown;
                shown.Show();
            }
            int result = RunCommands(args);
            engine.Shutdown();
            if (shown != null)
                shown.Dispose(); // its views' controls end here, not in the finalizer at exit
            return result;
        }

        /// <summary>Puts one message per loaded part into the message storage.</summary>
        static void ReportLoadedParts()
        {
            var category = new HostMessageCategory();
            foreach (string name in ComponentManager.Singleton.Types.Select(t => t.Assembly.GetName().Name).Distinct())
                SystemInstances.MessageStorage.AddMessage(category, new HostMessage("Loaded " + name, Severity.Information));
        }

        /// <summary>Runs each command in turn; 0 when all ran, 1 when one failed, 2 when one is unknown.</summary>
        static int RunCommands(string[] args)
        {
            var manager = (CommandManager)SystemInstances.Engine.CommandManager;
            var commands = new List<string[]> { new string[0] };
            foreach (string arg in args)
            {
                if (arg == ";")
                    commands.Add(new string[0]);
                else
                    commands[commands.Count - 1] = commands[commands.Count - 1].Concat(new[] { arg }).ToArray();
            }
            foreach (string[] words in commands.Where(c => c.Length > 0))
            {
                string[] arguments;
                ICommand command = manager.FindCommand(words, out arguments);
                if (command == null)
                {
                    Console.Error.WriteLine("Unknown command: {0}", string.Join(" ", words));
                    return 2;
                }
                try
                {
                    command.ExecuteBatch(arguments);
                }
                catch (Exception ex)
                {
                    Console.Error.WriteLine("Error: {0}", (ex.InnerException ?? ex).Message);
                    if (Environment.GetEnvironmentVariable("HOST_TRACE") != null)
                        Console.Error.WriteLine(ex);
                    return 1;
                }
                Console.WriteLine("Done: {0}", string.Join(" ", CommandManager.BatchWords(command)));
            }
            return 0;
        }

        [TypeGuid("{0C2E4A6B-8D1F-4E3A-9B5C-7D9F1A3B5C7E}")]
        class HostMessageCategory : IMessageCategory
        {
            public string Text
            {
                get { return "Host"; }
            }
        }

        class HostMessage : IMessage
        {
            public HostMessage(string stText, Severity severity)
            {
                Text = stText;
                Severity = severity;
            }

            public string Text { get; private set; }

            public Severity Severity { get; private set; }

            public short Length
            {
                get { return 0; }
            }

            public short PositionOffset
            {
                get { return 0; }
            }

            public long Position
            {
                get { return -1; }
            }

            public Guid ObjectGuid
            {
                get { return Guid.Empty; }
            }

            public int ProjectHandle
            {
                get { return -1; }
            }
        }
    }
}
