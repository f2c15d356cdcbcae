/*
 * Implements savemenu: it starts the engine and its frame under the given profile and reads the
 * menu configuration. It then writes that configuration as a UTF-8 XML archive to the path in the
 * file option. The profile option is optional and the file option is not.
 */
using System.IO;
using System.Text;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using BriviDor.Elrevia;

namespace BriviDor.Commands
{
    [CommandNames("savemenu")]
    public class SaveMenuCommand : ICommand
    {
        private class SaveMenuInfo
        {
            public string ProfileName { get; set; }
            public string File { get; set; }
        }

        public int Execute(CommandLine commandLine)
        {
            var options = CommandFactory.ProcessCommandOptions<SaveMenuInfo>(
                commandLine, ProcessCommandOptions);
            
            // Inside Start, a name stored through SetProfileName takes precedence over this one.
            // Without either name, null is used.
            ElreviaHelper.StartFrame(options.ProfileName);
            
            var menuConfig  = LoadMenuCommand.GetMenuConfiguration();

            // Path.GetDirectoryName returns an empty string for a bare file name, which would make
            // this call throw; the folder is only created when the name has a folder part.
            var directory = Path.GetDirectoryName(options.File);
            if (!string.IsNullOrEmpty(directory))
                Directory.CreateDirectory(directory);

            // The writer is created from its component GUID. The cast to IArchivable throws
            // InvalidCastException if the configuration object does not implement it.
            var writer      = ComponentManager.Singleton.CreateInstance<IArchiveWriter>(Guids.Objects.XmlArchiveWriter);
            writer.Initialize(options.File, Encoding.UTF8);
            writer.Save((IArchivable)menuConfig);

            return ExitCode.Ok;
        }

        private static SaveMenuInfo ProcessCommandOptions(CommandOptions commandOptions)
        {
            var options = new SaveMenuInfo();
            options.ProfileName = commandOptions.TryRetrieveOption("profile", "p");
            options.File = commandOptions.RetrieveOption("file", "f");

            return options;
        }
    }
}
