/*
 * Holds named options parsed from arguments of the form -name or /name with an optional :value,
 * keyed without regard to case. Retrieving an option removes it, so each option can be read once
 * per instance, and the copy constructor lets CommandLine hand out independent sets.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;

namespace BriviDor.Commands
{
    public class CommandOptions
    {
        public CommandOptions(CommandOptions commandOptions)
        {
            _options = new Dictionary<string, string>(commandOptions._options, optionsKeyComparer);
        }

        public CommandOptions()
        {
            _options = new Dictionary<string, string>(optionsKeyComparer);
        }

        public int Count => _options.Count;

        public static CommandOptions Parse(IEnumerable<string> args)
        {
            var commandOptions = new CommandOptions();

            int a = 0;

            foreach (string t_arg in args)
            {
                var t_match = _argumentParse.Match(t_arg);

                if (t_match.Success)
                {
                    // Example: /file:a.txt gives Name file and Value a.txt; -separator has no
                    // value group, so Value is the empty string rather than null.
                    string name = t_match.Groups["Name"].Value;
                    string value = t_match.Groups["Value"].Value;

                    // Dictionary.Add throws an ArgumentException on a repeated name, including
                    // names that differ only in case, such as -p and -P.
                    commandOptions._options.Add(name, value);
                }
                else
                {
                    // The index counts only option arguments, so when called from
                    // CommandLine.Parse, which skips the command name, it is one less than the
                    // position in the full argument list.
                    throw new WrongCommandLineArgumentsException($"Wrong option format at argument {a}: \"{t_arg}\"");
                }

                a++;
            }

            return commandOptions;
        }

        public string RetrieveOption(params string[] optionsNames)
        {
            var opt_value = TryRetrieveOption(optionsNames);

            if (opt_value is null)
            {
                throw new WrongCommandLineArgumentsException($"Missing option: {optionsNames.First()}");
            }

            return opt_value;
        }

        public string TryRetrieveOption(params string[] optionNames)
        {
            string value = null;

            // Aliases are tried in order and only the first one found is removed; a second alias
            // given for the same option stays in the set.
            foreach (string t_name in optionNames)
            {
                // TryGetValue sets value to null on a miss, so null comes back when no alias
                // matches.
                if (_options.TryGetValue(t_name, out value))
                {
                    // Removing the entry is what makes a second retrieval return null; Trim then
                    // strips every leading and trailing quote of either kind, so "a b" becomes a
                    // b.
                    _options.Remove(t_name);
                    // removes quotes
                    value = value.Trim('\'', '\"');
                    break;
                }
            }

            return value;
        }

        public string[] GetOptionsNames()
        {
            return _options.Keys.ToArray();
        }

        private readonly StringComparer optionsKeyComparer = StringComparer.OrdinalIgnoreCase;

        private readonly Dictionary<string, string> _options;
        private static readonly Regex _argumentParse = new Regex("^[-/](?<Name>[A-Za-z][A-Za-z0_9]*)(:(?<Value>.*))?$", RegexOptions.Compiled);
    }
}
