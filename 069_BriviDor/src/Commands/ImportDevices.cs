/*
 * Imports device description files into the device repository for an optional profile. The file
 * list comes from FilesListHelper under the devdescfile, devdesc or dd option. When it is empty
 * the command returns 0 without starting the environment; otherwise it starts through
 * ElreviaHelper.Start and imports each file in list order, printing each name first.
 */
using PELTELOR.ElreVia.DeviceObject;
using BriviDor.Elrevia;
using static BriviDor.Elrevia.AP;
using BriviDor.Commands.Helpers;
using System;
using System.Linq;

namespace BriviDor.Commands
{
    [CommandNames("importdevices")]
    public class ImportDevices : ICommand
    {
        public int Execute(CommandLine commandLine)
        {
            var importDevicesInfo = CommandFactory.ProcessCommandOptions(commandLine, ProcessCommandOptions);

            if (!importDevicesInfo.DevDescFiles.Any())
                return 0;

            ElreviaHelper.Start(importDevicesInfo.ProfileName);

            foreach (var curDevDescFile in importDevicesInfo.DevDescFiles)
            {
                Console.WriteLine("Importing {0}", curDevDescFile);
                DeviceRepository.ImportDevice(curDevDescFile, null);
            }

            return 0;
        }

        private static ImportDevicesInfo ProcessCommandOptions(CommandOptions commandOptions)
        {
            var importDevicesInfo = new ImportDevicesInfo();

            importDevicesInfo.ProfileName = commandOptions.TryRetrieveOption("profile", "p");
            importDevicesInfo.DevDescFiles = FilesListHelper.GetFiles(commandOptions, "devdescfile", "devdesc", "dd");

            return importDevicesInfo;
        }

        private class ImportDevicesInfo
        {
            public string ProfileName { get; set; }
            public string[] DevDescFiles { get; set; }
        }
    }
}
