/*
 * Maps command names to command classes and builds each command's options. When the class is first
 * used, reflection over the executing assembly collects every class that implements ICommand and
 * carries CommandNamesAttribute, keyed case-insensitively by each of its names. Create
 * instantiates the class registered for a name. ProcessCommandOptions lets a command read its
 * options, then rejects any that are left over.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace BriviDor.Commands
{
    public static class CommandFactory
    {
        /// <summary>
        /// Built once at type initialization. Two commands sharing a name, even one that differs
        /// only in case, make ToDictionary throw, and the type initializer then fails.
        /// </summary>
        private static readonly Dictionary<string, Type> _commandsFactory = CreateCommandsFactory();

        public static ICommand Create(string commandName)
        {
            Type type = null;
            if (_commandsFactory.TryGetValue(commandName, out type))
            {
                // Uses the public parameterless constructor, so a new command object is made on
                // each call.
                return (ICommand)type.Assembly.CreateInstance(type.FullName);
            }

            throw new WrongCommandLineArgumentsException(string.Format("The command \"{0}\" doesn't exist.", commandName));
        }

        /// <summary>
        /// The callback must take the options it uses, because anything still counted in
        /// commandOptions afterwards raises TooManyOptionsException. With a null callback the
        /// result is null and any option at all is rejected, e.g. 'help -x'.
        /// </summary>
        public static T ProcessCommandOptions<T>(CommandLine commandLine, Func<CommandOptions, T> processCommandOptions) where T : class
        {
            CommandOptions commandOptions = commandLine.GetOptions();
            T tCommandOptions;
            if (processCommandOptions == null)
            {
                T tCommandOption = default(T);
                tCommandOptions = tCommandOption;
            }
            else
            {
                tCommandOptions = processCommandOptions(commandOptions);
            }
            T t = tCommandOptions;
            if (commandOptions.Count > 0)
            {
                throw new TooManyOptionsException(commandOptions.GetOptionsNames());
            }
            return t;
        }

        public static void PrintHelp()
        {
            Console.WriteLine(BriviDor.Files.HelpContent);
        }

        private static Dictionary<string, Type> CreateCommandsFactory()
        {
            // Only the first CommandNamesAttribute of a type is used, inherited ones included, and
            // types without one are ignored.
            return (from t in Assembly.GetExecutingAssembly().GetTypes().Select((Type type) => new
            {
                type = type,
                cmdNames = ((CommandNamesAttribute)type.GetCustomAttributes(typeof(CommandNamesAttribute), true).FirstOrDefault<object>())
            })
            where typeof(ICommand).IsAssignableFrom(t.type) && t.cmdNames != null
            select t).SelectMany(e => 
                from name in e.cmdNames.Names
                select new KeyValuePair<string, Type>(name, e.type)).ToDictionary<KeyValuePair<string, Type>, string, Type>((KeyValuePair<string, Type> q) => q.Key, (KeyValuePair<string, Type> q) => q.Value, StringComparer.OrdinalIgnoreCase);
        }
    }
}
