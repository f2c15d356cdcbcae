/*
 * Implements the addplugin command: it reads a profile name, a plug-in GUID and a version from the
 * options, then pins that plug-in to exactly that version in the named profile.
 */
using System;
using BriviDor.Elrevia;

namespace BriviDor.Commands
{
    [CommandNames("addplugin")]
    public class AddPluginCommand : ICommand
    {
        public int Execute(CommandLine commandLine)
        {
            // Leftover options throw inside ProcessCommandOptions before SetProfile runs, so a bad
            // command line never changes the profile.
            ElreviaHelper.SetProfile(CommandFactory.ProcessCommandOptions(commandLine, ProcessCommandOptions));

            return 0;
        }

        private static ProfileInfo ProcessCommandOptions(CommandOptions commandOptions)
        {
            var profileName = commandOptions.RetrieveOption("profile", "p");

            // Guid.Parse and Version.Parse throw FormatException on malformed text, so a bad guid
            // or version also stops the command before any change.
            var constraint = new PluginConstraint
            {
                PluginId = Guid.Parse(commandOptions.RetrieveOption("guid", "g")),
                Version = Version.Parse(commandOptions.RetrieveOption("version", "v")),
            };

            var profile = new ProfileInfo
            {
                Name = profileName,
                PluginsConstraints = new[] { constraint },
            };
            return profile;
        }
    }
}
