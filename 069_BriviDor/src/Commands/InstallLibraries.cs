/*
 * Installs library files into the first repository reported by LibraryManager, for an optional
 * profile. As with importdevices, an empty file list returns 0 before ElreviaHelper.Start is
 * called, and otherwise each file is installed in list order.
 */
using BriviDor.Elrevia;
using static BriviDor.Elrevia.AP;
using BriviDor.Commands.Helpers;
using System;
using System.Linq;

namespace BriviDor.Commands
{
    [CommandNames("installlibraries")]
    public class InstallLibraries : ICommand
    {
        public int Execute(CommandLine commandLine)
        {
            var installLibrariesInfo = CommandFactory.ProcessCommandOptions(commandLine, ProcessCommandOptions);

            if (!installLibrariesInfo.LibrariesFiles.Any())
            {
                return 0;
            }

            ElreviaHelper.Start(installLibrariesInfo.ProfileName);

            // First throws an InvalidOperationException when no repository exists, which Main
            // reports as an unexpected error with exit code 2.
            var repo = LibraryManager.GetAllRepositories().First();

            foreach (var curFile in installLibrariesInfo.LibrariesFiles)
            {
                Console.WriteLine("Installing {0}", curFile);
                LibraryManager.InstallLibrary(repo, curFile, true);
            }

            return 0;
        }

        private static InstallLibrariesInfo ProcessCommandOptions(CommandOptions commandOptions)
        {
            var installLibrariesInfo = new InstallLibrariesInfo();

            installLibrariesInfo.ProfileName = commandOptions.TryRetrieveOption("profile", "p");
            installLibrariesInfo.LibrariesFiles = FilesListHelper.GetFiles(commandOptions, "librariesfile", "libraries", "libs");

            return installLibrariesInfo;
        }

        private class InstallLibrariesInfo
        {
            public string ProfileName { get; set; }
            public string[] LibrariesFiles { get; set; }
        }
    }
}
