/*
 * Builds a profile from a profile name and a plugin-constraints file, then hands it to
 * ElreviaHelper.SetProfile. Each non-blank line of the file is split on spaces and tabs and parsed
 * with the same option syntax as the command line, yielding one PluginConstraint per line.
 */
using BriviDor.Elrevia;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace BriviDor.Commands
{
    [CommandNames("addplugins")]
    public class AddPluginsCommand : ICommand
    {
        public int Execute(CommandLine commandLine)
        {
            var profileInfo = CommandFactory.ProcessCommandOptions(commandLine, ProcessCommandOptions);
            ElreviaHelper.SetProfile(profileInfo);

            return 0;
        }

        private static ProfileInfo ProcessCommandOptions(CommandOptions commandOptions)
        {
            var pluginsConstraintsFile = commandOptions.RetrieveOption("file", "f");
            var profileInfo = new ProfileInfo();
            profileInfo.Name = commandOptions.RetrieveOption("profile", "p");
            // ToArray forces the lazy parser at this point, so an unreadable file or a bad line
            // fails during option processing, before SetProfile runs.
            profileInfo.PluginsConstraints = ParsePluginsConstraintsFile(pluginsConstraintsFile).ToArray();

            return profileInfo;
        }

        private static IEnumerable<PluginConstraint> ParsePluginsConstraintsFile(string pluginsConstraintsFilePath)
        {
            // Splitting on whitespace ignores quotes, unlike BatchCommand's parser; a line such as
            // -g:<guid> -v:1.2 gives two arguments.
            var linesQuery = File.ReadAllLines(pluginsConstraintsFilePath)
                .Where(line => !string.IsNullOrWhiteSpace(line))
                .Select(line => new { line, argsQuery = line.Split(new[] { ' ', '\t' }).Where(arg => !string.IsNullOrWhiteSpace(arg)).Select(arg => arg.Trim()) })
                .Select(e => e.argsQuery.ToArray());

            foreach (var args in linesQuery)
            {
                // Each line needs guid or g and version or v; any other options on the line are
                // left unread.
                var commandOptions = CommandOptions.Parse(args);

                yield return new PluginConstraint
                {
                    PluginId = Guid.Parse(commandOptions.RetrieveOption("guid", "g")),
                    Version = Version.Parse(commandOptions.RetrieveOption("version", "v"))
                };
            }
        }
    }
}
