/*
 * Implements installplugin: it prepares the component manager and installs the plug-in file named
 * by the file option. On success it pins the named profile to the exact GUID and version of the
 * installed plug-in. The exit code reports whether the installation succeeded, and a failed
 * installation leaves the profile untouched.
 */
using System;
using PELTELOR.ElreVia.Core.Components;
using BriviDor.Elrevia;

namespace BriviDor.Commands
{
    [CommandNames("installplugin")]
    public class InstallPluginCommand : ICommand
    {
        private class Options
        {
            public string ProfileName { get; set; }
            public string PluginPath  { get; set; }
        }

        public int Execute(CommandLine commandLine)
        {
            // The plug-in cache and the two install settings are applied before the options are
            // read, so they are in place by the time InstallPlugIn runs.
            ElreviaHelper.ComponenteMgr.InitializePlugInCache(null);
            ElreviaHelper.ComponenteMgr.PermitUnresolvedAssembliesIfPresentInGAC = true;
            ElreviaHelper.ComponenteMgr.DisableReferenceChecksDuringInstall = true;
            
            var options = CommandFactory.ProcessCommandOptions<Options>(
                commandLine, ProcessCommandOptions);

            PlugInInformation plugInInfo = ElreviaHelper.ComponenteMgr.InstallPlugIn(options.PluginPath);

            // A null result means the installation failed. It returns ExitCode.InstallPluginFail
            // (10) and makes no profile change.
            if (plugInInfo != null)
            {
                var plugInName = plugInInfo.Name;

                var profileInfo = new ProfileInfo
                {
                    Name = options.ProfileName,
                    PluginsConstraints = new[]
                    {
                        new PluginConstraint { PluginId = plugInName.Guid, Version = plugInName.Version },
                    }
                };

                ElreviaHelper.SetProfile(profileInfo);
                
                Console.WriteLine("Installation success.");

                return ExitCode.Ok;
            }
            else
            {
                Console.WriteLine("Installation failed.");

                return ExitCode.InstallPluginFail;
            }
        }

        private static Options ProcessCommandOptions(CommandOptions commandOptions)
        {
            var options = new Options();
            options.ProfileName = commandOptions.RetrieveOption("profile", "p");
            options.PluginPath  = commandOptions.RetrieveOption("file", "f");

            return options;
        }
    }
}
