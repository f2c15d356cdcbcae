/*
 * Splits raw arguments into a command name, which is the first argument, and a CommandOptions set
 * parsed from the rest, rejecting an empty argument list.
 */
using System.Diagnostics.CodeAnalysis;
using System.Linq;

namespace BriviDor.Commands
{
    public class CommandLine
    {
        public string Name { get; private set; }

        public static CommandLine Parse(string[] args)
        {
            if (args.Length < MinimumArgumentsCount)
            {
                throw new WrongCommandLineArgumentsException($"Too few arguments. Minimum argument(s): {MinimumArgumentsCount}.");
            }

            var commandName = args.First();
            var commandOptions = CommandOptions.Parse(args.Skip(1));

            return new CommandLine(commandName, commandOptions);
        }

        /// <summary>
        /// Returns a fresh copy on each call, so options consumed by TryRetrieveOption on one copy
        /// are still present for the next caller.
        /// </summary>
        public CommandOptions GetOptions()
        {
            return new CommandOptions(_options);
        }

        private CommandLine(string commandName, CommandOptions commandOptions)
        {
            Name = commandName;
            _options = commandOptions;
        }

        private const int MinimumArgumentsCount = 1;

        private readonly CommandOptions _options;
    }
}
