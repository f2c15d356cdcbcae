// Stand-in for the platform's command manager: the commands and categories of the loaded parts,
// found by type guid, by category and by batch words, and run.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.Core.Host
{
    public class CommandManager : ICommandManager7
    {
        readonly Dictionary<Guid, ICommand> _commands = new Dictionary<Guid, ICommand>();
        List<Guid> _commandGuids;

        public event EventHandler<CommandExecutingEventArgs> CommandExecuting;

        public event EventHandler<CommandExecutedEventArgs> CommandExecuted;

        public event EventHandler<CommandExceptionEventArgs> CommandRaisedException;

        /// <summary>The type guids of every command class of the loaded parts.</summary>
        IEnumerable<Guid> CommandGuids
        {
            get
            {
                if (_commandGuids == null)
                {
                    _commandGuids = ComponentManager.Singleton.Types
                        .Where(t => typeof(ICommand).IsAssignableFrom(t) && TypeGuidAttribute.FromType(t) != null)
                        .Select(t => TypeGuidAttribute.FromType(t).Guid).Distinct().ToList();
                }
                return _commandGuids;
            }
        }

        public IEnumerable<ICommandCategory> Categories
        {
            get
            {
                return ComponentManager.Singleton.Types
                    .Where(t => typeof(ICommandCategory).IsAssignableFrom(t) && TypeGuidAttribute.FromType(t) != null)
                    .Select(t => (ICommandCategory)ComponentManager.Singleton.CreateInstance(TypeGuidAttribute.FromType(t).Guid)).ToList();
            }
        }

        /// <summary>The command with the type guid, created once; null when no part has it.</summary>
        public ICommand GetCommand(Guid gdCmd)
        {
            ICommand command;
            if (!_commands.TryGetValue(gdCmd, out command))
            {
                command = ComponentManager.Singleton.CreateInstanceOrNull(gdCmd) as ICommand;
                if (command != null)
                    _commands[gdCmd] = command;
            }
            return command;
        }

        public IEnumerable<object> GetCommands(Guid commandCategoryGuid)
        {
            return CommandGuids.Select(GetCommand).Where(c => c != null && c.Category == commandCategoryGuid).Cast<object>().ToList();
        }

        /// <summary>The batch words of a standard, text or list command; null for other commands.</summary>
        public static string[] BatchWords(ICommand command)
        {
            if (command is IStandardCommand)
                return ((IStandardCommand)command).BatchCommand;
            if (command is ITextCommand)
                return ((ITextCommand)command).BatchCommand;
            return command is IListCommand ? ((IListCommand)command).BatchCommand : null;
        }

        /// <summary>The command whose batch words are exactly these, or null.</summary>
        public ICommand GetBatchCommand(string[] batchCommand)
        {
            return CommandGuids.Select(GetCommand)
                .FirstOrDefault(c => c != null && BatchWords(c) != null && BatchWords(c).SequenceEqual(batchCommand, StringComparer.OrdinalIgnoreCase));
        }

        /// <summary>
        /// Splits words into the batch words of the longest matching standard command and its
        /// arguments; null when no command matches.
        /// </summary>
        public IStandardCommand FindBatchCommand(string[] words, out string[] arguments)
        {
            return (IStandardCommand)FindCommand(words, out arguments, c => c is IStandardCommand);
        }

        /// <summary>As FindBatchCommand, among the standard, text and list commands.</summary>
        public ICommand FindCommand(string[] words, out string[] arguments)
        {
            return FindCommand(words, out arguments, c => true);
        }

        ICommand FindCommand(string[] words, out string[] arguments, Func<ICommand, bool> kind)
        {
            ICommand best = CommandGuids.Select(GetCommand).Where(c => c != null && kind(c) && BatchWords(c) != null)
                .Where(c => BatchWords(c).Length > 0 && BatchWords(c).Length <= words.Length
                    && BatchWords(c).SequenceEqual(words.Take(BatchWords(c).Length), StringComparer.OrdinalIgnoreCase))
                .OrderByDescending(c => BatchWords(c).Length).FirstOrDefault();
            arguments = best == null ? null : words.Skip(BatchWords(best).Length).ToArray();
            return best;
        }

        public Guid GetCommandCategory(Guid gdCmd)
        {
            ICommand command = GetCommand(gdCmd);
            return command == null ? Guid.Empty : command.Category;
        }

        public string GetCommandName(Guid commandGuid)
        {
            ICommand command = GetCommand(commandGuid);
            return command == null ? null : command.Name;
        }

        public string GetCommandContextlessName(Guid commandGuid)
        {
            return GetCommandName(commandGuid);
        }

        public Icon GetCommandSmallIcon(Guid commandGuid)
        {
            ICommand command = GetCommand(commandGuid);
            return command == null ? null : command.SmallIcon;
        }

        public bool GetCommandEnabled(Guid gdCmd)
        {
            ICommand command = GetCommand(gdCmd);
            return command != null && command.Enabled;
        }

        public bool IsCommandVisible(Guid gdCmd, bool bContextMenu)
        {
            ICommand command = GetCommand(gdCmd);
            return command != null && command.IsVisible(bContextMenu);
        }

        public bool GetCommandHidden(Guid commandGuid)
        {
            return GetCommand(commandGuid) == null;
        }

        public bool CheckPermission(object typeGuid, bool bSilent)
        {
            return true;
        }

        public string[] CreateStandardCommandBatchArguments(Guid gdCmd, bool bContextMenu)
        {
            IStandardCommand command = GetCommand(gdCmd) as IStandardCommand;
            return command == null ? null : command.CreateBatchArguments();
        }

        /// <summary>Runs the command as from the user interface: it asks for its own arguments.</summary>
        public void ExecuteStandardCommand(Guid gdCmd, bool bContextMenu)
        {
            string[] arguments = CreateStandardCommandBatchArguments(gdCmd, bContextMenu);
            if (arguments != null)
                ExecuteCommand(gdCmd, arguments);
        }

        public void ExecuteCommand(Guid gdCmd)
        {
            ExecuteCommand(gdCmd, new string[0]);
        }

        public void ExecuteCommand(Guid gdCmd, object argument)
        {
            ExecuteCommand(gdCmd, argument as string[] ?? new[] { Convert.ToString(argument) });
        }

        public void ExecuteCommand(Guid gdCmd, string[] commandArgs)
        {
            ICommand command = GetCommand(gdCmd);
            if (command == null)
                throw new ArgumentException("No command with the type guid " + gdCmd);
            if (CommandExecuting != null)
                CommandExecuting(this, new CommandExecutingEventArgs { CommandGuid = gdCmd });
            try
            {
                command.ExecuteBatch(commandArgs);
            }
            catch (Exception ex)
            {
                if (CommandRaisedException != null)
                    CommandRaisedException(this, new CommandExceptionEventArgs { CommandGuid = gdCmd, Exception = ex });
                throw;
            }
            if (CommandExecuted != null)
                CommandExecuted(this, new CommandExecutedEventArgs { CommandGuid = gdCmd });
        }
    }
}
