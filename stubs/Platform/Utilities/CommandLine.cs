// Stand-in for the platform's Utilities assembly: the process command line split into switches
// (--name), options (--name=value) and subjects (plain arguments).
using System;
using System.Collections.Generic;
using System.Linq;

namespace PELTELOR.ElreVia.Utilities
{
    public class CommandLine
    {
        readonly List<string> _switches = new List<string>();
        readonly Dictionary<string, string> _options = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        readonly List<string> _subjects = new List<string>();

        public CommandLine() : this(Environment.GetCommandLineArgs().Skip(1).ToArray())
        {
        }

        public CommandLine(string[] args)
        {
            foreach (string arg in args)
            {
                if (!arg.StartsWith("--"))
                {
                    _subjects.Add(arg);
                    continue;
                }
                string body = arg.Substring(2);
                int eq = body.IndexOf('=');
                if (body.Length == 0 || eq == 0)
                    Error = "Invalid argument: " + arg;
                else if (eq < 0)
                    _switches.Add(body);
                else
                    _options[body.Substring(0, eq)] = body.Substring(eq + 1);
            }
        }

        public static string CommandLineWithoutExeName
        {
            get { return string.Join(" ", Environment.GetCommandLineArgs().Skip(1)); }
        }

        public bool HasError { get { return Error != null; } }

        public string Error { get; private set; }

        public string[] Switches { get { return _switches.ToArray(); } }

        public string[] Options { get { return _options.Keys.ToArray(); } }

        public string[] Subjects { get { return _subjects.ToArray(); } }

        public bool ContainsSwitch(string name)
        {
            return _switches.Contains(name, StringComparer.OrdinalIgnoreCase);
        }

        /// <summary>Null when the option is not given.</summary>
        public string GetOptionValue(string name)
        {
            string value;
            return _options.TryGetValue(name, out value) ? value : null;
        }
    }
}
