/*
 * Implements updateplugins: for plug-ins that are already installed, it copies changed builds into
 * the plug-ins folder and pins the named profile to their versions. The options give the plug-in
 * files either as a folder scan or as a semicolon list. UpdatePlugins checks each file and copies
 * those that need it, together with their satellite resource assemblies. It deletes the plug-in
 * cache file when anything was copied and returns exact-version constraints for the copied
 * plug-ins only. Execute then writes those constraints to the profile, creating the profile if
 * needed.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using PELTELOR.ElreVia.Core.Components;
using BriviDor.Elrevia;

namespace BriviDor.Commands
{
    [CommandNames("updateplugins")]
    public class UpdatePluginsCommand : ICommand
    {
        private class Options
        {
            public string ProfileName { get; set; }
            public string[] PluginsPath { get; set; }
        }

        public int Execute(CommandLine commandLine)
        {
            var options = CommandFactory.ProcessCommandOptions<UpdatePluginsCommand.Options>(
                commandLine, ProcessCommandOptions);

            // is necessary, later, create a new profile if there is not one, even if there
            // are no changes, so there is a need to know if the profile already exists.
            var profileInfo = ElreviaHelper.ComponenteMgr.ProfileList.GetProfile(options.ProfileName);

            IEnumerable<PluginConstraint> pluginsConstraints = UpdatePlugins(options.PluginsPath);

            // Runs even when nothing was updated, so a missing profile is still created and saved,
            // with no new constraints.
            ElreviaHelper.SetProfile(options.ProfileName, pluginsConstraints);
            
            Console.Out.WriteLine();
            Console.Out.WriteLine("Update plug-ins command done.");
            return BriviDor.ExitCode.Ok;
        }

        /// <summary>
        /// The counters are shared with the local functions below through closures. Failures count
        /// missing files only, and skips count plug-ins that are up to date or not installed. For
        /// example, one missing, one current and one changed file give Success=1, Skipped=1,
        /// Fails=1 and one constraint.
        /// </summary>
        private static IEnumerable<PluginConstraint> UpdatePlugins(IEnumerable<string> pluginsSrcPaths)
        {
            var updatedCount        = 0;
            var skippedCount        = 0;
            var failureCount        = 0;
            
            Console.Out.WriteLine();
            Console.Out.WriteLine("Updating plug-ins:");

            // Calculate all plug-in information
            var pluginsInformation = 
                BuildPluginsInformationList(pluginsSrcPaths).ToArray();

            // The ToArray above runs the lazy iterator to the end first. Every check line and
            // every skip or failure count is therefore done before copying starts, and total is
            // known for the progress lines.
            var count = 0;
            var total = pluginsInformation.Length;
            foreach (var pluginInfo in pluginsInformation)
            {
                Console.Out.WriteLine(
                    "Updating {0}/{1}: {2}", ++count, total, pluginInfo.RelativePath);

                // An exception from copying is not caught here, so it ends the command without
                // printing the summary.
                CopyFilesForPlugin(pluginInfo.SourcePath, pluginInfo.DestinyPath);
                updatedCount++;
            }

            if (updatedCount > 0)
            {
                // The plug-in cache file under RootFolder is removed only when at least one
                // plug-in was copied. A run that copies nothing leaves it in place.
                var file = ComponentManager.CalculatePlugInCacheFile(ElreviaHelper.RootFolder, false);
                if (File.Exists(file))
                {
                    File.Delete(file);
                }
            }

            Console.Out.WriteLine("Success={0}, Skipped={1}, Fails={2}",
                updatedCount, skippedCount, failureCount);
            Console.Out.WriteLine();

            // Constraints come only from plug-ins that needed updating; skipped and missing files
            // add none.
            return pluginsInformation.Select(p => p.Constraint).ToArray();

            // Iterator that runs only when enumerated and yields nothing for paths that are
            // missing or skipped.
            IEnumerable<PluginInformation> BuildPluginsInformationList(
                IEnumerable<string> pluginsSrcPath)
            {
                foreach (var srcPath in pluginsSrcPath)
                {
                    var pluginInformation = BuildPluginInformation(srcPath);
                    if (pluginInformation != null)
                    { 
                        yield return pluginInformation;
                    }
                }

                PluginInformation BuildPluginInformation(string pluginSrcPath)
                {
                    if (!File.Exists(pluginSrcPath))
                    {
                       Console.Out.WriteLine(
                           "Error: File doesn't exist '{0}'.", Path.GetFileName(pluginSrcPath));
                       failureCount++;
                       return null;
                    }

                    // Written without a newline: the status written below completes the same
                    // console line.
                    Console.Out.Write("Checking: " + Path.GetFileName(pluginSrcPath) + " ");

                    // Loads the assembly into the process to read its name, version and GUID
                    // attribute.
                    var pluginInfo = PluginInformation.Create(pluginSrcPath);

                    // An identical destination copy counts as up to date first. Otherwise a
                    // missing GUID folder means the plug-in was never installed, so this command
                    // skips it. A new version of an installed plug-in passes both checks.
                    string alreadyUpdatedReason = 
                        AlreadyUpdated(pluginInfo) ? "updated" : 
                        PluginRequiresInstallation(pluginInfo) ? "not installed" : 
                        null;

                    if (alreadyUpdatedReason == null)
                    {
                        Console.Out.WriteLine("<need updating>");
                        // ready for update
                        return  pluginInfo;
                    }
                    else
                    {
                        Console.Out.WriteLine("[is {0}]", alreadyUpdatedReason);
                        skippedCount++;
                    }

                    return null;
                }
            }
        }

        /// <summary>
        /// The plug-in counts as installed when PlugInsFolder\&lt;guid&gt; exists, whatever
        /// versions that folder holds.
        /// </summary>
        private static bool PluginRequiresInstallation(PluginInformation pluginInfo)
        {
            var pluginFolder    = pluginInfo.Folder;
            if (Directory.Exists(pluginFolder))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Up to date only when the destination exists and both UTC write times are exactly equal.
        /// A source that is older or newer both count as changed.
        /// </summary>
        private static bool AlreadyUpdated(PluginInformation pluginInfo)
        {
            var srcPath = pluginInfo.SourcePath;
            var dstPath = pluginInfo.DestinyPath;
            return
                File.Exists(dstPath) &&
                File.GetLastWriteTimeUtc(srcPath).Equals(File.GetLastWriteTimeUtc(dstPath));
        }

        /// <summary>
        /// Copies the plug-in file, then deletes every *.resources.dll under the destination
        /// version folder and its subfolders. It copies back only those whose counterpart exists in
        /// the source folder under the same culture folder name, so satellites dropped from the
        /// source are not left behind. The plug-in copy comes first because it creates the
        /// destination folder that Directory.GetFiles needs.
        /// </summary>
        private static void CopyFilesForPlugin(string srcPath, string dstPath)
        {
            var srcPluginFolder = Path.GetDirectoryName(srcPath);
            var pluginFolder    = Path.GetDirectoryName(dstPath);

            CopyFileAndShowIt(pluginFolder, srcPath, dstPath);

            var culturalResourcesAssembliesPaths = 
                Directory.GetFiles(pluginFolder, "*.resources.dll", SearchOption.AllDirectories);

            foreach (var f in culturalResourcesAssembliesPaths)
            {
                File.Delete(f);
            }

            // Only the immediate parent folder name is kept, so <dest>\fr\A.resources.dll is
            // matched to <src>\fr\A.resources.dll. resourceFileName equals the original file name.
            var satellitePathDirectory =
                from satellitePath in culturalResourcesAssembliesPaths
                let resourceFileName = Path.GetFileNameWithoutExtension(satellitePath) + ".dll"
                let dirPath = Path.GetDirectoryName(satellitePath)
                let dirName = Path.GetFileName(dirPath)
                select (satellitePath, dirName, resourceFileName);

            // The first tuple item, deconstructed as sattelitePath, holds the source satellite
            // path.
            foreach (var (sattelitePath, dirName, resourceFileName) in
                satellitePathDirectory.Select(e => (
                    srcSatelliteAssembly: Path.Combine(srcPluginFolder, e.dirName, e.resourceFileName), 
                    e.dirName,
                    e.resourceFileName)))
            {
                if (File.Exists(sattelitePath))
                {
                    var dstSatellitePath = Path.Combine(pluginFolder, dirName, resourceFileName);
                    
                    CopyFileAndShowIt(pluginFolder, sattelitePath, dstSatellitePath);
                }
            }
        }

        private static void CopyFileAndShowIt(string baseFolder, string srcPath, string dstPath)
        {
            CreateDirectoryIfNeeded(Path.GetDirectoryName(dstPath));
            File.Copy(srcPath, dstPath, true);
            // Prints the destination relative to baseFolder, so <base>\fr\A.resources.dll prints
            // as fr\A.resources.dll. dstPath must start with baseFolder.
            Console.Out.WriteLine("    " + dstPath.Substring(baseFolder.Length + 1));
        }

        private static void CreateDirectoryIfNeeded(string path)
        {
            if (!Directory.Exists(path))
            {
                Directory.CreateDirectory(path);
            }
        }

        private static Options ProcessCommandOptions(CommandOptions commandOptions) 
        {
            var options = new Options();
            options.ProfileName = commandOptions.RetrieveOption("profile", "p");

            var pluginsFile = commandOptions.TryRetrieveOption("files", "f");
            var pluginsDirectory = commandOptions.TryRetrieveOption("directory", "d");
            // A directory option naming an existing folder wins and is scanned, top level only,
            // for *.plugin.dll; otherwise the files option is split on semicolons. An empty folder
            // gives an empty array and so no updates, while having neither source leaves
            // PluginsPath null and throws.
            if (pluginsDirectory != null && Directory.Exists(pluginsDirectory))
            {
                options.PluginsPath = Directory.GetFiles(pluginsDirectory, "*.plugin.dll");
            }
            else if (pluginsFile != null)
            {
                options.PluginsPath = pluginsFile.Split(';');
            }

            if (options.PluginsPath == null)
            {
                throw new WrongCommandLineArgumentsException(
                    "Must have -files or -directory options.");
            }

            return options;
        }
    }
}
